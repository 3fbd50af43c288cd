/*
 * Describes one battle command: who acts and whom it targets, as five single bytes plus an int32.
 * These pack into 9 member bytes and unpack from them, and the fields are also written to and
 * parsed from comma-separated hex text. As in the other protocol classes, the optional 4-byte
 * protocol ID before the members must be packed and unpacked consistently.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	/// <summary>
	/// 战斗指令 (验证用)
	/// </summary>
	public class TeamCmdVerify : ProtocolBase
	{
		public byte cBCmd;		// 指令 (BattleCmd)
		public byte cActTeam;		// 行动队伍
		public byte cActTeamPos;		// 行动站位
		public byte cTargetTeam;		// 目标队伍
		public byte cTargetTeamPos;		// 目标站位
		public int bubbleIndex;		// 气泡编号

		public TeamCmdVerify()
			:base()
		{
			ID = ProtocolID.TeamCmdVerify;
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
		
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			// Pack_byte writes one raw byte with no padding, so bubbleIndex begins 5 bytes after
			// the base members.
			packer.Pack_byte(cBCmd);
			packer.Pack_byte(cActTeam);
			packer.Pack_byte(cActTeamPos);
			packer.Pack_byte(cTargetTeam);
			packer.Pack_byte(cTargetTeamPos);
			packer.Pack_int32(bubbleIndex);
		}
		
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
		
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			// One byte is read per command field; using a wider getter for any of them would pull
			// in bytes from the next fields.
			cBCmd=Unpacker.Get_byte();
			cActTeam=Unpacker.Get_byte();
			cActTeamPos=Unpacker.Get_byte();
			cTargetTeam=Unpacker.Get_byte();
			cTargetTeamPos=Unpacker.Get_byte();
			bubbleIndex=Unpacker.Get_int32();
		}
		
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
			// Bytes print as hex without leading zeros, so a target position of 10 appears as
			// "a,".
			s += cBCmd.ToString("x") + ",";
			s += cActTeam.ToString("x") + ",";
			s += cActTeamPos.ToString("x") + ",";
			s += cTargetTeam.ToString("x") + ",";
			s += cTargetTeamPos.ToString("x") + ",";
			s += bubbleIndex.ToString("x") + ",";
			return s;
		}
		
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
			
			if(!ParseByte(ref p, ref cBCmd))
			{
			    return false;
			}
			if(!ParseByte(ref p, ref cActTeam))
			{
			    return false;
			}
			if(!ParseByte(ref p, ref cActTeamPos))
			{
			    return false;
			}
			if(!ParseByte(ref p, ref cTargetTeam))
			{
			    return false;
			}
			if(!ParseByte(ref p, ref cTargetTeamPos))
			{
			    return false;
			}
			// bubbleIndex is the only multi-byte field and is read last, matching its place in the
			// packed layout.
			if(!ParseInt(ref p, ref bubbleIndex))
			{
			    return false;
			}
			return true;
		}
	}
}
