/*
 * Records one card draw as a table ID and a player name, packed as a uint32 and then a
 * length-prefixed UTF-8 string. The same fields are also written to and parsed from
 * comma-separated text with the base part in braces.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	/// <summary>
	/// 抽卡记录
	/// </summary>
	public class DrawCardLog : ProtocolBase
	{
		public uint xid;		// 抽到的武将表ID
		public string playerName;		// 玩家名称

		public DrawCardLog()
			:base()
		{
			ID = ProtocolID.DrawCardLog;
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
			packer.Pack_uint32(xid);
			// A null playerName is packed as length 0. The length counts UTF-8 bytes, so a
			// two-character CJK name takes 6 bytes plus the 4-byte prefix.
			packer.Pack_string(playerName);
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
			xid=Unpacker.Get_uint32();
			playerName=Unpacker.Get_string();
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
			// The ID is written in hex, so xid 255 appears as "ff,", while playerName is written
			// unchanged.
			s += xid.ToString("x") + ",";
			s += playerName + ",";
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
			
			if(!ParseUInt(ref p, ref xid))
			{
			    return false;
			}
			if(!ParseString(ref p, ref playerName))
			{
			    return false;
			}
			return true;
		}
	}
}
