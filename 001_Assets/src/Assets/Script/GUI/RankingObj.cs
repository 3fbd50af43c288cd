/*
 * Represents one row of the full ranking list. Create loads the row prefab, parents it, records
 * its centre and adds UIDragPanelContents so that dragging the row scrolls the list. Clone adds
 * another RankingObj to the same GameObject that shares every widget reference but keeps its own
 * data and centre. SetData writes this component's data into those shared widgets, so the row
 * shows whichever component filled it last.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class RankingObj : MonoBehaviour
{
    public GameObject m_Self;

    public UISprite m_HeroFace;
    public UISprite m_HeroCase;
    public UILabel m_RankingLabel;
    public UILabel m_NameLabel;
    public UILabel m_LevelLabel;
    public UILabel m_ConditionLabel;
    public UILabel m_ConditionValueLabel;

    public RANKING_DATA m_RankingData = new RANKING_DATA();

    /// <summary>
    /// Holds the local position the board moves the shared GameObject to when this component is
    /// enabled; for a clone it can differ from where the GameObject currently sits.
    /// </summary>
    public Vector3 m_Center;

    public static RankingObj Create(Transform Parent, Vector3 Pos, RANKING_DATA cRankingData)
    {
        var newObj = GData.dataLoadManager.LoadObject("RankingObj", "ResGUI/RankingBoardWnd/");
        var newScript = newObj.GetComponent<RankingObj>();

        newScript.transform.parent = Parent;
        newScript.transform.localPosition = Pos;
        newScript.m_Center = Pos;

        newScript.m_Self.AddComponent<UIDragPanelContents>();

        newScript.m_RankingData = cRankingData;
        NGUITools.SetActive(newScript.gameObject, true);

        return newScript;
    }

    public static RankingObj Clone(RankingObj src, Vector3 Pos, RANKING_DATA cRankingData)
    {
        // Adds the clone as a second component on the source's GameObject rather than copying it,
        // so no new widgets are created.
        RankingObj newScript = src.gameObject.AddComponent<RankingObj>();

        newScript.m_Self = src.m_Self;
        newScript.m_HeroFace = src.m_HeroFace;
        newScript.m_HeroCase = src.m_HeroCase;
        newScript.m_RankingLabel = src.m_RankingLabel;
        newScript.m_NameLabel = src.m_NameLabel;
        newScript.m_LevelLabel = src.m_LevelLabel;
        newScript.m_ConditionLabel = src.m_ConditionLabel;
        newScript.m_ConditionValueLabel = src.m_ConditionValueLabel;

        newScript.m_RankingData = cRankingData;
        newScript.m_Center = Pos;

        return newScript;
    }

    public void SetData()
    {
        _HERODATA_ pData = _GAMEDATA_<uint, _HERODATA_>.GetData(m_RankingData.uMainHeroID);
        // With an unknown hero id, the face and frame keep whatever an earlier row left there,
        // while the labels are still overwritten.
        if (pData != null)
        {
            m_HeroFace.transform.localScale = new Vector3(0, 0, 1);
            m_HeroFace.LoadAndSetIconEx(pData.uPicid.ToString(), "ball_1", "ResDATA/MERC_BALL/", true, false);
            m_HeroCase.spriteName = TransData.AttribBallName(pData.cAttrib);
        }
        m_RankingLabel.text = m_RankingData.iRankingInt.ToString();
        m_NameLabel.text = m_RankingData.sNameString;
        m_LevelLabel.text = m_RankingData.sLevelString;
        m_ConditionLabel.text = m_RankingData.sConditionString;
        m_ConditionValueLabel.text = m_RankingData.sConditionValueString;
    }
}
