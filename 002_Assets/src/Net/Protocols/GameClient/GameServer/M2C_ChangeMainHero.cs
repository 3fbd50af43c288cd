/*
 * Reply to a change-main-hero request, holding a result code and the updated heroes. The code
 * travels as one byte, cResult, and GetAndSetResult reads it as the nested RESULT enum. The heroes
 * are an array of DB_HERO_DATA handled by the array pack, unpack, print and parse helpers. Every
 * conversion method uses the order result byte, then hero array.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 更换主将返回
    /// </summary>
    public class M2C_ChangeMainHero : ProtocolBase
    {
        /// <summary>
        /// 返回结果
        /// </summary>
        public enum RESULT
        {
            /// <summary>
            /// No values are given explicitly, so these take 0 to 3 in order, and cResult must hold
            /// those numbers.
            /// </summary>
            SUCCESS,
            NOT_EXIST,
            NOT_HAVE_MAIN_HERO_ITEM_BATTLE,
            NOT_HAVE_MAIN_HERO_ITEM_ACC,
        }

        /// <summary>
        /// 返回结果
        /// </summary>
        public byte cResult = 0;

        /// <summary>
        /// 更新的武将
        /// </summary>
        public DB_HERO_DATA[] HeroDatas = new DB_HERO_DATA[0];

        /// <summary>
        /// 返回结果
        /// </summary>
        public RESULT GetAndSetResult
        {
            // A plain cast with no range check: a cResult of 7 yields (RESULT)7, which matches no
            // named member.
            get { return (RESULT)cResult; }
        }

        /// <summary>
        /// Sets the ID that DefaultPack writes when packID is true.
        /// </summary>
        public M2C_ChangeMainHero()
        {
            ID = ProtocolID.M2C_ChangeMainHero;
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
			// The result byte comes before the array, and UnpackMembers reads them in that order.
			packer.Pack_byte(cResult);//返回结果
			// The cast treats the same array as ProtocolBase[] without copying it.
			packer.PackArray((ProtocolBase[])HeroDatas);//更新的武将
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
			cResult = Unpacker.Get_byte();//返回结果
			// The field is replaced by the array the unpacker builds.
			HeroDatas = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();//更新的武将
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
			// cResult is printed in hex, so RESULT values 0 to 3 appear as the digits 0 to 3.
			formatString += cResult.ToString("x") + ",";//返回结果
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])HeroDatas) + ",";//更新的武将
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
			
			// Parses the byte into cResult, which GetAndSetResult reads afterward; a failure here
			// leaves HeroDatas untouched.
			if (!ProtocolBase.ParseByte(ref p, ref cResult))//返回结果
				return false;
			
			if (!ProtocolBase.ParseArray<DB_HERO_DATA>(ref p, out HeroDatas))//更新的武将
				return false;
			
            return true;
        }
    }
}
