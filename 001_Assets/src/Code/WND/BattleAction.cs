/*
 * Connects the battle logic in BattleCalc to the screen. Each override passes its event to the
 * BattleWnd given to the constructor; a few add work first, such as setting unit size or showing
 * SP changes. The constructor makes sure both team entries exist in m_Teams.
 */
using UnityEngine;
using TELRELIN.Battle;

public class BattleAction : BattleCalc
{
	public BattleWnd m_BattleWnd;
	
	#region ================= Function =================
	
	/// <summary>
	/// Adds an entry for each side only if it is missing, so teams already in m_Teams are kept.
	/// </summary>
	public BattleAction(BattleWnd t_BattleWnd)
	{
		m_BattleWnd = t_BattleWnd;
		
		if( !m_Teams.ContainsKey( TeamIndex(true) ) )
			m_Teams.Add( TeamIndex(true), new CTeam(true) );
		if( !m_Teams.ContainsKey( TeamIndex(false) ) )
			m_Teams.Add( TeamIndex(false), new CTeam(false) );
	}
	
    public override void BattleTeamClear(byte t_cTeam)
	{
		m_BattleWnd.BattleTeamClear(t_cTeam);
	}

	/// <summary>
	/// Units on team TeamIndex(true) get their size from the wave data for m_uWaveID before the
	/// window adds them.
	/// </summary>
	public override void BattleAddUnit(TELRELIN.Battle.CHero aHero)
	{
        if(aHero.m_cTeam == TeamIndex(true))
            aHero.SetUnitSize(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._WAVEDATA_>.GetData(m_uWaveID));

		m_BattleWnd.BattleAddUnit(aHero);
	}

    public override void BattleSkillAct(TELRELIN.GameData.CSkill ActSkill, TELRELIN.Battle.CHero ActHero, TELRELIN.Battle.CHero[] TargetHeros)
	{
        m_BattleWnd.BattleSkillAct(ActSkill, ActHero, TargetHeros);
	}

    public override void SwitchHeroPos(TELRELIN.Battle.CHero ActHero, float fSwitch, float fDelay )
	{
		m_BattleWnd.SwitchHeroPos(ActHero,fSwitch,fDelay);
	}


	public override void UnitUIMove(byte t_cTeam,TELRELIN.GameData.CTeamPos o_TeamPos, TELRELIN.GameData.CTeamPos t_ActPos, float fSwitch, float fDelay, TELRELIN.Battle.CHero SetHero)
	{
		m_BattleWnd.UnitUIMove(t_cTeam, o_TeamPos, t_ActPos, fSwitch, fDelay, SetHero);
	}
    
    public override void BattleUnitUISetDead(byte t_cTeam ,TELRELIN.GameData.CTeamPos o_TeamPos, bool bFound, float fDelay)
	{
		m_BattleWnd.BattleUnitUISetDead(t_cTeam,o_TeamPos,bFound,fDelay);
	}
    
    public override void UnitUIChangeHero(byte t_cTeam, TELRELIN.GameData.CTeamPos o_TeamPos, TELRELIN.Battle.CHero SetHero)
	{
		m_BattleWnd.BattleUnitUIChangeHero(t_cTeam, o_TeamPos, SetHero);
	}

    public override void ShowValText(float fDelay, float fHitSec, ValTextType cType, int nVal, TELRELIN.Battle.CHero aHero, bool bCrit)
	{
		m_BattleWnd.ShowValText(fDelay, fHitSec, cType, nVal, aHero, bCrit);
	}
	
    public override void BuffEffect(TELRELIN.Battle.CHero ActHero, uint uBuffID, bool bShow, bool bPassive, float fDelay)
	{
		m_BattleWnd.BuffEffect(ActHero, uBuffID, bShow, bPassive, fDelay);
	}
	
    public override void BattlePlay(bool bStart)
	{
		m_BattleWnd.BattlePlay(bStart);
	}

	public override void BattleWin()
	{
		m_BattleWnd.BattleWin();
	}

	public override void BattleLose()
	{
		m_BattleWnd.BattleLose ();
	}

	public override void BattleNextWave()
	{
		m_BattleWnd.BattleNextWave ();
	}

	public override void BattleChangeTurn(bool bLeft)
	{
        m_BattleWnd.BattleChangeTurn(bLeft);
	}

	/// <summary>
	/// On rebirth the window resets all unit UI rather than passing the event on.
	/// </summary>
	public override void BattleReBirth()
	{
		m_BattleWnd.ResetUnitUI();
	}

    /// <summary>
    /// Finds the unit UI with InitUnitUI(..., false) and refreshes its SP; a null result is
    /// skipped.
    /// </summary>
    public override void UpdateSP(TELRELIN.GameData.CTeamPos aTeamPos, TELRELIN.GameData.CTeamPos aActPos)
	{
		BattleUnitUI tempUnitUI = m_BattleWnd.InitUnitUI(aTeamPos, aActPos, false);

		if(tempUnitUI != null)
		{
			tempUnitUI.SetSP();
		}
	}

    /// <summary>
    /// Needs both a unit UI and its hero. It shows the gained points as SP_ADD text at once,
    /// refreshes the SP bar, then plays the gain effect.
    /// </summary>
    public override void UpdateSPByBubble(TELRELIN.GameData.CTeamPos aTeamPos, TELRELIN.GameData.CTeamPos aActPos, int point)
    {
        BattleUnitUI tempUnitUI = m_BattleWnd.InitUnitUI(aTeamPos, aActPos, false);
        if (tempUnitUI != null && tempUnitUI.aHero != null)
        {
            this.ShowValText(0, 0, ValTextType.SP_ADD, point, tempUnitUI.aHero, false);
            tempUnitUI.SetSP();
            tempUnitUI.AddSPEffect(point);
        }
    }

    public override void BubbleEffect(float fDelay, float fHitSec, TELRELIN.Battle.CBubble bubble, TELRELIN.Battle.CHero hero)
    {
        m_BattleWnd.BubbleEffect(fDelay, fHitSec, bubble, hero);
    }
	#endregion
}
