/*
 * Battle helpers that work on team positions and attribute numbers: front-row and upper-row tests
 * on CTeamPos, a damage multiplier and a frame sprite name for attributes 1 to 3, a level-1 hero
 * record built from local game data, and a multi-line skill tip built from string table entries.
 */
namespace TELRELIN.GameData
{
	/// <summary>
	/// 站位與屬性的換算
	/// </summary>
	public static class TransData
	{
		public const float ATTR_DMG_STRONG = 1.5f;	// 屬性相剋 傷害倍數
		public const float ATTR_DMG_WEAK = 0.75f;	// 屬性被剋 傷害倍數

		/// <summary>是否在前排 (Main_1, Main_3)</summary>
		public static bool IsFront(CTeamPos aActPos)
		{
			return aActPos == CTeamPos.Main_1 || aActPos == CTeamPos.Main_3;
		}

		/// <summary>是否在上列 (Main_1, Main_2)</summary>
		public static bool IsUp(CTeamPos aActPos)
		{
			return aActPos == CTeamPos.Main_1 || aActPos == CTeamPos.Main_2;
		}

		/// <summary>屬性傷害倍數: 1 紅 剋 2 綠, 2 綠 剋 3 藍, 3 藍 剋 1 紅</summary>
		public static float AttrDmgScale(byte cActAttrib, byte cTargetAttrib)
		{
			// Any attribute outside 1 to 3, such as 0, leaves damage unscaled.
			if (cActAttrib < 1 || cActAttrib > 3 || cTargetAttrib < 1 || cTargetAttrib > 3)
				return 1f;
			if (cActAttrib == cTargetAttrib)
				return 1f;
			// Each attribute beats the next in the cycle 1, 2, 3, 1. Attacker 3 gives 3 % 3 + 1 =
			// 1, so 3 against 1 is 1.5, while 1 against 3 falls through to 0.75.
			if (cActAttrib % 3 + 1 == cTargetAttrib)
				return ATTR_DMG_STRONG;
			return ATTR_DMG_WEAK;
		}

		/// <summary>武將球外框圖名: 1 紅, 2 綠, 3 藍</summary>
		public static string AttribBallName(this byte cAttrib)
		{
			switch (cAttrib)
			{
				case 1: return "AttribBallR";
				case 2: return "AttribBallG";
				case 3: return "AttribBallB";
			}
			return string.Empty;
		}

		/// <summary>產生本地用的武將資料 (新手教學等, 不經伺服器)</summary>
		public static TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA CreateHero(long lAccID, uint uXID)
		{
			// Returns null when uXID has no hero data, so callers must check the result.
			_HERODATA_ heroData = _GAMEDATA_<_HERODATA_>.GetData(uXID);
			if (heroData == null)
				return null;
			TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA hero = new TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA();
			hero.lUniqID = Utility.lUnique;
			hero.lAccID = lAccID;
			hero.uXID = uXID;
			hero.nLevel = 1;
			hero.lExp = 0;
			hero.uFlag = 0;
			hero.uGP = 0;
			hero.lDeleteTime = 0;
			// Only weapon and armor come from the hero data; the other fields start at level 1
			// with zero exp, flags and GP.
			hero.uWeapon = heroData.uWeapon;
			hero.uArmor = heroData.uArmor;
			return hero;
		}

		/// <summary>
		/// 技能說明: 傷害/回復量 (攻擊力 * atkscale + atkadd) 與附加狀態.
		/// 文字取自字串表 (各國版本的字串表已是該國語言), pCountry 只為呼叫端一致.
		/// </summary>
		public static string GetSkillTip(CSkill aSkill, int nATK, string pCountry)
		{
			if (aSkill == null || aSkill.SkillData == null)
				return string.Empty;
			_SKILLDATA_ data = aSkill.SkillData;
			string pTarget = _STRINGDATA_.GetString(_STRINGDATA_.SIDX_SKILL_TIP_TARGET + data.cTarget);
			// For example, nATK 200, fAtkScale 1.2 and fAtkAdd 10 give 250.
			int nValue = Utility.ToInt(nATK * data.fAtkScale + data.fAtkAdd);
			System.Collections.Generic.List<string> lines = new System.Collections.Generic.List<string>();
			// Other act types add no value line, so the tip can hold only buff lines or be empty.
			switch ((_SKILLDATA_.ActType)data.cActType)
			{
				case _SKILLDATA_.ActType.DMG:
					lines.Add(string.Format(_STRINGDATA_.GetString(_STRINGDATA_.SIDX_SKILL_TIP_DMG), nValue, pTarget));
					break;
				case _SKILLDATA_.ActType.RECOVERY:
					lines.Add(string.Format(_STRINGDATA_.GetString(_STRINGDATA_.SIDX_SKILL_TIP_RECOVERY), nValue, pTarget));
					break;
			}
			uint[] buffs = { data.uBuff1, data.uBuff2 };
			float[] probs = { data.fBProb1, data.fBProb2 };
			for (int i = 0; i < buffs.Length; ++i)
			{
				// A buff slot is shown only when its id is nonzero, its chance is above zero and
				// its data exists.
				_BUFFDATA_ buff = (buffs[i] != 0 && probs[i] > 0) ? _GAMEDATA_<_BUFFDATA_>.GetData(buffs[i]) : null;
				if (buff == null)
					continue;
				lines.Add(string.Format(_STRINGDATA_.GetString(_STRINGDATA_.SIDX_SKILL_TIP_BUFF), Utility.ToInt(probs[i]), buff.pName, pTarget, buff.nBuffDur));
			}
			return string.Join("\n", lines.ToArray());
		}
	}
}
