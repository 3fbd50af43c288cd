/*
 * Serializable quick-battle hero record: table id, level, weapon and armor with four reinforcement
 * values each, team slot, and a nested TechBonus. The binary pack, binary unpack, text output and
 * text parse all walk the fields in the same declared order. A field added, removed or reordered
 * must therefore change all four member methods together, or data will land in the wrong fields.
 * DefaultPack and DefaultUnpack wrap the member methods with an optional leading 32-bit protocol
 * id.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	/// <summary>
	/// 快速战斗武将数据
	/// </summary>
	public class CHeroData : ProtocolBase
	{
		public uint uXid;		// 武将表ID
		public int nLevel;		// 等级
		public uint uWeapon;		// 武器
		public uint uWReinHP;
		public uint uWReinATK;
		public uint uWReinDEF;
		public uint uWReinCRIT;
		public uint uArmor;		// 防具
		public uint uAReinHP;
		public uint uAReinATK;
		public uint uAReinDEF;
		public uint uAReinCRIT;
		/// <summary>
		/// Holds a CTeamPos value as a raw byte, where 0 is None.
		/// </summary>
		public byte cTeamPos;		// 站位 (CTeamPos)
		public TechBonus aTechBonus = new TechBonus();		// 科技加成

		public CHeroData()
			:base()
		{
			ID = ProtocolID.CHeroData;
		}

		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			
			if(packID)
			{
				// The id goes first, so a reader must call DefaultUnpack with unpackID set the
				// same as packID was.
				packer.PackU32((uint)ID);
			}
			
			PackMembers(ref packer);
			
			Data = packer.GetBuffer();
		}
		
		public override void PackMembers(ref BinaryPacker packer)
		{
			// Base-class members come before this class's fields in the byte stream.
			base.PackMembers(ref packer);
			packer.Pack_uint32(uXid);
			packer.Pack_int32(nLevel);
			packer.Pack_uint32(uWeapon);
			packer.Pack_uint32(uWReinHP);
			packer.Pack_uint32(uWReinATK);
			packer.Pack_uint32(uWReinDEF);
			packer.Pack_uint32(uWReinCRIT);
			packer.Pack_uint32(uArmor);
			packer.Pack_uint32(uAReinHP);
			packer.Pack_uint32(uAReinATK);
			packer.Pack_uint32(uAReinDEF);
			packer.Pack_uint32(uAReinCRIT);
			packer.Pack_byte(cTeamPos);
			// With false, TechBonus is written without its own id, matching
			// GetProtocolBase<TechBonus>(false) on the read side.
			packer.PackProtocolBase(aTechBonus, false);
		}
		
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			
			if(unpackID)
			{
				ID = (ProtocolID)unpacker.GetU32();
			}
			
			UnpackMembers(ref unpacker);
			
			// Records how far the unpacker read, so a caller can go on reading after this record.
			UnpackedIndex = unpacker.Index;
		}
		
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			uXid=Unpacker.Get_uint32();
			nLevel=Unpacker.Get_int32();
			uWeapon=Unpacker.Get_uint32();
			uWReinHP=Unpacker.Get_uint32();
			uWReinATK=Unpacker.Get_uint32();
			uWReinDEF=Unpacker.Get_uint32();
			uWReinCRIT=Unpacker.Get_uint32();
			uArmor=Unpacker.Get_uint32();
			uAReinHP=Unpacker.Get_uint32();
			uAReinATK=Unpacker.Get_uint32();
			uAReinDEF=Unpacker.Get_uint32();
			uAReinCRIT=Unpacker.Get_uint32();
			cTeamPos=Unpacker.Get_byte();
			aTechBonus=Unpacker.GetProtocolBase<TechBonus>(false);
		}
		
		public override string DefaultToString()
		{
			string s = base.DefaultToString();
			
			if(s != string.Empty)
			{
				// The base text is wrapped in braces, or written as "{}," when empty. Then each
				// field follows in hex with a trailing comma: level 16 is written "10", and a
				// negative level shows as two's complement, so -1 is "ffffffff".
				s = "{"+s+"},";
			}
			else
			{
				s = "{},";
			}
			s += uXid.ToString("x") + ",";
			s += nLevel.ToString("x") + ",";
			s += uWeapon.ToString("x") + ",";
			s += uWReinHP.ToString("x") + ",";
			s += uWReinATK.ToString("x") + ",";
			s += uWReinDEF.ToString("x") + ",";
			s += uWReinCRIT.ToString("x") + ",";
			s += uArmor.ToString("x") + ",";
			s += uAReinHP.ToString("x") + ",";
			s += uAReinATK.ToString("x") + ",";
			s += uAReinDEF.ToString("x") + ",";
			s += uAReinCRIT.ToString("x") + ",";
			s += cTeamPos.ToString("x") + ",";
			s += "{" + aTechBonus.ToString() + "},";
			return s;
		}
		
		public override bool DefaultParse(ref string p)
		{
			// An empty string counts as success and leaves every field unchanged.
			if(p == string.Empty)
			{
				return true;
			}
			
			if(p[0] == '{')
			{
				p = p.Substring(1);
				
				if(!base.DefaultParse(ref p))
				{
					return false;
				}
				
				// Skips past the closing "}," of the base block; without a leading brace, parsing
				// starts directly at uXid.
				int index = p.IndexOf("},");
				
				if(index >= 0)
				{
					p = p.Substring(index+2);
				}
			}
			
			// Fields are read in the order DefaultToString writes them. The first failure returns
			// false, with the earlier fields already overwritten.
			if(!ParseUInt(ref p, ref uXid))
			{
			    return false;
			}
			if(!ParseInt(ref p, ref nLevel))
			{
			    return false;
			}
			if(!ParseUInt(ref p, ref uWeapon))
			{
			    return false;
			}
			if(!ParseUInt(ref p, ref uWReinHP))
			{
			    return false;
			}
			if(!ParseUInt(ref p, ref uWReinATK))
			{
			    return false;
			}
			if(!ParseUInt(ref p, ref uWReinDEF))
			{
			    return false;
			}
			if(!ParseUInt(ref p, ref uWReinCRIT))
			{
			    return false;
			}
			if(!ParseUInt(ref p, ref uArmor))
			{
			    return false;
			}
			if(!ParseUInt(ref p, ref uAReinHP))
			{
			    return false;
			}
			if(!ParseUInt(ref p, ref uAReinATK))
			{
			    return false;
			}
			if(!ParseUInt(ref p, ref uAReinDEF))
			{
			    return false;
			}
			if(!ParseUInt(ref p, ref uAReinCRIT))
			{
			    return false;
			}
			if(!ParseByte(ref p, ref cTeamPos))
			{
			    return false;
			}
			// The nested block is parsed last, matching its place at the end of DefaultToString.
			if(!ParseProtocol<TechBonus>(ref p, out aTechBonus))
			{
			    return false;
			}
			return true;
		}
	}
}
