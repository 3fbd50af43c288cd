using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 玩家自身数据
    /// </summary>
    public class M2C_SelfData : ProtocolBase
    {
        /// <summary>
        /// ROLE ID
        /// </summary>
        public long login_id = 0;

        /// <summary>
        /// 帐号令牌
        /// </summary>
        public string pAccount = string.Empty;

        /// <summary>
        /// 名字
        /// </summary>
        public string pName = string.Empty;

        /// <summary>
        /// 性别
        /// </summary>
        public byte cSex = 0;

        /// <summary>
        /// 留言
        /// </summary>
        public string pMessage = string.Empty;

        /// <summary>
        /// 等级
        /// </summary>
        public int nLevel = 0;

        /// <summary>
        /// 经验
        /// </summary>
        public long lExp = 0;

        /// <summary>
        /// 点数
        /// </summary>
        public int nPoints = 0;

        /// <summary>
        /// 免费点数
        /// </summary>
        public int nFreePoints = 0;

        /// <summary>
        /// 已花费点数
        /// </summary>
        public int nPointsSpend = 0;

        /// <summary>
        /// 已花费免费点数
        /// </summary>
        public int nFreePointsSpend = 0;

        /// <summary>
        /// 累计点数
        /// </summary>
        public int nTotalPoints = 0;

        /// <summary>
        /// 累计免费点数
        /// </summary>
        public int nTotalFreePoints = 0;

        /// <summary>
        /// 金钱
        /// </summary>
        public int nMoney = 0;

        /// <summary>
        /// 友情点
        /// </summary>
        public int nLink = 0;

        /// <summary>
        /// 友情宝箱
        /// </summary>
        public int nLinkBox = 0;

        /// <summary>
        /// 成就点
        /// </summary>
        public int nAchievement = 0;

        /// <summary>
        /// 熔炉经验
        /// </summary>
        public int nMeltingPotExp = 0;

        /// <summary>
        /// 魅力值
        /// </summary>
        public int nCharms = 0;

        /// <summary>
        /// 新手引导等标志
        /// </summary>
        public long lFlag = 0;

        /// <summary>
        /// 每日礼物领取次数
        /// </summary>
        public byte cDailyGiftCount = 0;

        /// <summary>
        /// 每日礼物时间
        /// </summary>
        public long lDailyGiftTime = 0;

        /// <summary>
        /// 每周礼物领取次数
        /// </summary>
        public byte cWeeklyGiftCount = 0;

        /// <summary>
        /// 体力计时起点
        /// </summary>
        public long lLastAPTime = 0;

        /// <summary>
        /// 生日
        /// </summary>
        public long lBirthdayTicks = 0;

        /// <summary>
        /// 服务器时间
        /// </summary>
        public long lServerTimeTicks = 0;

        /// <summary>
        /// 累计充值点数
        /// </summary>
        public int nAccPoints = 0;

        /// <summary>
        /// 累计消费点数
        /// </summary>
        public int nShoppingPoints = 0;

        /// <summary>
        /// 上期VIP点数
        /// </summary>
        public int nLastVIPPoints = 0;

        /// <summary>
        /// 本期VIP点数
        /// </summary>
        public int nCurrentVIPPoints = 0;

        /// <summary>
        /// 评价次数
        /// </summary>
        public int nReviewTimes = 0;

        /// <summary>
        /// 当前体力: 自 lLastAPTime 起每 nAPTime 分钟回复1点, 最多 max
        /// </summary>
        public int GetAP(long now, int max, int nAPTime)
        {
            long lPeriod = (long)nAPTime * 60 * 10000000L;
            long lAP = (now - lLastAPTime) / lPeriod;
            if (lAP < 0)
                return 0;
            if (lAP > max)
                return max;
            return (int)lAP;
        }

        /// <summary>
        /// VIP 的当前体力
        /// </summary>
        public int GetAPForVIP(long now, int max, int nAPTime)
        {
            return GetAP(now, max, nAPTime);
        }

        /// <summary>
        /// 距离下一点体力回复的秒数 (已满时为0)
        /// </summary>
        public int GetAPRemain(long now, int max, int nAPTime)
        {
            if (GetAP(now, max, nAPTime) >= max)
                return 0;
            long lPeriodSec = (long)nAPTime * 60;
            long lPassSec = (now - lLastAPTime) / 10000000L;
            return (int)(lPeriodSec - lPassSec % lPeriodSec);
        }

        /// <summary>
        /// VIP 距离下一点体力回复的秒数
        /// </summary>
        public int GetAPRemainForVIP(long now, int max, int nAPTime)
        {
            return GetAPRemain(now, max, nAPTime);
        }

        public M2C_SelfData()
        {
            ID = ProtocolID.M2C_SelfData;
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
			packer.Pack_int64(login_id);//ROLE ID
			packer.Pack_string(pAccount);//帐号令牌
			packer.Pack_string(pName);//名字
			packer.Pack_byte(cSex);//性别
			packer.Pack_string(pMessage);//留言
			packer.Pack_int32(nLevel);//等级
			packer.Pack_int64(lExp);//经验
			packer.Pack_int32(nPoints);//点数
			packer.Pack_int32(nFreePoints);//免费点数
			packer.Pack_int32(nPointsSpend);//已花费点数
			packer.Pack_int32(nFreePointsSpend);//已花费免费点数
			packer.Pack_int32(nTotalPoints);//累计点数
			packer.Pack_int32(nTotalFreePoints);//累计免费点数
			packer.Pack_int32(nMoney);//金钱
			packer.Pack_int32(nLink);//友情点
			packer.Pack_int32(nLinkBox);//友情宝箱
			packer.Pack_int32(nAchievement);//成就点
			packer.Pack_int32(nMeltingPotExp);//熔炉经验
			packer.Pack_int32(nCharms);//魅力值
			packer.Pack_int64(lFlag);//新手引导等标志
			packer.Pack_byte(cDailyGiftCount);//每日礼物领取次数
			packer.Pack_int64(lDailyGiftTime);//每日礼物时间
			packer.Pack_byte(cWeeklyGiftCount);//每周礼物领取次数
			packer.Pack_int64(lLastAPTime);//体力计时起点
			packer.Pack_int64(lBirthdayTicks);//生日
			packer.Pack_int64(lServerTimeTicks);//服务器时间
			packer.Pack_int32(nAccPoints);//累计充值点数
			packer.Pack_int32(nShoppingPoints);//累计消费点数
			packer.Pack_int32(nLastVIPPoints);//上期VIP点数
			packer.Pack_int32(nCurrentVIPPoints);//本期VIP点数
			packer.Pack_int32(nReviewTimes);//评价次数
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
			login_id = Unpacker.Get_int64();//ROLE ID
			pAccount = Unpacker.Get_string();//帐号令牌
			pName = Unpacker.Get_string();//名字
			cSex = Unpacker.Get_byte();//性别
			pMessage = Unpacker.Get_string();//留言
			nLevel = Unpacker.Get_int32();//等级
			lExp = Unpacker.Get_int64();//经验
			nPoints = Unpacker.Get_int32();//点数
			nFreePoints = Unpacker.Get_int32();//免费点数
			nPointsSpend = Unpacker.Get_int32();//已花费点数
			nFreePointsSpend = Unpacker.Get_int32();//已花费免费点数
			nTotalPoints = Unpacker.Get_int32();//累计点数
			nTotalFreePoints = Unpacker.Get_int32();//累计免费点数
			nMoney = Unpacker.Get_int32();//金钱
			nLink = Unpacker.Get_int32();//友情点
			nLinkBox = Unpacker.Get_int32();//友情宝箱
			nAchievement = Unpacker.Get_int32();//成就点
			nMeltingPotExp = Unpacker.Get_int32();//熔炉经验
			nCharms = Unpacker.Get_int32();//魅力值
			lFlag = Unpacker.Get_int64();//新手引导等标志
			cDailyGiftCount = Unpacker.Get_byte();//每日礼物领取次数
			lDailyGiftTime = Unpacker.Get_int64();//每日礼物时间
			cWeeklyGiftCount = Unpacker.Get_byte();//每周礼物领取次数
			lLastAPTime = Unpacker.Get_int64();//体力计时起点
			lBirthdayTicks = Unpacker.Get_int64();//生日
			lServerTimeTicks = Unpacker.Get_int64();//服务器时间
			nAccPoints = Unpacker.Get_int32();//累计充值点数
			nShoppingPoints = Unpacker.Get_int32();//累计消费点数
			nLastVIPPoints = Unpacker.Get_int32();//上期VIP点数
			nCurrentVIPPoints = Unpacker.Get_int32();//本期VIP点数
			nReviewTimes = Unpacker.Get_int32();//评价次数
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
			formatString += login_id.ToString("x") + ",";//ROLE ID
			formatString += pAccount + ",";//帐号令牌
			formatString += pName + ",";//名字
			formatString += cSex.ToString("x") + ",";//性别
			formatString += pMessage + ",";//留言
			formatString += nLevel.ToString("x") + ",";//等级
			formatString += lExp.ToString("x") + ",";//经验
			formatString += nPoints.ToString("x") + ",";//点数
			formatString += nFreePoints.ToString("x") + ",";//免费点数
			formatString += nPointsSpend.ToString("x") + ",";//已花费点数
			formatString += nFreePointsSpend.ToString("x") + ",";//已花费免费点数
			formatString += nTotalPoints.ToString("x") + ",";//累计点数
			formatString += nTotalFreePoints.ToString("x") + ",";//累计免费点数
			formatString += nMoney.ToString("x") + ",";//金钱
			formatString += nLink.ToString("x") + ",";//友情点
			formatString += nLinkBox.ToString("x") + ",";//友情宝箱
			formatString += nAchievement.ToString("x") + ",";//成就点
			formatString += nMeltingPotExp.ToString("x") + ",";//熔炉经验
			formatString += nCharms.ToString("x") + ",";//魅力值
			formatString += lFlag.ToString("x") + ",";//新手引导等标志
			formatString += cDailyGiftCount.ToString("x") + ",";//每日礼物领取次数
			formatString += lDailyGiftTime.ToString("x") + ",";//每日礼物时间
			formatString += cWeeklyGiftCount.ToString("x") + ",";//每周礼物领取次数
			formatString += lLastAPTime.ToString("x") + ",";//体力计时起点
			formatString += lBirthdayTicks.ToString("x") + ",";//生日
			formatString += lServerTimeTicks.ToString("x") + ",";//服务器时间
			formatString += nAccPoints.ToString("x") + ",";//累计充值点数
			formatString += nShoppingPoints.ToString("x") + ",";//累计消费点数
			formatString += nLastVIPPoints.ToString("x") + ",";//上期VIP点数
			formatString += nCurrentVIPPoints.ToString("x") + ",";//本期VIP点数
			formatString += nReviewTimes.ToString("x") + ",";//评价次数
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
			
			if (!ProtocolBase.ParseLong(ref p, ref login_id))//ROLE ID
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref pAccount))//帐号令牌
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref pName))//名字
				return false;
			
			if (!ProtocolBase.ParseByte(ref p, ref cSex))//性别
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref pMessage))//留言
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nLevel))//等级
				return false;
			
			if (!ProtocolBase.ParseLong(ref p, ref lExp))//经验
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nPoints))//点数
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nFreePoints))//免费点数
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nPointsSpend))//已花费点数
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nFreePointsSpend))//已花费免费点数
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nTotalPoints))//累计点数
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nTotalFreePoints))//累计免费点数
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nMoney))//金钱
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nLink))//友情点
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nLinkBox))//友情宝箱
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nAchievement))//成就点
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nMeltingPotExp))//熔炉经验
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nCharms))//魅力值
				return false;
			
			if (!ProtocolBase.ParseLong(ref p, ref lFlag))//新手引导等标志
				return false;
			
			if (!ProtocolBase.ParseByte(ref p, ref cDailyGiftCount))//每日礼物领取次数
				return false;
			
			if (!ProtocolBase.ParseLong(ref p, ref lDailyGiftTime))//每日礼物时间
				return false;
			
			if (!ProtocolBase.ParseByte(ref p, ref cWeeklyGiftCount))//每周礼物领取次数
				return false;
			
			if (!ProtocolBase.ParseLong(ref p, ref lLastAPTime))//体力计时起点
				return false;
			
			if (!ProtocolBase.ParseLong(ref p, ref lBirthdayTicks))//生日
				return false;
			
			if (!ProtocolBase.ParseLong(ref p, ref lServerTimeTicks))//服务器时间
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nAccPoints))//累计充值点数
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nShoppingPoints))//累计消费点数
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nLastVIPPoints))//上期VIP点数
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nCurrentVIPPoints))//本期VIP点数
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nReviewTimes))//评价次数
				return false;
			
            return true;
        }
    }
}
