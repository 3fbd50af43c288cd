/*
 * Defines a request and reply pair for checking the billing system connection on the Japanese
 * server. The client sends C2M_JPBillingCheckConnect and the game server answers with
 * M2C_JPBillingCheckConnect. Neither has fields of its own, so each message is only its ID plus
 * whatever ProtocolBase packs, and the reply carries no result field in this class. The two
 * classes differ only in the ID each constructor sets, so changing one class's layout leaves the
 * other untouched.
 */
using System;
using System.Net.Sockets;
using System.Timers;
using Ionic.Zlib;
using UnityEngine;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	//C2M_JPBillingCheckConnect 日本服玩家询问计费系统  客户端向游戏服请求检查计费系统连接
	public class C2M_JPBillingCheckConnect : ProtocolBase
	{
		public C2M_JPBillingCheckConnect()
		{
			ID = ProtocolID.C2M_JPBillingCheckConnect;
		}

		#region Pack/Unpack
		/// <summary>
		/// Packs the ID only when packID is true. The reading side must pass the same choice to
		/// DefaultUnpack, or it will treat the ID bytes as base data.
		/// </summary>
		public override void DefaultPack(bool packID) 
		{
			var PackTokenSrc = new BinaryPacker();
			if(packID)
			{
				PackTokenSrc.PackU32((uint)ID);
			}
			PackMembers(ref PackTokenSrc);
			Data = PackTokenSrc.GetBuffer();
		}

		public override void PackMembers (ref BinaryPacker packer) 
		{
			base.PackMembers (ref packer);
		}
		
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID) 
		{
			var UnpackTokenSrc = new BinaryUnpacker(UnpackData);
			if(unpackID)
			{
				ID = (ProtocolID)UnpackTokenSrc.GetU32();
			}
			UnpackMembers(ref UnpackTokenSrc);
			UnpackedIndex = UnpackTokenSrc.Index;
		}
		
		public override void UnpackMembers(ref  BinaryUnpacker Unpacker) 
		{
			base.UnpackMembers(ref Unpacker);
		}
		#endregion Pack/Unpack

		#region ToString/Parse
		public override string DefaultToString() 
		{
			string Value = base.DefaultToString();
			if (Value != string.Empty)
			{
				Value = "{" + Value + "},";
			}
			else
			{
				Value = "{},";
			}
			return Value;
		}

		public override bool DefaultParse(ref string p) 
		{
			if (p == string.Empty) return true;
			if (p[0] == '{')
			{
				p = p.Substring(1);
				if (!base.DefaultParse(ref p)) return false;
				
				int ArrayIndex = p.IndexOf("},");
				if (ArrayIndex >= 0) {
                    p = p.Substring(ArrayIndex+2);
                }
			}
			return true;
		}
		#endregion ToString/Parse
	}	
	
	//M2C_JPBillingCheckConnect 日本服玩家询问计费系统  游戏服回复客户端
	public class M2C_JPBillingCheckConnect : ProtocolBase
	{
		/// <summary>
		/// Its only difference from the request is this ID, so a handler can tell reply from
		/// request only by it.
		/// </summary>
		public M2C_JPBillingCheckConnect()
		{
			ID = ProtocolID.M2C_JPBillingCheckConnect;
		}

		#region Pack/Unpack
		public override void DefaultPack(bool packID) 
		{
			var PackTokenSrc = new BinaryPacker();
			if(packID)
			{
				PackTokenSrc.PackU32((uint)ID);
			}
			PackMembers(ref PackTokenSrc);
			Data = PackTokenSrc.GetBuffer();
		}

		public override void PackMembers (ref BinaryPacker packer) 
		{
			base.PackMembers (ref packer);
		}
		
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID) 
		{
			var UnpackTokenSrc = new BinaryUnpacker(UnpackData);
			if(unpackID)
			{
				ID = (ProtocolID)UnpackTokenSrc.GetU32();
			}
			UnpackMembers(ref UnpackTokenSrc);
			UnpackedIndex = UnpackTokenSrc.Index;
		}
		
		public override void UnpackMembers(ref  BinaryUnpacker Unpacker) 
		{
			base.UnpackMembers(ref Unpacker);
		}
		#endregion Pack/Unpack

		#region ToString/Parse
		public override string DefaultToString() 
		{
			string Value = base.DefaultToString();

			if (Value != string.Empty)
			{
				Value = "{" + Value + "},";
			}
			else
			{
				Value = "{},";
			}
			return Value;
		}

		/// <summary>
		/// Works the same way as the request's parser: empty text is accepted, a braced base part
		/// is parsed and skipped through the first "},", and nothing else is read.
		/// </summary>
		public override bool DefaultParse(ref string p) 
		{
			if (p == string.Empty) return true;
			if (p[0] == '{')
			{
				p = p.Substring(1);
				if (!base.DefaultParse(ref p)) return false;
				
				int ArrayIndex = p.IndexOf("},");
				if (ArrayIndex >= 0) {
                    p = p.Substring(ArrayIndex+2);
                }
			}
			return true;
		}
		#endregion ToString/Parse
	}
}
