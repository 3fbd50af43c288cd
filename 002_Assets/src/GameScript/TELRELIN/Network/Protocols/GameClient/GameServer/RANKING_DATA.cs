/*
 * Holds two 64-bit values, an unsigned and a signed 32-bit value, four strings and an unsigned
 * array as one message. The level and condition fields travel as strings, so any formatting in
 * them is kept as sent. The binary and text forms share this field order, with the array last.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class RANKING_DATA: ProtocolBase
	{
		public RANKING_DATA()
			:base()
		{
			ID = ProtocolID.RANKING_DATA;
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
		/// The array is packed last and GetArray_uint32 is the last read in UnpackMembers, so a
		/// field added after it must also be read after that call.
		/// </summary>
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_int64(lRankerID);
			packer.Pack_int64(lPlayerID);
			packer.Pack_uint32(uMainHeroID);
			packer.Pack_int32(iRankingInt);
			packer.Pack_string(sNameString);
			packer.Pack_string(sLevelString);
			packer.Pack_string(sConditionString);
			packer.Pack_string(sConditionValueString);
			packer.PackArray(uPvPTeamHeroID);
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
			lRankerID=Unpacker.Get_int64();
			lPlayerID=Unpacker.Get_int64();
			uMainHeroID=Unpacker.Get_uint32();
			iRankingInt=Unpacker.Get_int32();
			sNameString=Unpacker.Get_string();
			sLevelString=Unpacker.Get_string();
			sConditionString=Unpacker.Get_string();
			sConditionValueString=Unpacker.Get_string();
			uPvPTeamHeroID=Unpacker.GetArray_uint32();
		}
		
		/// <summary>
		/// Strings are appended unchanged while numbers are hex: iRankingInt = 12 prints "c,", but
		/// an sLevelString of "12" prints "12,".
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
			s += lRankerID.ToString("x") + ",";
			s += lPlayerID.ToString("x") + ",";
			s += uMainHeroID.ToString("x") + ",";
			s += iRankingInt.ToString("x") + ",";
			s += sNameString + ",";
			s += sLevelString + ",";
			s += sConditionString + ",";
			s += sConditionValueString + ",";
			s += ArrayToString(uPvPTeamHeroID) + ",";
			return s;
		}
		
		/// <summary>
		/// ParseString reads the four strings in the order they were printed. ParseArray then
		/// assigns uPvPTeamHeroID through its out parameter even if it fails.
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
			
			if(!ParseLong(ref p, ref lRankerID))
			{
			    return false;
			}
			if(!ParseLong(ref p, ref lPlayerID))
			{
			    return false;
			}
			if(!ParseUInt(ref p, ref uMainHeroID))
			{
			    return false;
			}
			if(!ParseInt(ref p, ref iRankingInt))
			{
			    return false;
			}
			if(!ParseString(ref p, ref sNameString))
			{
			    return false;
			}
			if(!ParseString(ref p, ref sLevelString))
			{
			    return false;
			}
			if(!ParseString(ref p, ref sConditionString))
			{
			    return false;
			}
			if(!ParseString(ref p, ref sConditionValueString))
			{
			    return false;
			}
			if(!ParseArray(ref p, out uPvPTeamHeroID))
			{
			    return false;
			}
			return true;
		}
		public long lRankerID;
		public long lPlayerID;
		public uint uMainHeroID;
		public int iRankingInt;
		public string sNameString = string.Empty;
		public string sLevelString = string.Empty;
		public string sConditionString = string.Empty;
		public string sConditionValueString = string.Empty;
		/// <summary>
		/// Starts empty, so a new message packs a zero-length array.
		/// </summary>
		public uint[] uPvPTeamHeroID=new uint[0];
	}
}
