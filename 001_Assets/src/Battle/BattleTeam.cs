using System.Collections.Generic;
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Battle;

// BattleTeam: one side of the battle field, holding its BattleUnits by team position
public class BattleTeam : MonoBehaviour
{
    public bool bLeft = false;
    // the wave move of the whole team
    public TweenPosition m_TweenPos = null;
    // units by CHero.TeamPos
    public Dictionary<CTeamPos, BattleUnit> m_Units = new Dictionary<CTeamPos, BattleUnit>();
    // unit positions by CHero.m_ActPos, local to the team object
    public Dictionary<CTeamPos, Vector3> m_vUnitPos = new Dictionary<CTeamPos, Vector3>();
    // const: left team's layout, the right team is mirrored (Main_1/Main_3 front, Main_2/Main_4 back, Sub_1/Sub_2 waiting)
    public const float FRONT_X = 0f;
    public const float BACK_X = -120f;
    public const float SUB_X = -240f;
    public const float UPPER_Y = 60f;
    public const float LOWER_Y = -60f;

    /// <summary>
    /// Builds the slot layout. Call it before AddUnit, which rejects any hero whose m_ActPos has no
    /// slot here.
    /// </summary>
    public void Init(BattleWnd t_BattleWnd, bool t_bLeft)
    {
        bLeft = t_bLeft;

        m_TweenPos = gameObject.AddComponent<TweenPosition>();
        m_TweenPos.enabled = false;

        // The right team negates X to mirror the layout. For example, its Main_2 sits at (120, 60)
        // and Main_1 stays at x 0.
        float fSide = bLeft ? 1f : -1f;
        // Cleared first so that calling Init again does not make Add throw on existing keys.
        m_vUnitPos.Clear();
        m_vUnitPos.Add(CTeamPos.Main_1, new Vector3(FRONT_X * fSide, UPPER_Y, 0));
        m_vUnitPos.Add(CTeamPos.Main_2, new Vector3(BACK_X * fSide, UPPER_Y, 0));
        m_vUnitPos.Add(CTeamPos.Main_3, new Vector3(FRONT_X * fSide, LOWER_Y, 0));
        m_vUnitPos.Add(CTeamPos.Main_4, new Vector3(BACK_X * fSide, LOWER_Y, 0));
        m_vUnitPos.Add(CTeamPos.Sub_1, new Vector3(SUB_X * fSide, UPPER_Y, 0));
        m_vUnitPos.Add(CTeamPos.Sub_2, new Vector3(SUB_X * fSide, LOWER_Y, 0));
    }

    // adds the hero's unit at its acting position; false when it has one already or stands nowhere
    public bool AddUnit(CHero aHero)
    {
        if (aHero == null)
            return false;
        // Units are keyed by TeamPos but placed by m_ActPos, so the two may differ.
        if (m_Units.ContainsKey(aHero.TeamPos))
            return false;
        if (!m_vUnitPos.ContainsKey(aHero.m_ActPos))
            return false;

        GameObject aObj = new GameObject("Unit" + aHero.TeamPos.ToString());
        aObj.transform.parent = transform;
        // The unit is lowered by nOffsetY. BattleUnit.SetData raises the shadow and HP bar by the
        // same amount, which keeps them on the slot line.
        aObj.transform.localPosition = m_vUnitPos[aHero.m_ActPos] + new Vector3(0, -aHero.GroupData.nOffsetY, 0);
        aObj.transform.localEulerAngles = Vector3.zero;
        aObj.transform.localScale = Vector3.one;

        BattleUnit aUnit = aObj.AddComponent<BattleUnit>();
        m_Units.Add(aHero.TeamPos, aUnit);
        aUnit.SetData(this, aHero);
        return true;
    }

    public void RemoveUnit(CTeamPos aTeamPos)
    {
        if (!m_Units.ContainsKey(aTeamPos))
            return;

        BattleUnit aUnit = m_Units[aTeamPos];
        // The key is dropped even when the component was already destroyed, so the slot can be
        // filled again.
        m_Units.Remove(aTeamPos);
        if (aUnit != null)
            Destroy(aUnit.gameObject);
    }

    public void Clear()
    {
        foreach (BattleUnit aUnit in m_Units.Values)
        {
            if (aUnit != null)
                Destroy(aUnit.gameObject);
        }
        // Cleared after the loop, because changing a Dictionary during foreach throws.
        m_Units.Clear();
    }

    public void BuffEffect(CTeamPos aTeamPos, uint uBuffID, bool bShow, bool bPassive, float fDelay)
    {
        if (!m_Units.ContainsKey(aTeamPos))
            return;

        BattleUnit aUnit = m_Units[aTeamPos];
        if (aUnit != null)
            aUnit.BuffEffect(uBuffID, bShow, bPassive, fDelay);
    }
}
