/*
 * Defines a skill presentation record with four numbered slots of type, action, delay and seconds
 * for the attack, four matching hit slots, and one sound each for attack and hit. Both enums
 * number from 1, so a zero byte in a type column matches no member.
 */
using UnityEngine;
using System;
using TELRELIN.Util;

namespace TELRELIN.GameData
{
    public class _SKILLPICDATA_ : _GAMEDATA_<_SKILLPICDATA_>
    {
        /// <summary>
        /// Members run NORMAL 1 through AREA_PROJECT 7; the first four share values with the
        /// HitType members of similar name, e.g. AREA 3 and AREA_HIT 3, while the three _PROJECT
        /// members 5 to 7 have no hit counterpart.
        /// </summary>
        public enum Type : byte
		{
			NORMAL = 1,
			NORMAL_FOOT,
			AREA,
			FULLSCREEN,
			NORMAL_PROJECT,
			NORMAL_FOOT_PROJECT,
			AREA_PROJECT,
        }
        public enum HitType : byte
		{
			NORMAL_HIT = 1,
			NORMAL_FOOT_HIT,
			AREA_HIT,
			FULLSCREEN_HIT,
        }

        public string pName = GetString("name");
    
        /// <summary>
        /// Each numbered slot is its own set of fields rather than an array entry, so code reading
        /// slot n has to pick the fields by name.
        /// </summary>
        public byte cMove = GetByte("move");
        public byte cType1 = GetByte("type_1");
        public string pAct1 = GetString("act_1");
        public float fAtkDelay1 = GetFloat("atkdelay_1");
        public float fAtkSec1 = GetFloat("atksec_1");
        public byte cType2 = GetByte("type_2");
        public string pAct2 = GetString("act_2");
        public float fAtkDelay2 = GetFloat("atkdelay_2");
        public float fAtkSec2 = GetFloat("atksec_2");
        public byte cType3 = GetByte("type_3");
        public string pAct3 = GetString("act_3");
        public float fAtkDelay3 = GetFloat("atkdelay_3");
        public float fAtkSec3 = GetFloat("atksec_3");
        public byte cType4 = GetByte("type_4");
        public string pAct4 = GetString("act_4");
        public float fAtkDelay4 = GetFloat("atkdelay_4");
        public float fAtkSec4 = GetFloat("atksec_4");
        public string pAtkSound = GetString("atksound");
        public byte cHitType1 = GetByte("hittype_1");
        public string pHit1 = GetString("hit_1");
        public float fHitDelay1 = GetFloat("hitdelay_1");
        public float fHitSec1 = GetFloat("hitsec_1");
        public byte cHitType2 = GetByte("hittype_2");
        public string pHit2 = GetString("hit_2");
        public float fHitDelay2 = GetFloat("hitdelay_2");
        public float fHitSec2 = GetFloat("hitsec_2");
        public byte cHitType3 = GetByte("hittype_3");
        public string pHit3 = GetString("hit_3");
        public float fHitDelay3 = GetFloat("hitdelay_3");
        public float fHitSec3 = GetFloat("hitsec_3");
        public byte cHitType4 = GetByte("hittype_4");
        public string pHit4 = GetString("hit_4");
        public float fHitDelay4 = GetFloat("hitdelay_4");
        public float fHitSec4 = GetFloat("hitsec_4");
        public string pHitSound = GetString("hitsound");
        
    }
}
