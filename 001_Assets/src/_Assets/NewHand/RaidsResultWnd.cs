/*
 * Shows the result of repeated raids on one map: the map and raid count, player and pot experience
 * and money gains, reward items and gained heroes, laid out from top to bottom. SetData fills the
 * labels, positions each section from the number of reward lines written and records the player's
 * level before the raid. PlayAnim slides the panel in or out while fading two backdrops. The
 * outward run, started by the confirm button, closes the window and then shows a level-up tip if
 * the level has risen.
 */
using UnityEngine;
using System.Collections;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;


public class RaidsResultWnd : GeneralWnd<RaidsResultWnd>
{
    public GameObject m_ConfirmBtn;

    public UILabel m_MapContent;
    public UILabel m_RewardTitle;
    public UILabel m_RewardContent;

    public GameObject m_ShowItems;
    public GameObject m_ShowHeros;

    public UIGrid m_ItemObjs;
    public UIGrid m_HeroObjs;    
    /// <summary>
    /// Level computed from the experience held before the raid rewards; CloseWnd compares it with
    /// the current level.
    /// </summary>
    private int m_nOldLv = 1;

    public GameObject m_Front;
    private TweenPosition m_FrontTP;

    public UISprite m_BackBlack;
    private TweenAlpha m_BackBlackTA;

    public UISprite m_BackBlack2;
    private TweenAlpha m_BackBlackTA2;

	void Start () 
    {
        UIEventListener.Get(m_ConfirmBtn).onClick += OnClickConfirmBtn;
	}
	
	void Update () 
    {
	}

    void OnClickConfirmBtn(GameObject go)
    {
        PlayAnim(false);
    }

    public void PlayAnim(bool bForward)
    {
        // The tween components are added on the first call and reused on later calls.
        if (m_FrontTP == null)
        {
            m_FrontTP = m_Front.AddComponent<TweenPosition>();
        }

        if (m_BackBlackTA == null)
        {
            m_BackBlackTA = m_BackBlack.gameObject.AddComponent<TweenAlpha>();
        }

        if (m_BackBlackTA2 == null)
        {
            m_BackBlackTA2 = m_BackBlack2.gameObject.AddComponent<TweenAlpha>();
        }

        if (bForward)
        {
            // On the inward run the panel slides from x = -720 to the center in 0.3 s while the
            // backdrops fade up over 0.2 s.
            m_FrontTP.from = new Vector3(-720, 0, 0);
            m_FrontTP.to = new Vector3(0, 0, 0);
            m_FrontTP.duration = 0.3f;
            m_FrontTP.eventReceiver = null;

            m_BackBlackTA.from = 0f;
            m_BackBlackTA.to = 0.5f;
            m_BackBlackTA.duration = 0.2f;

            m_BackBlackTA2.from = 0.5f;
            m_BackBlackTA2.to = 1f;
            m_BackBlackTA2.duration = 0.2f;
        }
        else
        {
            m_FrontTP.from = new Vector3(0, 0, 0);
            m_FrontTP.to = new Vector3(720, 0, 0);
            m_FrontTP.duration = 0.3f;

            m_BackBlackTA.from = 0.5f;
            m_BackBlackTA.to = 0f;
            m_BackBlackTA.duration = 0.2f;

            m_BackBlackTA2.from = 1f;
            m_BackBlackTA2.to = 0.5f;
            m_BackBlackTA2.duration = 0.2f;
            // The window is destroyed 0.2 s after the outward run starts, which matches the length
            // of the backdrop fades.
            StartCoroutine("WaitForCloseWnd");
        }
        // Reset returns each tween to its start, so the new from and to values apply before it
        // plays forward.
        m_FrontTP.Reset();
        m_BackBlackTA.Reset();
        m_BackBlackTA2.Reset();

        m_FrontTP.Play(true);
        m_BackBlackTA.Play(true);
        m_BackBlackTA2.Play(true);
    }

    IEnumerator WaitForCloseWnd()
    {
        yield return new WaitForSeconds(0.2f);
        CloseWnd();
    }
    void CloseWnd()
    {
        // Because the window is destroyed first, the level-up tip appears only after the result
        // window is gone.
        RaidsResultWnd.DestroyWnd();

        if (GData.PlayerParams.m_SelfData.nLevel > m_nOldLv)
        {
            LvUpTip.n_OldLevel = m_nOldLv;
            LvUpTip.Create(MainScreen.self.CheckLvUpNewHand);
        }
    }

