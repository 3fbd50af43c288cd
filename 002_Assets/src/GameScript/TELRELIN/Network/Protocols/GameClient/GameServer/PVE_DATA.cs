/*
 * Holds a 64-bit value, six strings and six 32-bit integers as one message. Unlike in
 * PVE_CREATE_BATTLE, the defender's four hero slots here are plain strings rather than
 * DB_HERO_DATA records. Packing and unpacking, and text output and parsing, all walk the fields in
 * the same order.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class PVE_DATA: ProtocolBase
	{
		public PVE_DATA()
			:base()
		{
			ID = ProtocolID.PVE_DATA;
		}
		
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			
			if(packID)
			{
				packer.PackU32((uint)ID);
			}
			
			PackMembers(ref packer);
			
			Data = packer.GetBuffer();
		}
		
		/// <summary>
		/// The defender slots are written in FU, FD, BU, BD order, the reverse of
		/// PVE_CREATE_BATTLE's BD-first order. UnpackMembers and DefaultParse follow this file's
		/// order.
		/// </summary>
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_int64(laid);
			packer.Pack_string(cFriendHeroData);
			packer.Pack_string(sDefenderName);
			packer.Pack_string(cDefenderHeroFU);
			packer.Pack_string(cDefenderHeroFD);
			packer.Pack_string(cDefenderHeroBU);
			packer.Pack_string(cDefenderHeroBD);
			packer.Pack_int32(iWave);
			packer.Pack_int32(iChest);
			packer.Pack_int32(iResetCount);
			packer.Pack_int32(iPvEPoint);
			packer.Pack_int32(iRankBase);
			packer.Pack_int32(iBonus);
		}
		
		/// <summary>
		/// With unpackID false, the data is read as members from its start, so it must have been
		/// packed with packID false.
		/// </summary>
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			
			if(unpackID)
			{
				ID = (ProtocolID)unpacker.GetU32();
			}
			
			UnpackMembers(ref unpacker);
			
			UnpackedIndex = unpacker.Index;
		}
		
		/// <summary>
		/// All six strings share one type, so swapping two of these reads would exchange their
		/// contents without any type mismatch showing.
		/// </summary>
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			laid=Unpacker.Get_int64();
			cFriendHeroData=Unpacker.Get_string();
			sDefenderName=Unpacker.Get_string();
			cDefenderHeroFU=Unpacker.Get_string();
			cDefenderHeroFD=Unpacker.Get_string();
			cDefenderHeroBU=Unpacker.Get_string();
			cDefenderHeroBD=Unpacker.Get_string();
			iWave=Unpacker.Get_int32();
			iChest=Unpacker.Get_int32();
			iResetCount=Unpacker.Get_int32();
			iPvEPoint=Unpacker.Get_int32();
			iRankBase=Unpacker.Get_int32();
			iBonus=Unpacker.Get_int32();
		}
		
		/// <summary>
		/// Strings are appended as they are, without braces or escaping, so their text sits between
		/// the same commas as the other fields. Integers are hex: iWave = 10 prints "a," and iBonus
		/// = -1 prints "ffffffff,".
		/// </summary>
		public override string DefaultToString()
		{
			string s = base.DefaultToString();
			
			if(s != string.Empty)
			{
				s = "{"+s+"},";
			}
			else
			{
				s = "{},";
			}
			s += laid.ToString("x") + ",";
			s += cFriendHeroData + ",";
			s += sDefenderName + ",";
			s += cDefenderHeroFU + ",";
			s += cDefenderHeroFD + ",";
			s += cDefenderHeroBU + ",";
			s += cDefenderHeroBD + ",";
			s += iWave.ToString("x") + ",";
			s += iChest.ToString("x") + ",";
			s += iResetCount.ToString("x") + ",";
			s += iPvEPoint.ToString("x") + ",";
			s += iRankBase.ToString("x") + ",";
			s += iBonus.ToString("x") + ",";
			return s;
		}
		
		/// <summary>
		/// ParseString reads the six strings between the leading long and the six integers; where
		/// each string ends is decided by that helper.
		/// </summary>
		public override bool DefaultParse(ref string p)
		{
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
				
				int index = p.IndexOf("},");
				
				if(index >= 0)
				{
					p = p.Substring(index+2);
				}
			}
			
			if(!ParseLong(ref p, ref laid))
			{
			    return false;
			}
			if(!ParseString(ref p, ref cFriendHeroData))
			{
			    return false;
			}
			if(!ParseString(ref p, ref sDefenderName))
			{
			    return false;
			}
			if(!ParseString(ref p, ref cDefenderHeroFU))
			{
			    return false;
			}
			if(!ParseString(ref p, ref cDefenderHeroFD))
			{
			    return false;
			}
			if(!ParseString(ref p, ref cDefenderHeroBU))
			{
			    return false;
			}
			if(!ParseString(ref p, ref cDefenderHeroBD))
			{
			    return false;
			}
			if(!ParseInt(ref p, ref iWave))
			{
			    return false;
			}
			if(!ParseInt(ref p, ref iChest))
			{
			    return false;
			}
			if(!ParseInt(ref p, ref iResetCount))
			{
			    return false;
			}
			if(!ParseInt(ref p, ref iPvEPoint))
			{
			    return false;
			}
			if(!ParseInt(ref p, ref iRankBase))
			{
			    return false;
			}
			if(!ParseInt(ref p, ref iBonus))
			{
			    return false;
			}
			return true;
		}
		public long laid;
		/// <summary>
		/// An unset string field prints as nothing between two commas in the text form.
		/// </summary>
		public string cFriendHeroData = string.Empty;
		public string sDefenderName = string.Empty;
		public string cDefenderHeroFU = string.Empty;
		public string cDefenderHeroFD = string.Empty;
		public string cDefenderHeroBU = string.Empty;
		public string cDefenderHeroBD = string.Empty;
		public int iWave;
		public int iChest;
		public int iResetCount;
		public int iPvEPoint;
		public int iRankBase;
		public int iBonus;
	}
}
