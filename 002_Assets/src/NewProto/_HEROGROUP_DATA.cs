/*
 * Describes one hero group record: portrait, offsets, group and hero links, dialogue lines and
 * voice resources, all read from named columns when an instance is built. The constructor fills in
 * a missing portrait id from the record id. The two skill methods read pHG_Group and pHG_Skill as
 * parallel slash-separated lists, where entry i of one belongs to entry i of the other. GetHGSkill
 * finds the single skill for one key, and GetHGSkills returns both lists as numbers.
 */
namespace TELRELIN
{
	namespace GameData
	{
		using UnityEngine;
		using System;
		using TELRELIN.Network.Protocols.GameClient.GameServer;

        /// <summary>
        /// HeroGroupData
        /// </summary>
        public class _HEROGROUPDATA_ : _GAMEDATA_<_HEROGROUPDATA_>
        {
            /// <summary>
            /// Byte-backed, so values cast to and from a byte such as cGroup; such a cast does not
            /// check that the value is defined.
            /// </summary>
            public enum Group : byte
            {
                NULL  = 0,
                INDIA = 1,
                JAPAN = 2,
                CHINA = 3,
                BEAST = 4,
                OTHER = 5,
            }

            public uint   uSDPicID            = GetUInt("sd_pic_id");             // SD大頭貼ID(動畫表現ID)
            public string pPicPath            = GetString("pic_path");            // SD大頭貼路徑
            public int    nOffsetX            = GetInt("offsetx");                // 座標X調整
            public int    nOffsetY            = GetInt("offsety");                // 座標Y調整
            public int    nCenterX            = GetInt("centerx");                // 單位中心X
            public int    nCenterY            = GetInt("centery");                // 單位中心Y
            public byte   cGroup              = GetByte("group");                 // 指揮隊
            public uint   uHeroNo             = GetUInt("hero_no");               // 對應行軍隊
            public uint   uHeroXID            = GetUInt("hero_xid");              // 對應角色外觀
            public string pHG_Group           = GetString("hg_group");            // 作用中的指揮團外觀ID
            public string pHG_Skill           = GetString("hg_skill");            // 作用中的指揮團技能ID
            public string pTalk1              = GetString("talk1");               // 隨機對話1
            public string pTalk2              = GetString("talk2");               // 隨機對話2
            public string pTalk3              = GetString("talk3");               // 隨機對話3
            public string pCV                 = GetString("cv");                  // 聲優
            public string pVPack              = GetString("vpack");               // 聲音包ResID
            public string pVList              = GetString("vlist");               // 語音物件List
            public string pVBPre              = GetString("vbpre");               // 戰鬥語音-前哨
            public string pVLogin             = GetString("vlogin");              // 群組登入
            public string pVTalk1             = GetString("vtalk1");              // 隨機對話1
            public string pVTalk2             = GetString("vtalk2");              // 隨機對話2
            public string pVTalk3             = GetString("vtalk3");              // 隨機對話3
            public string pVIdle              = GetString("vidle");               // 點擊發呆
            public string pVAdv               = GetString("vadv");                // 派遣語音
            public string pVLvup              = GetString("vlvup");               // 等級提升
            public string pVStrike            = GetString("vstrike");             // 戰鬥_暴擊
            public string pVBOpen             = GetString("vbopen");              // 戰鬥_開始
            public string pVSkill             = GetString("vskill");              // 戰鬥_技能
            public string pVDead              = GetString("vdead");               // 戰鬥_敗北
            public string pVBWin1             = GetString("vbwin1");              // 戰鬥_勝利1
            public string pVBWin2             = GetString("vbwin2");              // 戰鬥_勝利2
            public string pVBWin3             = GetString("vbwin3");              // 戰鬥_勝利3
            public string pVBWin4             = GetString("vbwin4");              // 戰鬥_勝利4
            public string pVBWin5             = GetString("vbwin5");              // 戰鬥_勝利5
            public string pVBFail             = GetString("vbfail");              // 戰鬥_敗北

            //=================================================================================
            /// <summary>
            /// 角色檔案
            /// </summary>
            public _HEROGROUPDATA_()
            {
                // Field initializers run before this body, so uSDPicID already holds the column
                // value here. A 0 falls back to the record id.
                if(uSDPicID == 0)
                    uSDPicID = id;
            }

            /// <summary>
            /// 取得指揮隊技能
            /// </summary>
            public uint GetHGSkill(uint uTarget)
            {
                // Finds the skill paired with uTarget. It returns 0 for a zero target, when either
                // list string is empty, when no key matches, or when the matching position has no
                // skill entry or an empty one. Only the first matching key counts. Example:
                // pHG_Group "3/5", pHG_Skill "210/220" and target 5 match index 1 and return 220.
                if(uTarget == 0)
                    return 0;

                if(pHG_Group == String.Empty || pHG_Skill == String.Empty)
                    return 0;

                // Split keeps empty pieces, so "3//5" yields three entries and positions stay
                // aligned between the two arrays.
                string[] strHGK = pHG_Group.Split('/');
                string[] strHGS = pHG_Skill.Split('/');

                for(int i=0; i<strHGK.Length; i++)
                {                
                    string Value = strHGK[i];
                    // Empty pieces, from doubled or trailing slashes, are skipped rather than
                    // parsed; any other non-numeric piece makes uint.Parse throw a
                    // FormatException.
                    if(Value == null || Value == String.Empty)
                        continue;

                    uint uKey = uint.Parse(Value);
                    if(uKey == uTarget)
                    {
                        // The skill list may be shorter than the key list, so a match past its end
                        // gives 0.
                        if(i < strHGS.Length)
                        {
                            string strSkill = strHGS[i];
                            if(strSkill == null || strSkill == String.Empty)
                                return 0;

                            return uint.Parse(strSkill);
                        }
                        else
                            return 0;
                    }
                }
                return 0;
            }
        
            /// <summary>
            /// Fills both arrays position by position from the two lists. Both outputs start empty,
            /// and the method returns false if either string is empty or the piece counts differ.
            /// Empty or zero keys leave 0 in both slots. Example: "3//5" and "210//220" give
            /// [3,0,5] and [210,0,220].
            /// </summary>
            public bool GetHGSkills(out uint[] uPicIDs, out uint[] uSkills)
            {
                uPicIDs = new uint[0];
                uSkills = new uint[0];

                if(pHG_Group == String.Empty || pHG_Skill == String.Empty)
                    return false;

                string[] strHGK = pHG_Group.Split('/');
                string[] strHGS = pHG_Skill.Split('/');
                
                if(strHGK.Length != strHGS.Length)
                    return false;

                uPicIDs = new uint[strHGK.Length];
                uSkills = new uint[strHGS.Length];

                for(int i=0; i<strHGK.Length; i++)
                {                
                    string Value = strHGK[i];
                    if(Value == null || Value == String.Empty)
                        continue;

                    uint uKey = uint.Parse(Value);
                    if(uKey > 0)
                    {
                        uPicIDs[i] = uKey;

                        if(i < strHGS.Length)
                        {
                            string strSkill = strHGS[i];
                            // An empty skill beside a nonzero key stops with false, leaving the
                            // arrays filled only up to that position.
                            if(strSkill == null || strSkill == String.Empty)
                                return false;

                            uSkills[i] = uint.Parse(strSkill);
                        }
                        else
                            return false;
                    }
                }

                return true;
            }
		}
	}
}
