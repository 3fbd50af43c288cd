/*
 * Represents one row of the PvP ranking list, showing a player's hero picture, rank, name, level
 * and up to four team heroes. Create and Clone work as for the full list: Create loads the prefab,
 * and Clone adds a second component to the same GameObject that shares the widgets and arrays but
 * holds its own rank, player and team values. SetData looks up the main hero's group data, then
 * writes the picture, rank text, team icons and labels into the shared widgets.
 */
using UnityEngine;
using System.Linq;
using TELRELIN.GameData;

public class RankingPVPObj : MonoBehaviour 
{
    public GameObject m_Self;

    public UISprite m_PicSprite;

    /// <summary>
    /// SetData indexes four slots in each of these arrays, so each one needs at least four
    /// elements.
    /// </summary>
    public GameObject[] m_HeroObj = new GameObject[4];
    public UISprite[] m_HeroFace = new UISprite[4];
    public UISprite[] m_HeroCase = new UISprite[4];
    public UILabel m_NameLabel;
    public UILabel m_LevelLabel;
    public UILabel m_RankingLabel;

    public _HEROGROUPDATA_ m_GroupData;
    public uint m_MainHeroID;
    public int m_Ranking;
    public string m_PlayerName;
    public string m_PlayerLevel;
    /// <summary>
    /// Defaults to an empty array, which makes SetData hide all four team slots.
    /// </summary>
    public uint[] m_TeamMenberID = new uint[0];

    public Vector3 m_Center;

    public static RankingPVPObj Create(Transform Parent, Vector3 Pos, uint uMainHeroID, int iRanking, string sName, string sLevel, uint[] uTeamMenberIDs)
    {
        var newObj = GData.dataLoadManager.LoadObject("RankingPVPObj", "ResGUI/RankingBoardWnd/");
        var newScript = newObj.GetComponent<RankingPVPObj>();

        newScript.transform.parent = Parent;
        newScript.transform.localPosition = Pos;
        newScript.m_Self.AddComponent<UIDragPanelContents>();

        newScript.m_Center = Pos;
        newScript.m_MainHeroID = uMainHeroID;
        newScript.m_Ranking = iRanking;
        newScript.m_PlayerName = sName;
        newScript.m_PlayerLevel = sLevel;
        newScript.m_TeamMenberID = uTeamMenberIDs;

        NGUITools.SetActive(newScript.gameObject, true);

        return newScript;
    }

    public static RankingPVPObj Clone(RankingPVPObj src, Vector3 Pos, uint uMainHeroID, int iRanking, string sName, string sLevel, uint[] uTeamMenberIDs)
    {
        RankingPVPObj newScript = src.gameObject.AddComponent<RankingPVPObj>();
        newScript.m_Self = src.m_Self;
        newScript.m_PicSprite = src.m_PicSprite;
        // Assigns the arrays by reference, so the clone and the source share the very same slot
        // arrays.
        newScript.m_HeroObj = src.m_HeroObj;
        newScript.m_HeroFace = src.m_HeroFace;
        newScript.m_HeroCase = src.m_HeroCase;
        newScript.m_RankingLabel = src.m_RankingLabel;
        newScript.m_NameLabel = src.m_NameLabel;
        newScript.m_LevelLabel = src.m_LevelLabel;
        newScript.m_GroupData = src.m_GroupData;

        newScript.m_Center = Pos;
        newScript.m_MainHeroID = uMainHeroID;
        newScript.m_Ranking = iRanking;
        newScript.m_PlayerName = sName;
        newScript.m_PlayerLevel = sLevel;
        newScript.m_TeamMenberID = uTeamMenberIDs;

        return newScript;
    }

    public void SetData()
    {
        _HERODATA_ tmpHeroData = _GAMEDATA_<uint, _HERODATA_>.GetData(m_MainHeroID);
        _HEROGROUPDATA_ tmpGroundData = new _HEROGROUPDATA_();
        // If the main hero is unknown, a default group data object is used. If the hero is known
        // but has no group entry, the id is logged and nothing on the row changes.
        if (tmpHeroData != null)
        {
            tmpGroundData = _GAMEDATA_<uint, _HEROGROUPDATA_>.GetData(tmpHeroData.uPicid);
            if (tmpGroundData == null)
            {
                Debug.Log(m_MainHeroID);
                return;
            }
        }
        m_GroupData = tmpGroundData;


        // Lowers the picture by the group's offset plus 68; an offset of 20 puts it at y -88.
        m_PicSprite.transform.localPosition = new Vector3(0, -m_GroupData.nOffsetY - 68, -3);
        m_PicSprite.LoadAndSetIconEx(m_GroupData.uSDPicID + "w-00", m_GroupData.pPicPath, "ResDATA/MERC_PIC/" + m_GroupData.pPicPath + "/", false, true);
        switch (m_Ranking)
        {
            case 1:
                m_RankingLabel.text = _STRINGDATA_.GetString((uint)CouldStringId._RANKING_1_POWER_);
                break;
            case 2:
                m_RankingLabel.text = _STRINGDATA_.GetString((uint)CouldStringId._RANKING_2_POWER_);
                break;
            case 3:
                m_RankingLabel.text = _STRINGDATA_.GetString((uint)CouldStringId._RANKING_3_POWER_);
                break;
            default:
                // Ranks 1 to 3 have their own strings; any other rank, including 0 or a negative
                // value, is formatted into a shared pattern.
                m_RankingLabel.text = string.Format(_STRINGDATA_.GetString((uint)CouldStringId._RANKING_X_POWER_), m_Ranking);
                break;
        }

        // A slot is hidden when the id array is too short, when the id is 0, or when no hero data
        // exists. With ids {5, 0}, slot 0 shows only if hero 5 exists, and slots 1 to 3 are
        // hidden.
        for (int i = 0; i < 4; ++i)
        {
            if (i >= m_TeamMenberID.Count())
            {
                m_HeroObj[i].SetActive(false);
                continue;
            }

            if (m_TeamMenberID[i] <= 0)
            {
                m_HeroObj[i].SetActive(false);
                continue;
            }

            _HERODATA_ tmpData = _GAMEDATA_<uint, _HERODATA_>.GetData(m_TeamMenberID[i]);
            if (tmpData == null)
            {
                m_HeroObj[i].SetActive(false);
                continue;
            }

            m_HeroFace[i].transform.localScale = new Vector3(0, 0, 1);
            m_HeroFace[i].LoadAndSetIconEx(tmpData.uPicid.ToString(), "ball_1", "ResDATA/MERC_BALL/", true, false);
            m_HeroCase[i].spriteName = TransData.AttribBallName(tmpData.cAttrib);

            m_HeroObj[i].SetActive(true);
        }

        m_NameLabel.text = m_PlayerName;
        m_LevelLabel.text = m_PlayerLevel;
    }
}
