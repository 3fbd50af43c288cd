/*
 * Carries six int32 point counters, packed back to back as 24 bytes after the base members, with
 * an optional 4-byte protocol ID in front. The same counters are mirrored into comma-separated hex
 * text, which DefaultParse reads back in the same order.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	/// <summary>
	/// 点数数据
	/// </summary>
	public class M2C_PointsData : ProtocolBase
	{
		public int nPoints;		// 点数
		public int nFreePoints;		// 免费点数
		public int nPointsSpend;		// 已花费点数
		public int nFreePointsSpend;		// 已花费免费点数
		public int nTotalPoints;		// 累计点数
		public int nTotalFreePoints;		// 累计免费点数

		public M2C_PointsData()
			:base()
		{
			ID = ProtocolID.M2C_PointsData;
		}

		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			
			if(packID)
			{
				// Written only when packID is true; DefaultUnpack must then get unpackID true, or
				// the counters are read 4 bytes early.
				packer.PackU32((uint)ID);
			}
			
			PackMembers(ref packer);
			
			Data = packer.GetBuffer();
		}
		
		public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);
			packer.Pack_int32(nPoints);
			packer.Pack_int32(nFreePoints);
			packer.Pack_int32(nPointsSpend);
			packer.Pack_int32(nFreePointsSpend);
			packer.Pack_int32(nTotalPoints);
			packer.Pack_int32(nTotalFreePoints);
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
			// Same order as PackMembers. Every field here has the same width, so swapping two
			// lines would silently exchange their values.
			nPoints=Unpacker.Get_int32();
			nFreePoints=Unpacker.Get_int32();
			nPointsSpend=Unpacker.Get_int32();
			nFreePointsSpend=Unpacker.Get_int32();
			nTotalPoints=Unpacker.Get_int32();
			nTotalFreePoints=Unpacker.Get_int32();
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
			// A negative counter prints as two's-complement hex, so -1 appears as "ffffffff,".
			s += nPoints.ToString("x") + ",";
			s += nFreePoints.ToString("x") + ",";
			s += nPointsSpend.ToString("x") + ",";
			s += nFreePointsSpend.ToString("x") + ",";
			s += nTotalPoints.ToString("x") + ",";
			s += nTotalFreePoints.ToString("x") + ",";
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
				// Drops the opening brace so the base parser starts on its own content.
				p = p.Substring(1);
				
				if(!base.DefaultParse(ref p))
				{
					return false;
				}
				
				// Jumps past the base section's closing "}," so the first counter is parsed next;
				// if the base consumed nothing from "},0,", p becomes "0,".
				int index = p.IndexOf("},");
				
				if(index >= 0)
				{
					p = p.Substring(index+2);
				}
			}
			
			if(!ParseInt(ref p, ref nPoints))
			{
			    return false;
			}
			if(!ParseInt(ref p, ref nFreePoints))
			{
			    return false;
			}
			if(!ParseInt(ref p, ref nPointsSpend))
			{
			    return false;
			}
			if(!ParseInt(ref p, ref nFreePointsSpend))
			{
			    return false;
			}
			if(!ParseInt(ref p, ref nTotalPoints))
			{
			    return false;
			}
			if(!ParseInt(ref p, ref nTotalFreePoints))
			{
			    return false;
			}
			return true;
		}
	}
}
