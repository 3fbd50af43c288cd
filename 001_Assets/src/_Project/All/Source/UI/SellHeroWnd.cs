/*
 * Lets the player pick heroes to sell and confirms the sale with the server. Init builds a
 * HeroSelectWnd whose selection callback stores the chosen list and shows the count and total sell
 * price. The confirm button opens a yes/no alert whose wording depends on the highest rank
 * selected, and only its yes answer sends C2M_FireHero with the heroes' unique IDs. Showing the
 * window also sets the title, background and music and rebuilds the selector; hiding it destroys
 * the selector.
 */
using UnityEngine;
using System.Collections.Generic;
using TELRELIN.NetworkTasks;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using HERO_LIST = System.Collections.Generic.List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA>;

public class SellHeroWnd : MonoBehaviour
{
    #region Public Property
    public GameObject m_ConfirmBtn;
    public GameObject m_CancelBtn;
    public UILabel m_TotalPrice;
    #endregion

    #region Private Property
    private HeroSelectWnd m_HeroSelectWnd = null;
    /// <summary>
    /// Latest selection reported by the selector; it is null until the first callback and again
    /// after each Init.
    /// </summary>
    private HERO_LIST m_HeroList = null;
    private bool m_bShow;
    #endregion

    #region MonoBehaviour function
    void Start()
    {
        UIEventListener.Get(m_ConfirmBtn).onClick += this.ReConfirmSellHero;
        UIEventListener.Get(m_CancelBtn).onClick += this.DeselectAllHero;
    }
    #endregion

    #region Update
    void Update()
    {

    }
    #endregion

    #region Method
    /// <summary>
    /// Destroys any existing selector first so only one exists, and shows the operation tutorial
    /// while its flag is unset. It then clears the price label and the stored list before creating
    /// a fresh selector wired to GetHeroListData.
    /// </summary>
    private void Init()
    {
        if (m_HeroSelectWnd != null)
            Destroy(m_HeroSelectWnd.gameObject);
        if (!GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.MEMB_OPERATION_TOUCHED))
        {
            NewHandWnd.ShowNewHand(_NEW_HAND_DATA_.OPERATION_MEMB);
        }

        m_TotalPrice.text = string.Empty;
        m_HeroList = null;
        m_HeroSelectWnd = HeroSelectWnd.Create(transform,
            new Vector3(0, 0, -100),
            HeroSelectWnd.WndSize.ROWS_3,
            GData.PlayerParams.GetHeroLimit(),
            HeroSelectWnd.HeroNumType.TYPE_A,
            GetHeroListData);
    }

    /// <summary>
    /// A null list keeps the previous selection. Heroes without static data add nothing to the
    /// total.
    /// </summary>
    private void GetHeroListData(HERO_LIST list)
    {
        if (list == null)
            return;

        m_HeroList = list;

        int nTotalPrice = 0;
        foreach (DB_HERO_DATA data in m_HeroList)
        {
            if (_GAMEDATA_<uint, _HERODATA_>.GetData(data.uXID) != null)
                nTotalPrice += _GAMEDATA_<uint, _HERODATA_>.GetData(data.uXID).SellPrice();
        }
        m_TotalPrice.text = string.Format(_STRINGDATA_.GetString(1125), m_HeroList.Count, nTotalPrice);
    }

    /// <summary>
    /// Picks the message by the highest known rank: e.g. ranks 1 and 3 give 3, so string 1127 is
    /// used and includes that rank, while 2 or less uses string 1126. Nothing is sent until the
    /// alert's yes answer calls SendSellHeroList.
    /// </summary>
    private void ReConfirmSellHero(GameObject go)
    {
        if (m_HeroList == null)
            return;
        byte nMaxRank = 0;
        int nTotalPrice = 0;
        foreach (DB_HERO_DATA data in m_HeroList)
        {
            _HERODATA_ hData = _GAMEDATA_<uint, _HERODATA_>.GetData(data.uXID);
            if (hData != null)
            {
                nTotalPrice += hData.SellPrice();
                if (hData.cRank > nMaxRank)
                    nMaxRank = hData.cRank;
            }
        }

        AlertYesNo ayn;
        if (nMaxRank <= 2)
            ayn = AlertYesNo.Create(transform, new Vector3(0, 0, -200),
                string.Format(_STRINGDATA_.GetString(1126), m_HeroList.Count, nTotalPrice),
                this.SendSellHeroList, null, string.Empty, string.Empty, false, true, false);
        else
            ayn = AlertYesNo.Create(transform, new Vector3(0, 0, -200),
                string.Format(_STRINGDATA_.GetString(1127), m_HeroList.Count, nMaxRank, nTotalPrice),
                this.SendSellHeroList, null, string.Empty, string.Empty, false, true, false);
    }

    /// <summary>
    /// Ignores an empty selection; otherwise it sends every selected hero's lUniqID in a single
    /// packet.
    /// </summary>
    private void SendSellHeroList()
    {
        if (m_HeroList == null || m_HeroList.Count == 0)
            return;

        long[] hHero = new long[m_HeroList.Count];
        for(int i=0;i<m_HeroList.Count;i++)
        {
            hHero[i] = m_HeroList[i].lUniqID;
        }

        NetworkTask.PostPacket(new C2M_FireHero()
        {
            lUniqID = hHero
        });
    }

    private void DeselectAllHero(GameObject go)
    {
        if (m_HeroSelectWnd != null)
        {
            m_HeroSelectWnd.DeselectAll();
        }
    }

    public void ObjShow()
    {
        if (m_bShow)
        {
            this.ObjShow(false);
        }
        else
        {
            this.ObjShow(true);
        }
    }

    /// <summary>
    /// Showing always reruns Init, so reopening starts from an empty selection and a new selector.
    /// </summary>
    public void ObjShow(bool bShow)
    {
        m_bShow = bShow;

        if (bShow)
        {
            if (gameObject.activeSelf == false)
                gameObject.SetActive(true);
            MainScreen.self.ChangeTitleAndBg(1122, "mainscreen_title_red", "mainscreen_bg", "ui01");

			GData.soundManager.PlayBgm("05_lvup_take01","ResDATA/BGM",false);
            this.Init();
        }
        else
        {
            if (gameObject.activeSelf == true)
                gameObject.SetActive(false);
            if (m_HeroSelectWnd != null)
                Destroy(m_HeroSelectWnd.gameObject);
        }
    }
    #endregion
}
