/*
 * Holds the server's reply to claiming a mail attachment: a result byte, accumulated resource
 * data, updated items and heroes, point data, and the mail record itself. PackMembers and
 * UnpackMembers go through these six fields after the base fields in one fixed order. Nested
 * objects are packed and read with a false flag, and arrays go through the ProtocolBase array
 * helpers. DefaultPack and DefaultUnpack add only the optional leading protocol ID and, when
 * unpacking, the index where reading stopped. DefaultToString and DefaultParse follow the same
 * order as comma-separated text.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 领取邮件附件返回
    /// </summary>
    public class M2C_GetMailGift : ProtocolBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public byte eResult = 0;

        /// <summary>
        /// 资源数据
        /// </summary>
        public M2C_AccResData aAccResData = new M2C_AccResData();

        /// <summary>
        /// 更新的道具
        /// </summary>
        public DB_ITEM_DATA[] aUpdateItem = new DB_ITEM_DATA[0];

        /// <summary>
        /// 更新的武将
        /// </summary>
        public DB_HERO_DATA[] aUpdateHeroDatas = new DB_HERO_DATA[0];

        /// <summary>
        /// 点数
        /// </summary>
        public M2C_PointsData aPointsData = new M2C_PointsData();

        /// <summary>
        /// 邮件
        /// </summary>
        public DB_MAIL aDBMail = new DB_MAIL();

        public M2C_GetMailGift()
        {
            // Sets the ID that DefaultPack writes when packID is true.
            ID = ProtocolID.M2C_GetMailGift;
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
			
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);	
			packer.Pack_byte(eResult);//结果
			// The false argument here is matched by false in the GetProtocolBase call in
			// UnpackMembers; the two must agree for the nested bytes to line up.
			packer.PackProtocolBase(aAccResData, false);//资源数据
			packer.PackArray((ProtocolBase[])aUpdateItem);//更新的道具
			packer.PackArray((ProtocolBase[])aUpdateHeroDatas);//更新的武将
			packer.PackProtocolBase(aPointsData, false);//点数
			packer.PackProtocolBase(aDBMail, false);//邮件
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
            // UnpackedIndex ends up just past aDBMail, so a caller can see how much of UnpackData
            // this message used.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			eResult = Unpacker.Get_byte();//结果
			// Each of these assignments replaces the field with whatever GetProtocolBase returns,
			// so the instances created at construction are not kept.
			aAccResData = Unpacker.GetProtocolBase<M2C_AccResData>(false);//资源数据
			aUpdateItem = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();//更新的道具
			aUpdateHeroDatas = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();//更新的武将
			aPointsData = Unpacker.GetProtocolBase<M2C_PointsData>(false);//点数
			aDBMail = Unpacker.GetProtocolBase<DB_MAIL>(false);//邮件
		}

		/// <summary>
		/// 自动生成的ToString
		/// </summary>
        public override string DefaultToString()
        {
			string formatString = base.DefaultToString();
			// When the base class contributes no text, "{}," is still written, so the output
			// begins with '{' on both branches, which DefaultParse checks for.
			if(formatString != string.Empty)
				formatString = "{" + formatString + "},";
			else
				formatString = "{},";
			// Written as hex with no prefix, so a result of 10 becomes "a,".
			formatString += eResult.ToString("x") + ",";//结果
			// Nested objects are wrapped in braces, which matches the ParseProtocol steps in
			// DefaultParse.
			formatString += "{" + aAccResData.ToString() + "}" + ",";//资源数据
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])aUpdateItem) + ",";//更新的道具
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])aUpdateHeroDatas) + ",";//更新的武将
			formatString += "{" + aPointsData.ToString() + "}" + ",";//点数
			formatString += "{" + aDBMail.ToString() + "}" + ",";//邮件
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
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			// Fields are parsed in the order DefaultToString wrote them. The first failure returns
			// false, so fields before it keep their parsed values and fields after it are left
			// untouched.
			if (!ProtocolBase.ParseByte(ref p, ref eResult))//结果
				return false;
			
			if (!ProtocolBase.ParseProtocol<M2C_AccResData>(ref p, out aAccResData))//资源数据
				return false;
			
			if (!ProtocolBase.ParseArray<DB_ITEM_DATA>(ref p, out aUpdateItem))//更新的道具
				return false;
			
			if (!ProtocolBase.ParseArray<DB_HERO_DATA>(ref p, out aUpdateHeroDatas))//更新的武将
				return false;
			
			if (!ProtocolBase.ParseProtocol<M2C_PointsData>(ref p, out aPointsData))//点数
				return false;
			
			if (!ProtocolBase.ParseProtocol<DB_MAIL>(ref p, out aDBMail))//邮件
				return false;
			
            return true;
        }
    }
}
