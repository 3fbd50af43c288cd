/*
 * Carries the server's reply to entering a guild: a result byte, the guild's information and the
 * player's own member record. Packing writes the base class fields and then the three members in
 * order, and unpacking reads them back in that order. DefaultToString wraps each nested object in
 * braces, and DefaultParse reads the members back in the same sequence.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 进入公会返回
    /// </summary>
    public class M2C_EnterGuild : ProtocolBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public byte aResult = 0;

        /// <summary>
        /// 公会信息
        /// </summary>
        public GuildInfo guildInfo = new GuildInfo();

        /// <summary>
        /// 自己的成员数据
        /// </summary>
        public MemberObj guildMyInfo = new MemberObj();

        public M2C_EnterGuild()
        {
            ID = ProtocolID.M2C_EnterGuild;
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
			packer.Pack_byte(aResult);//结果
			packer.PackProtocolBase(guildInfo, false);//公会信息
			packer.PackProtocolBase(guildMyInfo, false);//自己的成员数据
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
			aResult = Unpacker.Get_byte();//结果
			// The nested records are read without an ID, matching the false flag used when packing
			// them.
			guildInfo = Unpacker.GetProtocolBase<GuildInfo>(false);//公会信息
			guildMyInfo = Unpacker.GetProtocolBase<MemberObj>(false);//自己的成员数据
		}

		/// <summary>
		/// 自动生成的ToString
		/// </summary>
        public override string DefaultToString()
        {
			string formatString = base.DefaultToString();
			// When the base class writes nothing, the slot still appears as "{}," so the text
			// always opens with a braced block.
			if(formatString != string.Empty)
				formatString = "{" + formatString + "},";
			else
				formatString = "{},";
			formatString += aResult.ToString("x") + ",";//结果
			// Each nested object is wrapped in braces; for example, a guildInfo text of x,y,
			// becomes "{x,y,},".
			formatString += "{" + guildInfo.ToString() + "}" + ",";//公会信息
			formatString += "{" + guildMyInfo.ToString() + "}" + ",";//自己的成员数据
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
				
				// If no "}," follows, p stays where the base parse stopped.
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			if (!ProtocolBase.ParseByte(ref p, ref aResult))//结果
				return false;
			
			if (!ProtocolBase.ParseProtocol<GuildInfo>(ref p, out guildInfo))//公会信息
				return false;
			
			if (!ProtocolBase.ParseProtocol<MemberObj>(ref p, out guildMyInfo))//自己的成员数据
				return false;
			
            return true;
        }
    }
}
