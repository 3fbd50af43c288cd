/*
 * Bundles an array of IDs, eight DB_HERO_DATA records in fixed named slots and a 32-bit seed into
 * one message. Each hero record is nested without its own protocol ID. The records are written and
 * read in one slot order, four player slots and then four defender slots, and DefaultToString and
 * DefaultParse follow that order too. This makes the slot order part of the format.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class PVE_CREATE_BATTLE: ProtocolBase
	{
		public PVE_CREATE_BATTLE()
			:base()
		{
			ID = ProtocolID.PVE_CREATE_BATTLE;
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
		/// The false argument leaves each nested record's ID out, so the reader must expect
		/// DB_HERO_DATA in every slot, as UnpackMembers does with
		/// GetProtocolBase&lt;DB_HERO_DATA&gt;(false). Reordering any two slots here without the
		/// same change there swaps heroes between slots.
		/// </summary>
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.PackArray(uPlayerTechDataIDs);
			packer.PackProtocolBase(cPlayerHeroBD, false);
			packer.PackProtocolBase(cPlayerHeroBU, false);
			packer.PackProtocolBase(cPlayerHeroFD, false);
			packer.PackProtocolBase(cPlayerHeroFU, false);
			packer.PackProtocolBase(cDefenderHeroBD, false);
			packer.PackProtocolBase(cDefenderHeroBU, false);
			packer.PackProtocolBase(cDefenderHeroFD, false);
			packer.PackProtocolBase(cDefenderHeroFU, false);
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
		/// Each slot is replaced by what GetProtocolBase returns, so references held to the
		/// previous hero objects no longer reflect this message.
		/// </summary>
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			uPlayerTechDataIDs=Unpacker.GetArray_uint32();
			cPlayerHeroBD=Unpacker.GetProtocolBase<DB_HERO_DATA>(false);
			cPlayerHeroBU=Unpacker.GetProtocolBase<DB_HERO_DATA>(false);
			cPlayerHeroFD=Unpacker.GetProtocolBase<DB_HERO_DATA>(false);
			cPlayerHeroFU=Unpacker.GetProtocolBase<DB_HERO_DATA>(false);
			cDefenderHeroBD=Unpacker.GetProtocolBase<DB_HERO_DATA>(false);
			cDefenderHeroBU=Unpacker.GetProtocolBase<DB_HERO_DATA>(false);
			cDefenderHeroFD=Unpacker.GetProtocolBase<DB_HERO_DATA>(false);
			cDefenderHeroFU=Unpacker.GetProtocolBase<DB_HERO_DATA>(false);
			nSeed=Unpacker.Get_int32();
		}
		
		/// <summary>
		/// Each hero's text is wrapped in braces, and DefaultParse reads it back with ParseProtocol
		/// in the same slot order. A null slot would throw NullReferenceException here.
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
			s += "{"+cPlayerHeroBD.ToString()+"}" + ",";
			s += "{"+cPlayerHeroBU.ToString()+"}" + ",";
			s += "{"+cPlayerHeroFD.ToString()+"}" + ",";
			s += "{"+cPlayerHeroFU.ToString()+"}" + ",";
			s += "{"+cDefenderHeroBD.ToString()+"}" + ",";
			s += "{"+cDefenderHeroBU.ToString()+"}" + ",";
			s += "{"+cDefenderHeroFD.ToString()+"}" + ",";
			s += "{"+cDefenderHeroFU.ToString()+"}" + ",";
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
			
			// A failure part-way returns at once, so earlier slots are already replaced and later
			// slots keep their old records.
			if(!ParseArray(ref p, out uPlayerTechDataIDs))
			{
			    return false;
			}
			if(!ParseProtocol<DB_HERO_DATA>(ref p, out cPlayerHeroBD))
			{
			    return false;
			}
			if(!ParseProtocol<DB_HERO_DATA>(ref p, out cPlayerHeroBU))
			{
			    return false;
			}
			if(!ParseProtocol<DB_HERO_DATA>(ref p, out cPlayerHeroFD))
			{
			    return false;
			}
			if(!ParseProtocol<DB_HERO_DATA>(ref p, out cPlayerHeroFU))
			{
			    return false;
			}
			if(!ParseProtocol<DB_HERO_DATA>(ref p, out cDefenderHeroBD))
			{
			    return false;
			}
			if(!ParseProtocol<DB_HERO_DATA>(ref p, out cDefenderHeroBU))
			{
			    return false;
			}
			if(!ParseProtocol<DB_HERO_DATA>(ref p, out cDefenderHeroFD))
			{
			    return false;
			}
			if(!ParseProtocol<DB_HERO_DATA>(ref p, out cDefenderHeroFU))
			{
			    return false;
			}
			if(!ParseInt(ref p, ref nSeed))
			{
			    return false;
			}
			return true;
		}
		public int nSeed;
		public uint[] uPlayerTechDataIDs=new uint[0];
		/// <summary>
		/// Every slot starts with its own default record, so a new message can be printed before
		/// heroes are assigned.
		/// </summary>
		public DB_HERO_DATA cPlayerHeroBD=new DB_HERO_DATA();
		public DB_HERO_DATA cPlayerHeroBU=new DB_HERO_DATA();
		public DB_HERO_DATA cPlayerHeroFD=new DB_HERO_DATA();
		public DB_HERO_DATA cPlayerHeroFU=new DB_HERO_DATA();
		public DB_HERO_DATA cDefenderHeroBD=new DB_HERO_DATA();
		public DB_HERO_DATA cDefenderHeroBU=new DB_HERO_DATA();
		public DB_HERO_DATA cDefenderHeroFD=new DB_HERO_DATA();
		public DB_HERO_DATA cDefenderHeroFU=new DB_HERO_DATA();
	}
}
