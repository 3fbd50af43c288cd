/*
 * Carries the server's reply on whether the money tree is enabled, together with an array of tech
 * data records. The flag and the array go through PackMembers and UnpackMembers after the base
 * class fields. DefaultToString and DefaultParse handle them as text in the same order.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 开启摇钱树返回
    /// </summary>
    public class M2C_EnablePlayMoneyTree : ProtocolBase
    {
        /// <summary>
        /// 是否开启
        /// </summary>
        public bool bEnable = false;

        /// <summary>
        /// 科技数据
        /// </summary>
        public DB_TECH_DATA[] allTechData = new DB_TECH_DATA[0];

        public M2C_EnablePlayMoneyTree()
        {
            ID = ProtocolID.M2C_EnablePlayMoneyTree;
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
			
            // Data holds only the bytes from the latest call; each call builds a fresh packer.
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);	
			// The flag is packed with the boolean packer call and read back by Get_boolean, so the
			// two must change together if its wire type changes.
			packer.Pack_boolean(bEnable);//是否开启
			packer.PackArray((ProtocolBase[])allTechData);//科技数据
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
			bEnable = Unpacker.Get_boolean();//是否开启
			allTechData = Unpacker.GetArray_ProtocolBase<DB_TECH_DATA>();//科技数据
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
			// The text form writes the flag as a digit, "1," for true and "0," for false, not as
			// True or False.
			formatString += bEnable == true ? "1," : "0,";//是否开启
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])allTechData) + ",";//科技数据
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// An empty input is accepted without touching bEnable or allTechData.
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
			
			if (!ProtocolBase.ParseBool(ref p, ref bEnable))//是否开启
				return false;
			
			// allTechData is an out argument, so ParseArray assigns it even when this step fails.
			if (!ProtocolBase.ParseArray<DB_TECH_DATA>(ref p, out allTechData))//科技数据
				return false;
			
            return true;
        }
    }
}
