/*
 * Carries a request to start a PvP battle, holding the role ID, an array of hero records and the
 * defender's PvP data, and converts it between a binary buffer and text. Every conversion handles
 * the fields in the order login_id, playerHeroData, defenderPvPData, after the base class part.
 * The hero array goes to the generic array helpers as ProtocolBase[], while the defender object
 * uses the nested-object helpers with the false flag.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 请求开始PvP战斗
    /// </summary>
    public class C2M_StartPvPBattle : ProtocolBase
    {
        /// <summary>
        /// 角色ID
        /// </summary>
        public Int64 login_id = 0;

        /// <summary>
        /// 出战武将
        /// </summary>
        public DB_HERO_DATA[] playerHeroData = null;

        /// <summary>
        /// 防守方PvP数据
        /// </summary>
        public PVP_BATTLE_DATA defenderPvPData;

        public C2M_StartPvPBattle()
        {
            ID = ProtocolID.C2M_StartPvPBattle;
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
			packer.Pack_int64(login_id);//角色ID
			// The cast relies on array covariance and makes no copy; it selects the PackArray
			// overload that takes protocol objects.
			packer.PackArray((ProtocolBase[])playerHeroData);//出战武将
			packer.PackProtocolBase(defenderPvPData, false);//防守方PvP数据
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
			login_id = Unpacker.Get_int64();//角色ID
			// Read in the same order as packed: role ID, hero array, then defender data.
			playerHeroData = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();//出战武将
			defenderPvPData = Unpacker.GetProtocolBase<PVP_BATTLE_DATA>(false);//防守方PvP数据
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
			formatString += login_id.ToString("x") + ",";//角色ID
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])playerHeroData) + ",";//出战武将
			// For ID 16, hero array text H, defender text D and an empty base string, the result
			// is "{},10,H,{D},".
			formatString += "{" + defenderPvPData.ToString() + "}" + ",";//防守方PvP数据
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
			
			if (!ProtocolBase.ParseLong(ref p, ref login_id))//角色ID
				return false;
			
			if (!ProtocolBase.ParseArray<DB_HERO_DATA>(ref p, out playerHeroData))//出战武将
				return false;
			
			// Defender data is parsed last, matching its last position in the text form.
			if (!ProtocolBase.ParseProtocol<PVP_BATTLE_DATA>(ref p, out defenderPvPData))//防守方PvP数据
				return false;

            return true;
        }
    }
}
