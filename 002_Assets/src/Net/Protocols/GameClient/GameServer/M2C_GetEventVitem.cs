/*
 * Answers a claim for activity items with a result byte, resource and point snapshots, any heroes
 * gained, the full activity list and the activities claimed this time. The six fields follow the
 * base members in one fixed order, which PackMembers, UnpackMembers, DefaultToString and
 * DefaultParse all share, so reordering any one of them breaks the others. Two fields share the
 * BKEventClient type, so only their position tells the full list from the claimed one.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 领取活动道具返回
    /// </summary>
    public class M2C_GetEventVitem : ProtocolBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public byte cResult = 0;

        /// <summary>
        /// 资源数据
        /// </summary>
        public M2C_AccResData accResData = new M2C_AccResData();

        /// <summary>
        /// 点数
        /// </summary>
        public M2C_PointsData pointsData = new M2C_PointsData();

        /// <summary>
        /// 获得的武将
        /// </summary>
        public DB_HERO_DATA[] getHero = new DB_HERO_DATA[0];

        /// <summary>
        /// 全部活动
        /// </summary>
        public BKEventClient[] allBKEventData = new BKEventClient[0];

        /// <summary>
        /// 本次领取的活动
        /// </summary>
        public BKEventClient[] bkEventData = new BKEventClient[0];

        public M2C_GetEventVitem()
        {
            // Setting ID here gives DefaultPack the value it writes when packID is true.
            ID = ProtocolID.M2C_GetEventVitem;
        }

		/// <summary>
		/// 数据打包
		/// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
			
			if(packID)
    	       packer.PackU32((uint)ID);
               
			PackMembers(ref packer);
			
            // Data is overwritten with the buffer built on this call.
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);	
			packer.Pack_byte(cResult);//结果
			packer.PackProtocolBase(accResData, false);//资源数据
			packer.PackProtocolBase(pointsData, false);//点数
			packer.PackArray((ProtocolBase[])getHero);//获得的武将
			// The full list is written before the claimed list, and UnpackMembers relies on this
			// same order to tell them apart.
			packer.PackArray((ProtocolBase[])allBKEventData);//全部活动
			packer.PackArray((ProtocolBase[])bkEventData);//本次领取的活动
		}

		/// <summary>
		/// 数据解包
		/// </summary>
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            
			if(unpackID){
				ID = (ProtocolID)Unpacker.GetU32();
			}
			UnpackMembers(ref Unpacker);
            // The index lets a caller know how much of UnpackData this message used.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			cResult = Unpacker.Get_byte();//结果
			accResData = Unpacker.GetProtocolBase<M2C_AccResData>(false);//资源数据
			pointsData = Unpacker.GetProtocolBase<M2C_PointsData>(false);//点数
			getHero = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();//获得的武将
			allBKEventData = Unpacker.GetArray_ProtocolBase<BKEventClient>();//全部活动
			bkEventData = Unpacker.GetArray_ProtocolBase<BKEventClient>();//本次领取的活动
		}

		/// <summary>
		/// 自动生成的ToString
		/// </summary>
        public override string DefaultToString()
        {
			string formatString = base.DefaultToString();
			if(formatString != string.Empty)
				formatString = "{" + formatString + "},";
			else
				formatString = "{},";
			// The result byte appears in hex, so 12 prints as "c".
			formatString += cResult.ToString("x") + ",";//结果
			formatString += "{" + accResData.ToString() + "}" + ",";//资源数据
			formatString += "{" + pointsData.ToString() + "}" + ",";//点数
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])getHero) + ",";//获得的武将
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])allBKEventData) + ",";//全部活动
			// Every piece ends in a comma, including the last, and DefaultParse reads the pieces
			// in this same order.
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])bkEventData) + ",";//本次领取的活动
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			if (p == string.Empty)
				return true;
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				// This skip looks for the first "}," after the base parse; if there is none, p
				// stays as the base parse left it.
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			if (!ProtocolBase.ParseByte(ref p, ref cResult))//结果
				return false;
			
			if (!ProtocolBase.ParseProtocol<M2C_AccResData>(ref p, out accResData))//资源数据
				return false;
			
			if (!ProtocolBase.ParseProtocol<M2C_PointsData>(ref p, out pointsData))//点数
				return false;
			
			if (!ProtocolBase.ParseArray<DB_HERO_DATA>(ref p, out getHero))//获得的武将
				return false;
			
			if (!ProtocolBase.ParseArray<BKEventClient>(ref p, out allBKEventData))//全部活动
				return false;
			
			// A failure on this last array alone still leaves the earlier fields replaced by
			// parsed values.
			if (!ProtocolBase.ParseArray<BKEventClient>(ref p, out bkEventData))//本次领取的活动
				return false;
			
            return true;
        }
    }
}
