/*
 * Defines the client request that reports which of the four PvP spoils the player picked. It
 * carries one signed 32-bit index after the base members. The binary and text forms put the index
 * in the same place, right after the base part, and the pack, unpack, text and parse methods all
 * handle it as the only field.
 */
using System;
using System.Net.Sockets;
using System.Timers;
using Ionic.Zlib;
using UnityEngine;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	//客户端向游戏服发送玩家选取PvP四选一战利品;
	public class C2M_SelectPvPReview :ProtocolBase
	{
		/// <summary>
		/// No range check is made here, so negatives and values above 3 are sent exactly as given.
		/// </summary>
		public	int index;
		public C2M_SelectPvPReview()
		{
			ID = ProtocolID.C2M_SelectPvPReview;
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
			// Written after the base members; UnpackMembers reads it back with Get_int32 at the
			// same position.
			packer.Pack_int32(index);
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
			index = Unpacker.Get_int32();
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
			// Written in hex: index 2 gives "2,", and -1 gives "ffffffff," because negative ints
			// are formatted as their 32-bit two's-complement bits.
			Value += index.ToString("x") + ",";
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
					p = p.Substring(ArrayIndex + 2);
				}
			}
			if (!ParseInt(ref p, ref index)) return false;

			return true;
		}
		#endregion ToString/Parse

	}
}
