/*
 * Builds one row of a PvP review list from a PVP_REVIEW_DATA record and lets the player ask the
 * server to replay that battle. Create loads the prefab, parents and places it, stores the record,
 * hooks the button, then calls Init, which fills the labels and sprites from that record, so the
 * record must be set before Init runs. pBattle is read as two comma-separated parts: ShowReviewBtn
 * sends the first as the replay index, and Init uses the second as the status sprite name.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using TELRELIN;
using TELRELIN.NetworkTasks;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.GameClient;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;

public class PvPReviewObj : MonoBehaviour
{
    public UILabel m_PlayerName;
    public UILabel m_BeforeTime;
    public UILabel m_RankChangeLabel;
    public UISprite m_RankChangeSprite;
    public UISprite m_ResultSprite;
    public UISprite m_HeroFace;
    public UISprite m_HeroCase;
    public UISprite m_StatusSprite;
    public GameObject m_ShowReviewBtn;

    private PVP_REVIEW_DATA m_ReviewData;
    public static PvPReviewObj Create(Transform parent, Vector3 pos,PVP_REVIEW_DATA cReviewData)
    {
        GameObject obj = GData.dataLoadManager.LoadObject("PvPReviewObj", "ResGUI/MapWnd/");
        PvPReviewObj script = obj.GetComponent<PvPReviewObj>();
        script.transform.parent = parent;
        script.transform.localPosition = pos;
        script.m_ReviewData = cReviewData;
        UIEventListener.Get(script.m_ShowReviewBtn).onClick = script.ShowReviewBtn;
        script.gameObject.AddComponent<UIDragPanelContents>();
        NGUITools.SetActive(script.gameObject, true);
        // Newer records have a larger lTime, so they get a smaller number here; e.g. lTime 1000
        // gives long.MaxValue - 1000, which is lower than the long.MaxValue - 500 that lTime 500
        // gives.
        long index = (long.MaxValue - cReviewData.lTime);
        script.name = index.ToString();
        script.Init();
        return script;
    }
    public void ShowReviewBtn(GameObject obj)
    {
        // Anything other than exactly two parts sends nothing; a non-numeric first part makes
        // Convert.ToInt32 throw rather than return.
        string[] datas = m_ReviewData.pBattle.Split(',');
        if (datas.Count() != 2)
        {
            return;
        }
        C2M_SelectPvPReview c2minfo = new C2M_SelectPvPReview()
        {
            index = Convert.ToInt32(datas[0]),
        };
        NetworkTask.PostPacket(c2minfo);
    }
    public void Init()
    {
        m_PlayerName.text = m_ReviewData.sNameString;
        // lTime is read as DateTime ticks and compared with the server clock, not the device
        // clock.
        DateTime now = new DateTime(m_ReviewData.lTime);
        TimeSpan ts = new DateTime(GData.PlayerParams.GetServerTimeTicks()) - now;
        // Checks units from largest to smallest and shows the first one whose ToInt value is
        // positive; a zero or negative span, such as a record stamped after the server time,
        // reaches the last branch and shows 0.
        if (Utility.ToInt(ts.TotalDays) > 0)
        {
            m_BeforeTime.text = string.Format(_STRINGDATA_.GetString(5269), Utility.ToInt(ts.TotalDays));
        }
        else if (Utility.ToInt(ts.TotalHours) > 0)
        {
            m_BeforeTime.text = string.Format(_STRINGDATA_.GetString(5268), Utility.ToInt(ts.TotalHours));
        }
        else if (Utility.ToInt(ts.TotalMinutes) > 0)
        {
            m_BeforeTime.text = string.Format(_STRINGDATA_.GetString(5267), Utility.ToInt(ts.TotalMinutes));
        }
        else if (Utility.ToInt(ts.TotalSeconds) > 0)
        {
            m_BeforeTime.text = string.Format(_STRINGDATA_.GetString(5266), Utility.ToInt(ts.TotalSeconds));
        }
        else
        {
            m_BeforeTime.text = string.Format(_STRINGDATA_.GetString(5266), 0);
        }
        // Win and loss differ only in the icons and in the label's vertical offset, -12 for a win
        // and 12 for a loss; the label shows iRankingInt unchanged in both cases.
        if (m_ReviewData.bResult == true)
        {
            m_RankChangeLabel.text = m_ReviewData.iRankingInt.ToString();
            m_RankChangeLabel.gameObject.transform.localPosition = new Vector3(-2f, -12f, -1f);
            m_RankChangeSprite.SetIconEx("RankUpTip", "ui09", "ResDATA/ATLAS/", true);
            m_ResultSprite.SetIconEx("WinTip", "ui09", "ResDATA/ATLAS/", true);

        }
        else
        {
            m_RankChangeLabel.text = m_ReviewData.iRankingInt.ToString();
            m_RankChangeLabel.gameObject.transform.localPosition = new Vector3(-2f, 12f, -1f);
            m_RankChangeSprite.SetIconEx("RankDownTip", "ui09", "ResDATA/ATLAS/", true);
            m_ResultSprite.SetIconEx("LoseTip", "ui09", "ResDATA/ATLAS/", true);
        }

        string[] datas = m_ReviewData.pBattle.Split(',');
        if (datas.Count() == 2)
        {
            m_StatusSprite.SetIconEx(datas[1], "ui09", "ResDATA/ATLAS/", true);
        }
        // An unknown hero ID returns early and leaves the face and case sprites untouched.
        _HERODATA_ heroData = _GAMEDATA_<uint, _HERODATA_>.GetData(m_ReviewData.uMainHeroID);
        if (heroData == null)
        {
            return;
        }
        m_HeroFace.transform.localScale = new Vector3(0, 0, 1);
        m_HeroFace.LoadAndSetIconEx(heroData.uPicid.ToString(), "ball_1", "ResDATA/MERC_BALL/", true,false);
        m_HeroCase.spriteName = TransData.AttribBallName(heroData.cAttrib);
    }

}
