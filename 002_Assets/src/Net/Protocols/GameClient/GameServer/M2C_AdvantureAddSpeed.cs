/*
 * Reply to an adventure speed-up request that bundles three nested records: resource data, point
 * data and the updated adventure. Each record is packed and unpacked through PackProtocolBase and
 * GetProtocolBase with false, printed as its own brace-wrapped text and parsed back with
 * ParseProtocol. The nesting order, resources then points then adventure, is shared by all four
 * conversion methods and must not change on one side only.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 冒险加速返回
    /// </summary>
    public class M2C_AdvantureAddSpeed : ProtocolBase
    {
        /// <summary>
        /// 资源数据
        /// </summary>
        public M2C_AccResData accResData = new M2C_AccResData();

        /// <summary>
        /// 点数
        /// </summary>
        public M2C_PointsData pointsData = new M2C_PointsData();

        /// <summary>
        /// 更新的冒险
        /// </summary>
        public DB_ADVANTURE_DATA UpdateData = new DB_ADVANTURE_DATA();

        /// <summary>
        /// Sets the ID that DefaultPack writes when packID is true.
        /// </summary>
        public M2C_AdvantureAddSpeed()
        {
            ID = ProtocolID.M2C_AdvantureAddSpeed;
        }

		/// <summary>
		/// 数据打包
		/// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
			
			// Members follow the optional ID, so the reader must pass the same flag as unpackID.
			if(packID)
    	       packer.PackU32((uint)ID);
               
			PackMembers(ref packer);
			
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);	
			// The nested records are written back to back in a fixed order, and UnpackMembers
			// reads them in that same order.
			packer.PackProtocolBase(accResData, false);//资源数据
			packer.PackProtocolBase(pointsData, false);//点数
			packer.PackProtocolBase(UpdateData, false);//更新的冒险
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
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			// Each field is replaced by the object that GetProtocolBase returns.
			accResData = Unpacker.GetProtocolBase<M2C_AccResData>(false);//资源数据
			pointsData = Unpacker.GetProtocolBase<M2C_PointsData>(false);//点数
			UpdateData = Unpacker.GetProtocolBase<DB_ADVANTURE_DATA>(false);//更新的冒险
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
			// Each nested record's text sits inside braces, so its commas do not mix with this
			// message's separators.
			formatString += "{" + accResData.ToString() + "}" + ",";//资源数据
			formatString += "{" + pointsData.ToString() + "}" + ",";//点数
			formatString += "{" + UpdateData.ToString() + "}" + ",";//更新的冒险
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// Empty input counts as success and leaves all three records as they are.
			if (p == string.Empty)
				return true;
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			// These are out arguments, so each field is reassigned by its call; a false result
			// stops before the later records are touched.
			if (!ProtocolBase.ParseProtocol<M2C_AccResData>(ref p, out accResData))//资源数据
				return false;
			
			if (!ProtocolBase.ParseProtocol<M2C_PointsData>(ref p, out pointsData))//点数
				return false;
			
			if (!ProtocolBase.ParseProtocol<DB_ADVANTURE_DATA>(ref p, out UpdateData))//更新的冒险
				return false;
			
            return true;
        }
    }
}
