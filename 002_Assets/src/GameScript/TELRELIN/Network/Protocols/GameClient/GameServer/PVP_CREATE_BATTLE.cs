/*
 * Carries two ID arrays, two DB_HERO_DATA arrays and a 32-bit seed as one message. Unlike
 * PVE_CREATE_BATTLE with its eight fixed slots, each side can hold any number of hero records,
 * including none. The arrays start empty and are replaced whole on unpack and parse.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class PVP_CREATE_BATTLE: ProtocolBase
	{
		public PVP_CREATE_BATTLE()
			:base()
		{
			ID = ProtocolID.PVP_CREATE_BATTLE;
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
		/// Packs the player arrays before the defender arrays, first for IDs and then for heroes.
		/// UnpackMembers must read them in the same order.
		/// </summary>
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.PackArray(uPlayerTechDataIDs);
			packer.PackArray(uDefenderTechDataIDs);
			packer.PackArray(cPlayerHeros);
			packer.PackArray(cDefenderHeros);
			packer.Pack_int32(nSeed);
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
		
		/// <summary>
		/// The element type comes from the generic argument; the array's length is not fixed here
		/// and comes from what the unpacker returns.
		/// </summary>
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			uPlayerTechDataIDs=Unpacker.GetArray_uint32();
			uDefenderTechDataIDs=Unpacker.GetArray_uint32();
			cPlayerHeros=Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
			cDefenderHeros=Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
			nSeed=Unpacker.Get_int32();
		}
		
		/// <summary>
		/// Heroes are rendered through ArrayToString instead of the per-slot braces
		/// PVE_CREATE_BATTLE uses, and ParseArray&lt;DB_HERO_DATA&gt; reads them back.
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
			s += ArrayToString(uPlayerTechDataIDs) + ",";
			s += ArrayToString(uDefenderTechDataIDs) + ",";
			s += ArrayToString(cPlayerHeros) + ",";
			s += ArrayToString(cDefenderHeros) + ",";
			s += nSeed.ToString("x") + ",";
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
			
			if(!ParseArray(ref p, out uPlayerTechDataIDs))
			{
			    return false;
			}
			if(!ParseArray(ref p, out uDefenderTechDataIDs))
			{
			    return false;
			}
			if(!ParseArray<DB_HERO_DATA>(ref p, out cPlayerHeros))
			{
			    return false;
			}
			if(!ParseArray<DB_HERO_DATA>(ref p, out cDefenderHeros))
			{
			    return false;
			}
			if(!ParseInt(ref p, ref nSeed))
			{
			    return false;
			}
			return true;
		}
		/// <summary>
		/// Empty arrays rather than null are the defaults, so a new message carries zero heroes and
		/// zero IDs on each side.
		/// </summary>
		public int nSeed;
		public uint[] uPlayerTechDataIDs=new uint[0];
		public uint[] uDefenderTechDataIDs=new uint[0];
		public DB_HERO_DATA[] cPlayerHeros=new DB_HERO_DATA[0];
		public DB_HERO_DATA[] cDefenderHeros=new DB_HERO_DATA[0];
	}
}
