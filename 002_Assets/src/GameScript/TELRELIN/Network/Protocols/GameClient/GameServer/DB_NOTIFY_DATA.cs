/*
 * Carries a notification as an int64 ID followed by length-prefixed UTF-8 text, with an optional
 * leading 4-byte protocol ID, in the same pack, unpack, text and parse pattern as the other
 * protocol classes.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	/// <summary>
	/// 消息数据
	/// </summary>
	public class DB_NOTIFY_DATA : ProtocolBase
	{
		public long NotifyID;		// 消息ID
		public string pContent;		// 消息内容

		public DB_NOTIFY_DATA()
			:base()
		{
			ID = ProtocolID.DB_NOTIFY_DATA;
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
			packer.Pack_int64(NotifyID);
			// Pack_string packs a null pContent as length 0. For "hi" this adds a 4-byte length
			// plus 2 text bytes after the 8-byte ID, 14 bytes in all.
			packer.Pack_string(pContent);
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
			NotifyID=Unpacker.Get_int64();
			pContent=Unpacker.Get_string();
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
			s += NotifyID.ToString("x") + ",";
			// The content is written as-is rather than in hex, then followed by a comma.
			s += pContent + ",";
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
			
			if(!ParseLong(ref p, ref NotifyID))
			{
			    return false;
			}
			if(!ParseString(ref p, ref pContent))
			{
			    return false;
			}
			return true;
		}
	}
}
