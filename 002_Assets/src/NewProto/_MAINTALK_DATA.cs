/*
 * Holds one dialogue line record: its type, speaker name, hero id, next value, screen position,
 * text and voice references, each read from a named column when the instance is built.
 */
namespace TELRELIN
{
	namespace GameData
	{
		using UnityEngine;
		using System;
		using TELRELIN.Network.Protocols.GameClient.GameServer;

        /// <summary>
        /// MainTalkData
        /// </summary>
        public class _MAINTALKDATA_ : _GAMEDATA_<_MAINTALKDATA_>
        {
            /// <summary>
            /// Both enums are byte-backed, so they cast to and from byte fields such as cType and
            /// cPos; a cast does not check that the value is defined.
            /// </summary>
            public enum Type : byte
            {
                PLAYER = 1,
                DIRECT = 2,
            }
            public enum Pos  : byte
            {
                LEFT   = 1,
                RIGHT  = 2,
            }

            public byte   cType               = GetByte("type");                  // 類型
            public string pName               = GetString("name");                // 對白名稱
            public uint   uHeroID             = GetUInt("hero_id");               // 角色ID
            public uint   uNext               = GetUInt("next");                  // 對話方式
            public byte   cPos                = GetByte("pos");                   // 顯示位置
            public string pTalk               = GetString("talk");                // 文字
            public string pVpack              = GetString("vpack");               // 語音包
            public string pVoice              = GetString("voice");               // 語音
        }
	}
}