    public void SetData(M2C_Raids protocol)
    {
        // Subtracting the gained experience gives the total before the raid: lExp 1500 with
        // nAddPlayerExp 300 gives 1200, and its level is looked up in the player experience table.
        long oldExp = protocol.accResData.lExp - protocol.nAddPlayerExp;
        m_nOldLv = _EXPDATA_.g_PlayerExp.FindLevel(oldExp);

        _MAPDATA_ MapData = _GAMEDATA_<uint, _MAPDATA_>.GetData(protocol.uMapID);

        if (MapData != null)
        {
            m_MapContent.text = string.Format(_STRINGDATA_.GetString(5035), MapData.pName, protocol.raidsCount);
        }
        else
        {
            // Without map data the text still shows the raid count, with an empty map name.
            m_MapContent.text = string.Format(_STRINGDATA_.GetString(5035), string.Empty, protocol.raidsCount);    
        }

        m_RewardTitle.text = string.Empty;
        m_RewardContent.text = string.Empty;
        int line = 0;
        {
            // Each positive reward appends one title line and one amount line and adds to the
            // count. Zero or negative rewards are left out.
            if (protocol.nAddPlayerExp > 0)
            {
                m_RewardTitle.text += _STRINGDATA_.GetString(5005) + "\n";
                m_RewardContent.text += protocol.nAddPlayerExp + "\n";
                line++;
            }

            if (protocol.nAddMeltingPotExp > 0)
            {
                m_RewardTitle.text += _STRINGDATA_.GetString(5006) + "\n";
                m_RewardContent.text += protocol.nAddMeltingPotExp + "\n";
                line++;
            }

            if (protocol.nAddMoney > 0)
            {
                m_RewardTitle.text += _STRINGDATA_.GetString(101) + "\n";
                m_RewardContent.text += protocol.nAddMoney + "\n";
                line++;
            }

            // The item section starts 92 units below the title plus 24 per reward line: with the
            // title at y 100 and two lines, fY = 100 - (48 + 92) = -40.
            float fY = m_RewardTitle.transform.localPosition.y;
            fY -= line * 24 + 92;

            if (protocol.addRewardItemIDs.Length > 0)
            {
                m_ShowItems.SetActive(true);
                m_ShowItems.transform.localPosition = new Vector3(m_ShowItems.transform.localPosition.x, fY, m_ShowItems.transform.localPosition.z);

                for (int i = 0; i < protocol.addRewardItemIDs.Length; i++)
                {
                    // addRewardItemNums is read with the same index, so it must have at least as
                    // many entries as addRewardItemIDs.
                    GiftObj tmpObj = GiftObj.Create(m_ItemObjs.transform, Vector3.zero, true, protocol.addRewardItemIDs[i], protocol.addRewardItemNums[i],false);
                    tmpObj.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
                }
                m_ItemObjs.Reposition();
                // Items fill rows of five, each 90 units high, followed by a 36-unit gap. Seven
                // items give (7 - 1) / 5 + 1 = 2 rows, so fY drops by 2 * 90 + 36 = 216 before the
                // hero section.
                fY -= Utility.ToInt(((protocol.addRewardItemIDs.Length - 1) / 5 + 1)) * 90 + 36;

            }
            else
            {
                m_ShowItems.SetActive(false);
            }

            if (protocol.addHeros.Length > 0)
            {
                m_ShowHeros.SetActive(true);
                m_ShowHeros.transform.localPosition = new Vector3(m_ShowHeros.transform.localPosition.x, fY, m_ShowHeros.transform.localPosition.z);

                for (int i = 0; i < protocol.addHeros.Length; i++)
                {
                    // Heroes are shown by their uXID with a count of zero.
                    GiftObj tmpObj = GiftObj.Create(m_HeroObjs.transform, Vector3.zero, false, protocol.addHeros[i].uXID, 0,false);
                }
                m_HeroObjs.Reposition();
            }
            else
            {
                m_ShowHeros.SetActive(false);
            }


        }

    }

}
