/*
 * Returns the player's data after a flag change, as one nested M2C_SelfData object. It is packed
 * and unpacked after the base members, and it is printed and parsed as a braced group after the
 * base group.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 修改标志返回
    /// </summary>
    public class M2C_ModifyFlag : ProtocolBase
    {
        /// <summary>
        /// 玩家数据
        /// </summary>
        public M2C_SelfData selfData = new M2C_SelfData();

        public M2C_ModifyFlag()
        {
            ID = ProtocolID.M2C_ModifyFlag;
        }

		/// <summary>
		/// 数据打包
		/// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
			
			// The ID leads the bytes only when packID is true.
			if(packID)
    	       packer.PackU32((uint)ID);
               
			PackMembers(ref packer);
			
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);	
			// The false flag matches the one passed to GetProtocolBase in UnpackMembers.
			packer.PackProtocolBase(selfData, false);//玩家数据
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
            // UnpackedIndex tells the caller how many bytes this message used.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			// selfData is replaced by the newly read object rather than updated in place.
			selfData = Unpacker.GetProtocolBase<M2C_SelfData>(false);//玩家数据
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
			// The nested text is wrapped in braces so that its inner commas stay in one group.
			formatString += "{" + selfData.ToString() + "}" + ",";//玩家数据
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// Empty text returns true and leaves selfData unchanged.
			if (p == string.Empty)
				return true;
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				// Text through the first "}," after the base group is skipped so that the nested
				// object comes next.
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			if (!ProtocolBase.ParseProtocol<M2C_SelfData>(ref p, out selfData))//玩家数据
				return false;
			
            return true;
        }
    }
}
