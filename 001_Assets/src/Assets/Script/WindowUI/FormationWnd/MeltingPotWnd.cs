/*
 * Runs a two-mode hero pot window: in melting mode selected heroes are turned into pot EXP paid
 * with money or points, and in sell mode they are fired for money and charm. The player opens the
 * pot through an animated coroutine, then picks up to ten heroes either in AlertHeroSelectWnd or
 * with the auto-pick button. Both paths end in SetSelectHero, which refreshes slots, prices and
 * previews. A confirm dialog then posts C2M_EatHero or C2M_FireHero. m_SelectHero, m_bPotOpen,
 * m_bPlayingAnim and m_IsSell are shared by every handler, and tutorial branches overwrite labels
 * with fixed values.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SGameDefine;
using TELRELIN.GameData;
using Protocols = TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.Network;
using TELRELIN.NetworkTasks;

public class MeltingPotWnd : MonoBehaviour
{
    /// <summary>
    /// Upper bound on the selection: passed to the select window, shown as the denominator of
    /// m_HeroNum, and used as the stop count for auto-pick.
    /// </summary>
    private const int MAX_SELECT_NUM = 10;
    /// <summary>
    /// Closed and open x positions of each pot half differ by 313 units at a fixed y of 186. The
    /// opening animation overshoots open by 7 more units before settling.
    /// </summary>
    private readonly Vector3 m_TheEightLLocPos_Open = new Vector3(-259.0f, 186.0f, 0.0f);
    private readonly Vector3 m_TheEightLLocPos_Close = new Vector3(54.0f, 186.0f, 0.0f);
    private readonly Vector3 m_TheEightRLocPos_Open = new Vector3(259.0f, 186.0f, 0.0f);
    private readonly Vector3 m_TheEightRLocPos_Close = new Vector3(-54.0f, 186.0f, 0.0f);
    /// <summary>
    /// m_Section[1] is the clickable area that opens the hero selector, and it is visible only
    /// while the pot is open.
    /// </summary>
    public GameObject[] m_Section;
    /// <summary>
    /// Init shows both EXP objects and InitForMoneyBlock shows both money objects instead, so each
    /// pair is always toggled together.
    /// </summary>
    public GameObject[] m_MeltingEXPObject;
    public GameObject[] m_MeltingMoneyObject;
    public UIPanel m_SectionPanel;
    public UISprite[] m_HeroFace;
    public UISprite[] m_HeroBallBg;
    public UISprite[] m_HeroBallJobOutLine;
    public UILabel[] m_HeroLv;
    public GameObject[] m_SteamObjs;
    public GameObject[] m_HeroLvIcon;
    public UISprite m_TheEightL;
    public UISprite m_TheEightR;
    public GameObject m_SummonBtn;
    public UILabel m_LabelExp;
    public UILabel m_HeroNum;
    public UILabel m_Tip;
    public UISprite m_ExpBar;
    public UISprite m_ExpBarPreview;
    public UIImageButton m_MoneyBtn;
    public UIImageButton m_PointBtn;
    public UILabel m_MoneyLabel;
    public UILabel m_PointLabel;
    public UILabel m_LabelMoney;
    public UILabel m_LabelCharm;
    public UIImageButton m_SellBtn;   // SELL
    public UIImageButton m_MoveToEXPBtn; // EXP
    public UIImageButton m_MoveToMoneyBtn; // Money or Charm
    public UIImageButton m_GetNeedBtn; // 取得紅武魂

    /// <summary>
    /// Set to false by Init and to true by InitForMoneyBlock. It chooses the selector filter and
    /// the GetNeedChara branch, and it guards the two mode-switch buttons.
    /// </summary>
    private bool m_IsSell = false; // 是否為賣掉的鍋台
    /// <summary>
    /// Filled by SetPrice and SetSelectHero, then read when the confirm dialogs are built.
    /// </summary>
    private int m_nMoneyPrice = 0;
    private int m_nPointPrice = 0;
    private int m_nGetMoney = 0;
    private int m_nGetCharm = 0;
    /// <summary>
    /// Shop product fetched with id 5001; its price is shown as the point cost whatever the
    /// selection is.
    /// </summary>
    private Protocols.DB_SHOP_ITEM_DATA m_pointData = null;
    private AlertYesNo m_AlertYesNoWnd = null;
    public AlertHeroSelectWnd m_SelectWnd = null;
    /// <summary>
    /// The current selection. Init replaces it with a new empty list, and the selector callback may
    /// pass null. GetNeedChara clears and refills this same list in place.
    /// </summary>
    private List<Protocols.DB_HERO_DATA> m_SelectHero = null;
    /// <summary>
    /// While true, clicks on the pot halves are ignored. The animation coroutine clears it at its
    /// end, and Init clears it as well.
    /// </summary>
    private bool m_bPlayingAnim = false;
    private bool m_bPotOpen = false;
    private bool m_bShow = false;
    /// <summary>
    /// Tween components added to the steam objects during the opening animation, collected so
    /// RemoveTweener can destroy them.
    /// </summary>
    private List<UITweener> m_GC_Tweener = new List<UITweener>();
    /// <summary>
    /// Full clip of m_SectionPanel in NGUI's centre and size form. The animations lerp its width
    /// (z) up from nearly zero to 720.
    /// </summary>
    private Vector4 m_clipRange = new Vector4(0, -23, 720, 408);
    /// <summary>
    /// Base EXP cap chosen by country in Init. Every displayed cap adds GetTechMeltingPotMaxAdd to
    /// it.
    /// </summary>
    private int nMaxMeltingPotEXP;

    /// <summary>
    /// Wires all button handlers. Both pot halves share OnClickTheEight, so clicking either one
    /// opens the pot.
    /// </summary>
    void Start()
    {
        UIEventListener.Get(m_TheEightL.gameObject).onClick += OnClickTheEight;
        UIEventListener.Get(m_TheEightR.gameObject).onClick += OnClickTheEight;
        UIEventListener.Get(m_MoneyBtn.gameObject).onClick += OnClickMoneyBtn;
        UIEventListener.Get(m_PointBtn.gameObject).onClick += OnClickPointBtn;
        UIEventListener.Get(m_Section[1].gameObject).onClick += SelectHero;
        UIEventListener.Get(m_SummonBtn.gameObject).onClick += OpenDrawCardWnd;
        UIEventListener.Get(m_SellBtn.gameObject).onClick += SellHeros;
        UIEventListener.Get(m_MoveToMoneyBtn.gameObject).onClick += MoveToMoneyBlock;
        UIEventListener.Get(m_MoveToEXPBtn.gameObject).onClick += MoveToEXPBlock;
        UIEventListener.Get(m_GetNeedBtn.gameObject).onClick += GetNeedChara;
    }

    /// <summary>
    /// Destroys tween components left from an opening animation when the window is disabled.
    /// </summary>
    void OnDisable()
    {
        RemoveTweener();
    }

    private void RemoveTweener()
    {
        foreach (UITweener tweener in m_GC_Tweener)
        {
            if (tweener != null) {
                Destroy(tweener);
            }
        }
    }

    /// <summary>
    /// Resets the window into melting mode. It closes the pot without animation, empties the
    /// selection, recomputes prices and picks the EXP cap by country. It then applies tutorial
    /// overrides and shows the EXP objects.
    /// </summary>
    public void Init()
    {
        // Removes any open selector so it cannot call SetSelectHero after the reset.
        if (m_SelectWnd != null)
        {
            Destroy(m_SelectWnd.gameObject);
        }
        m_GetNeedBtn.gameObject.SetActive(false);
        SwitchPot(false);
        // Passes an empty list rather than null, so every hero slot is blanked; the preview bar
        // this turns on is hidden again further down.
        SetSelectHero(new List<Protocols.DB_HERO_DATA>());
        SetPrice();
        m_bPlayingAnim = false;
        m_HeroNum.text = "0/" + MAX_SELECT_NUM;

        // Country decides the base cap: the CH, CHT, CHL, JP and JPT groups get 100000, and
        // everything else gets 20000.
        if (GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL)
        {
            nMaxMeltingPotEXP = 100000;
        }
        else if (GData.GetCountry() == GameMainObject.Country.TW || GData.GetCountry() == GameMainObject.Country.TWT)
        {
            nMaxMeltingPotEXP = 20000;
        }
        else if (GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT)
        {
            nMaxMeltingPotEXP = 100000;
        }
        else
        {// 預設只有20000
            nMaxMeltingPotEXP = 20000;
        }
        // Example: with 5000 stored EXP, a base cap of 20000 and no tech bonus, the label reads
        // "5000/20000" and the bar fills to 0.25.
        m_LabelExp.text = GData.PlayerParams.m_SelfData.nMeltingPotExp + "/" + (nMaxMeltingPotEXP + GData.PlayerParams.GetTechMeltingPotMaxAdd());
        m_ExpBar.fillAmount = GData.PlayerParams.m_SelfData.nMeltingPotExp / (float)(nMaxMeltingPotEXP + GData.PlayerParams.GetTechMeltingPotMaxAdd());
        // At step 5 of the battle-lose tutorial, stored EXP is shown as zero regardless of the
        // real value.
        if (NewHandWnd.m_Self != null && NewHandWnd.m_Self.m_Group != null && !GData.PlayerParams.CheckNewHandFlag(Protocols.PlayerDBData.NEW_HAND_FLAG.NEW_HAND_FLAG_MELLING_COMPLETE_FLAG)
            && NewHandWnd.m_Self.m_Group[1].uGroup == (uint)NEWHAND_EVENT_INDEX.BATTLE_LOSE_NEW_HAND
            && NewHandWnd.m_Self.m_uPlayIndex == 5)
        {
            m_LabelExp.text = "0/" + (nMaxMeltingPotEXP + GData.PlayerParams.GetTechMeltingPotMaxAdd());
            m_ExpBar.fillAmount = 0f / (nMaxMeltingPotEXP + GData.PlayerParams.GetTechMeltingPotMaxAdd());
        }
        // Hides the preview bar that SetSelectHero turned on for the empty selection.
        m_ExpBarPreview.gameObject.SetActive(false);
        // Steam effects may still be visible from an earlier opening, so they are reset here.
        foreach (GameObject obj in m_SteamObjs)
        {
            obj.SetActive(false);
        }
        // Guide 15 is shown only outside the battle-lose tutorial, and only while the two-tab hint
        // flag is unset.
        if (NewHandWnd.m_Self != null && NewHandWnd.m_Self.m_Group != null && !GData.PlayerParams.CheckNewHandFlag(Protocols.PlayerDBData.NEW_HAND_FLAG.NEW_HAND_FLAG_MELLING_COMPLETE_FLAG)
            && NewHandWnd.m_Self.m_Group[1].uGroup == (uint)NEWHAND_EVENT_INDEX.BATTLE_LOSE_NEW_HAND)
        {
            // 七日活動的新手教學不啟動指導，獨自進行吃魂教學
        }
        else if (!GData.PlayerParams.CheckNewHandFlag(Protocols.PlayerDBData.NEW_HAND_FLAG.NEW_HAND_FLAG_HERO_MELTING_TWO_TAB_HINT))
        {
            NewHandWnd.ShowNewHand(15);
        }
        NGUITools.SetActive(m_MeltingEXPObject[0], true);
        NGUITools.SetActive(m_MeltingEXPObject[1], true);
        NGUITools.SetActive(m_MeltingMoneyObject[0], false);
        NGUITools.SetActive(m_MeltingMoneyObject[1], false);
        m_IsSell = false;
    }

    /// <summary>
    /// Resets the window into sell mode. It follows the same steps as Init but shows current money
    /// and charm instead of pot EXP and does not recompute the EXP cap. SetPrice still runs through
    /// SetSelectHero.
    /// </summary>
    public void InitForMoneyBlock()
    {
        if (m_SelectWnd != null)
        {
            Destroy(m_SelectWnd.gameObject);
        }
        m_GetNeedBtn.gameObject.SetActive(false);
        SwitchPot(false);
        SetSelectHero(new List<Protocols.DB_HERO_DATA>());
        m_bPlayingAnim = false;
        m_HeroNum.text = "0/" + MAX_SELECT_NUM;
        // Plain totals here; SetSelectHero appends the expected gains once heroes are selected.
        m_LabelMoney.text = GData.PlayerParams.m_SelfData.nMoney.ToString();
        m_LabelCharm.text = GData.PlayerParams.m_SelfData.nCharms.ToString();

        foreach (GameObject obj in m_SteamObjs)
        {
            obj.SetActive(false);
        }
        if (NewHandWnd.m_Self != null && NewHandWnd.m_Self.m_Group != null && !GData.PlayerParams.CheckNewHandFlag(Protocols.PlayerDBData.NEW_HAND_FLAG.NEW_HAND_FLAG_MELLING_COMPLETE_FLAG)
            && NewHandWnd.m_Self.m_Group[1].uGroup == (uint)NEWHAND_EVENT_INDEX.BATTLE_LOSE_NEW_HAND)
        {
            // 七日活動的新手教學不啟動指導，獨自進行吃魂教學
        }
        else if (!GData.PlayerParams.CheckNewHandFlag(Protocols.PlayerDBData.NEW_HAND_FLAG.NEW_HAND_FLAG_HERO_MELTING_TWO_TAB_HINT))
        {
            NewHandWnd.ShowNewHand(15);
        }
        NGUITools.SetActive(m_MeltingEXPObject[0], false);
        NGUITools.SetActive(m_MeltingEXPObject[1], false);
        NGUITools.SetActive(m_MeltingMoneyObject[0], true);
        NGUITools.SetActive(m_MeltingMoneyObject[1], true);
        m_IsSell = true;
    }

    /// <summary>
    /// Applies the open or closed pose instantly with no animation. Init and the end of every
    /// animation use it to settle the final state.
    /// </summary>
    private void SwitchPot(bool bOpen)
    {
        m_bPotOpen = bOpen;
        if (m_bPotOpen)
        {
            m_TheEightL.transform.localPosition = m_TheEightLLocPos_Open;
            m_TheEightR.transform.localPosition = m_TheEightRLocPos_Open;
            // Opening restores the full clip; closing leaves the clip alone because the section is
            // hidden anyway.
            m_SectionPanel.clipRange = m_clipRange;
            if (!m_Section[1].gameObject.activeSelf)
            {
                m_Section[1].gameObject.SetActive(true);
            }
        }
        else
        {
            m_TheEightL.transform.localPosition = m_TheEightLLocPos_Close;
            m_TheEightR.transform.localPosition = m_TheEightRLocPos_Close;
            if (m_Section[1].gameObject.activeSelf)
            {
                m_Section[1].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Only opens the pot. Clicks are dropped while an animation runs or when the pot is already
    /// open. Closing happens after an eat response or in the tutorial.
    /// </summary>
    private void OnClickTheEight(GameObject go)
    {
        if (m_bPlayingAnim)
        {
            return;
        }
        if (m_bPotOpen)
        {
            return;
        }
        m_bPlayingAnim = true;
        // m_bPotOpen stays false until the coroutine ends in SwitchPot(true), so m_bPlayingAnim is
        // what blocks repeated clicks meanwhile.
        StartCoroutine(OnClickTheEightCo(true));
    }

    /// <summary>
    /// Animates the pot. Opening shows four steam puffs, reveals the selection section and
    /// auto-pick button, and slides the halves past open and back. Closing hides the button, slides
    /// the halves shut and reloads EXP from player data. Both paths end by applying the final pose,
    /// clearing the animation flag and destroying the tweens.
    /// </summary>
    IEnumerator OnClickTheEightCo(bool bOpen)
    {
        GData.soundManager.PlaySound("facilitie_open", "ResDATA/SOUND");
        // Hides every steam object first so a new run starts from a clean state.
        foreach (GameObject obj in m_SteamObjs)
        {
            obj.SetActive(false);
        }
        float fStartTime, fPlayTime;
        if (bOpen)
        {
            m_SteamObjs[0].SetActive(true);
            m_SteamObjs[1].SetActive(true);
            // Assumes at least four steam objects. Each gets a position tween moving 300 units
            // outward and up, an alpha fade from 1 to 0 over 1 s, and a scale-up from 0.5 over 1.5
            // s.
            for (int i = 0; i < 4; ++i)
            {
                m_SteamObjs[i].SetActive(true);
                TweenPosition TP_Obj = m_SteamObjs[i].gameObject.AddComponent<TweenPosition>();
                TweenAlpha TA_Obj = m_SteamObjs[i].gameObject.AddComponent<TweenAlpha>();
                TweenScale TS_Obj = m_SteamObjs[i].gameObject.AddComponent<TweenScale>();
                TP_Obj.duration = 1.0f;
                TA_Obj.from = 1.0f;
                TA_Obj.to = 0.0f;
                TA_Obj.duration = 1.0f;
                TS_Obj.from = new Vector3(0.5f, 0.5f, 1);
                TS_Obj.duration = 1.5f;
                if (i == 0)
                {
                    TP_Obj.from = new Vector3(-200, 140, 0);
                    TP_Obj.to = new Vector3(-500, 440, 0);
                    TS_Obj.to = new Vector3(4, 6, 4);
                }
                else if (i == 1)
                {
                    TP_Obj.from = new Vector3(200, 140, 0);
                    TP_Obj.to = new Vector3(500, 440, 0);
                    TS_Obj.to = new Vector3(4, 6, 4);
                }
                else if (i == 2)
                {
                    TP_Obj.from = new Vector3(-180, 140, -1);
                    TP_Obj.to = new Vector3(-480, 440, -1);
                    TS_Obj.to = new Vector3(4, 4, 4);
                }
                else if (i == 3)
                {
                    TP_Obj.from = new Vector3(180, 140, -1);
                    TP_Obj.to = new Vector3(480, 440, -1);
                    TS_Obj.to = new Vector3(4, 4, 4);
                }
                // Places the object at the tween start so it does not flash at its old position
                // before the tween's first update.
                m_SteamObjs[i].transform.localPosition = TP_Obj.from;
                m_GC_Tweener.Add(TP_Obj);
                m_GC_Tweener.Add(TA_Obj);
                m_GC_Tweener.Add(TS_Obj);
                // Waits 0.1 s after i = 1 and i = 3, so puffs 0 and 1 start together and puffs 2
                // and 3 start 0.1 s later.
                if (i % 2 == 1)
                {
                    yield return new WaitForSeconds(0.1f);
                }
            }
            yield return new WaitForSeconds(0.2f);
            m_Section[1].gameObject.SetActive(true);
            // The auto-pick button appears only once the pot is opening.
            m_GetNeedBtn.gameObject.SetActive(bOpen);
            fStartTime = Time.time;
            fPlayTime = 0.2f;
            // t runs from 0 toward 1 over 0.2 s. The loop can exit before t reaches exactly 1,
            // which is why exact values are assigned afterwards.
            while (fStartTime + fPlayTime > Time.time)
            {
                float t = (Time.time - fStartTime) / fPlayTime;
                m_TheEightL.transform.localPosition = Vector3.Lerp(m_TheEightLLocPos_Close, m_TheEightLLocPos_Open + new Vector3(-7, 0, 0), t);
                m_TheEightR.transform.localPosition = Vector3.Lerp(m_TheEightRLocPos_Close, m_TheEightRLocPos_Open + new Vector3(7, 0, 0), t);
                // Only the clip width changes, so the section is revealed outward from its centre
                // while the halves slide apart.
                m_SectionPanel.clipRange = Vector4.Lerp(new Vector4(m_clipRange.x, m_clipRange.y, 0.000001f, m_clipRange.w), m_clipRange, t);
                yield return 0;
            }
            m_SectionPanel.clipRange = m_clipRange;
            fStartTime = Time.time;
            fPlayTime = 0.1f;
            // Second phase: over 0.1 s each half moves back the 7 overshoot units onto its open
            // position.
            while (fStartTime + fPlayTime > Time.time)
            {
                float t = (Time.time - fStartTime) / fPlayTime;
                m_TheEightL.transform.localPosition = Vector3.Lerp(m_TheEightLLocPos_Open + new Vector3(-7, 0, 0), m_TheEightLLocPos_Open, t);
                m_TheEightR.transform.localPosition = Vector3.Lerp(m_TheEightRLocPos_Open + new Vector3(7, 0, 0), m_TheEightRLocPos_Open, t);
                yield return 0;
            }
            m_TheEightL.transform.localPosition = m_TheEightLLocPos_Open;
            m_TheEightR.transform.localPosition = m_TheEightRLocPos_Open;
            // Extra hold before the flag is cleared, so new clicks wait until the effects have
            // mostly played.
            yield return new WaitForSeconds(0.4f);
        }
        else
        {
            // Closing path: the auto-pick button is hidden first, and the halves slide from the
            // overshoot pose to closed.
            m_GetNeedBtn.gameObject.SetActive(bOpen);
            fStartTime = Time.time;
            fPlayTime = 0.2f;
            while (fStartTime + fPlayTime > Time.time)
            {
                float t = (Time.time - fStartTime) / fPlayTime;
                m_TheEightL.transform.localPosition = Vector3.Lerp(m_TheEightLLocPos_Open + new Vector3(-7, 0, 0), m_TheEightLLocPos_Close, t);
                m_TheEightR.transform.localPosition = Vector3.Lerp(m_TheEightRLocPos_Open + new Vector3(7, 0, 0), m_TheEightRLocPos_Close, t);
                m_SectionPanel.clipRange = Vector4.Lerp(new Vector4(m_clipRange.x, m_clipRange.y, 0.000001f, m_clipRange.w), m_clipRange, t);
                yield return 0;
            }
            // Empties the selection after closing. SetSelectHero leaves the preview bar active, so
            // the next lines hide it and restore the stored EXP display.
            SetSelectHero(new List<Protocols.DB_HERO_DATA>());
            m_LabelExp.text = GData.PlayerParams.m_SelfData.nMeltingPotExp + "/" + (nMaxMeltingPotEXP + GData.PlayerParams.GetTechMeltingPotMaxAdd());
            m_ExpBar.fillAmount = GData.PlayerParams.m_SelfData.nMeltingPotExp / (float)(nMaxMeltingPotEXP + GData.PlayerParams.GetTechMeltingPotMaxAdd());
            m_ExpBarPreview.gameObject.SetActive(false);
        }
        // At battle-lose tutorial step 10, the label and bar show the fixed tutorial value once
        // the animation has played.
        if (NewHandWnd.m_Self != null && NewHandWnd.m_Self.m_Group != null && !GData.PlayerParams.CheckNewHandFlag(Protocols.PlayerDBData.NEW_HAND_FLAG.NEW_HAND_FLAG_MELLING_COMPLETE_FLAG)
            && NewHandWnd.m_Self.m_Group[1].uGroup == (uint)NEWHAND_EVENT_INDEX.BATTLE_LOSE_NEW_HAND
            && NewHandWnd.m_Self.m_uPlayIndex == 10)
        {
            m_LabelExp.text = "5550/" + (nMaxMeltingPotEXP + GData.PlayerParams.GetTechMeltingPotMaxAdd());
            m_ExpBar.fillAmount = 5550f / (nMaxMeltingPotEXP + GData.PlayerParams.GetTechMeltingPotMaxAdd());
        }
        // Sets the final pose and m_bPotOpen only here, after all animation frames.
        SwitchPot(bOpen);
        m_bPlayingAnim = false;
        RemoveTweener();
    }

    /// <summary>
    /// Recreates the hero selector each time. In sell mode the selector gets the SELL filter, and
    /// its result is delivered to SetSelectHero.
    /// </summary>
    private void SelectHero(GameObject go)
    {
        if (m_SelectWnd != null)
        {
            Destroy(m_SelectWnd.gameObject);
        }

        // Registers the selector with the back-key stack so the back button can close it.
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.NULL, BackKeys.BackBtnType.ALERT_HERO_SELECT);
        m_SelectWnd = AlertHeroSelectWnd.Create(transform, new Vector3(0, -40, -50), HeroSelectWnd.WndSize.ROWS_3, MAX_SELECT_NUM, HeroSelectWnd.HeroNumType.TYPE_A, SetSelectHero,
            m_IsSell ? HeroSelectWnd.FilterType.SELL : HeroSelectWnd.FilterType.NONE);
    }

    /// <summary>
    /// Callback for the selector and auto-pick. A null list only restores the EXP label and hides
    /// the preview, leaving the slots as they were. Otherwise it refreshes prices, slots, expected
    /// EXP and expected money and charm.
    /// </summary>
    public void SetSelectHero(List<Protocols.DB_HERO_DATA> list)
    {
        m_SelectHero = list;
        if (m_SelectHero == null)
        {
            m_ExpBarPreview.gameObject.SetActive(false);
            m_LabelExp.text = GData.PlayerParams.m_SelfData.nMeltingPotExp + "/" + (nMaxMeltingPotEXP + GData.PlayerParams.GetTechMeltingPotMaxAdd());
            return;
        }
        // SetPrice runs after m_SelectHero is assigned because it computes the money cost from the
        // new selection.
        SetPrice();
        m_HeroNum.text = m_SelectHero.Count + "/" + MAX_SELECT_NUM;
        // Walks every slot, which assumes the other slot arrays are at least as long as
        // m_HeroFace. Slots beyond the selection count are blanked.
        for (int i = 0; i < m_HeroFace.Length; ++i)
        {
            if (i < m_SelectHero.Count)
            {
                _HERODATA_ data = _GAMEDATA_<uint, _HERODATA_>.GetData(m_SelectHero[i].uXID);
                m_HeroBallBg[i].gameObject.SetActive(true);
                m_HeroBallJobOutLine[i].SetIconEx(TransData.AttribBallName(data.cAttrib), "ui_common01", "ResDATA/ATLAS/");
                m_HeroFace[i].LoadAndSetIconEx(data.uPicid.ToString(), "ball_1", "ResDATA/MERC_BALL/");
                m_HeroLvIcon[i].SetActive(true);
                m_HeroLv[i].text = "Lv." + m_SelectHero[i].nLevel;
            }
            else
            {
                // An empty slot clears the face and shows the placeholder ring at its fixed 136 by
                // 135 scale.
                m_HeroFace[i].atlas = null;
                m_HeroBallBg[i].gameObject.SetActive(false);
                m_HeroBallJobOutLine[i].SetIconEx("silence_heroball_bg", "ui02", "ResDATA/ATLAS/");
                m_HeroBallJobOutLine[i].gameObject.transform.localScale = new Vector3(136, 135, 1);
                m_HeroLvIcon[i].SetActive(false);
            }
        }

        // Preview EXP always uses the money cost type, then applies the tech percent. Example:
        // base 1000 with a tech add of 0.2 gives (int)(1000 × 1.2) = 1200.
        int preExp = (int)(_HERODATA_.GetMeltingExp(m_SelectHero.ToArray(), Protocols.C2M_EatHero.COST_TYPE.USE_MONEY) *
                           (1 + GData.PlayerParams.GetTechAdd((byte)EFFECT_PERCENT_TYPE.EFFECT_TYPE_MELTING_EXP)));

        m_nGetMoney = _HERODATA_.GetTotalMoney(m_SelectHero.ToArray());
        m_nGetCharm = _HERODATA_.GetTotalCharm(m_SelectHero.ToArray());

        // Gain suffixes appear only for a non-empty selection. An empty list leaves the labels as
        // they were, which is why Init and the close animation rewrite the EXP label themselves.
        if (m_SelectHero.Count > 0)
        {
            m_LabelExp.text = GData.PlayerParams.m_SelfData.nMeltingPotExp + " + [FFFF23]" + preExp + "[-]/" + (nMaxMeltingPotEXP + GData.PlayerParams.GetTechMeltingPotMaxAdd());
            m_LabelMoney.text = GData.PlayerParams.m_SelfData.nMoney + "[FFFF23] + (" + m_nGetMoney + ")[-]";
            m_LabelCharm.text = GData.PlayerParams.m_SelfData.nCharms + "[FFFF23] + (" + m_nGetCharm + ")[-]";
        }
        
        m_ExpBarPreview.gameObject.SetActive(true);
        // Unlike OnClickSendBtn, this fill is not clamped at 1, and it divides by
        // GetMaxMelitingPotExp rather than the cap shown in the label.
        m_ExpBarPreview.fillAmount = (GData.PlayerParams.m_SelfData.nMeltingPotExp + preExp) / (float)GData.PlayerParams.GetMaxMelitingPotExp();

        // Tutorial overrides: step 5 hides the preview, and step 9 shows zero stored EXP with a
        // fixed preview value.
        if (NewHandWnd.m_Self != null && NewHandWnd.m_Self.m_Group != null && !GData.PlayerParams.CheckNewHandFlag(Protocols.PlayerDBData.NEW_HAND_FLAG.NEW_HAND_FLAG_MELLING_COMPLETE_FLAG)
            && NewHandWnd.m_Self.m_Group[1].uGroup == (uint)NEWHAND_EVENT_INDEX.BATTLE_LOSE_NEW_HAND)
        {
            if (NewHandWnd.m_Self.m_uPlayIndex == 5)
            {
                m_ExpBarPreview.gameObject.SetActive(false);
                m_ExpBarPreview.fillAmount = 0.0f / (float)GData.PlayerParams.GetMaxMelitingPotExp();
            }
            if (NewHandWnd.m_Self.m_uPlayIndex == 9)
            {
                m_LabelExp.text = "0 + [FFFF23]" + preExp + "[-]/" + (nMaxMeltingPotEXP + GData.PlayerParams.GetTechMeltingPotMaxAdd());
                m_ExpBar.fillAmount = 0f / (nMaxMeltingPotEXP + GData.PlayerParams.GetTechMeltingPotMaxAdd());
                m_ExpBarPreview.gameObject.SetActive(true);
                m_ExpBarPreview.fillAmount = 5550f / (nMaxMeltingPotEXP + GData.PlayerParams.GetTechMeltingPotMaxAdd());
            }
        }
    }

    void OnClickMoneyBtn(GameObject obj)
    {
        OnClickSendBtn(Protocols.C2M_EatHero.COST_TYPE.USE_MONEY);
    }

    void OnClickPointBtn(GameObject obj)
    {
        OnClickSendBtn(Protocols.C2M_EatHero.COST_TYPE.USE_POINT);
    }

    /// <summary>
    /// Confirms a melt. It returns early on an empty selection or at tutorial step 10, recomputes
    /// the EXP for the chosen cost type, and updates the preview. It then builds warning tips and
    /// opens a Yes/No dialog whose Yes sends the request.
    /// </summary>
    void OnClickSendBtn(Protocols.C2M_EatHero.COST_TYPE type)
    {
        if (m_SelectHero == null || m_SelectHero.Count == 0)
        {
            return;
        }
        if (NewHandWnd.m_Self != null && NewHandWnd.m_Self.m_Group != null && !GData.PlayerParams.CheckNewHandFlag(Protocols.PlayerDBData.NEW_HAND_FLAG.NEW_HAND_FLAG_MELLING_COMPLETE_FLAG)
            && NewHandWnd.m_Self.m_Group[1].uGroup == (uint)NEWHAND_EVENT_INDEX.BATTLE_LOSE_NEW_HAND
            && NewHandWnd.m_Self.m_uPlayIndex == 10)
        {
            PlayTeachForBattleLose();
            return;
        }
        // Recomputed with the actual cost type, so the value may differ from the money-based
        // preview in SetSelectHero.
        int preExp = (int)(_HERODATA_.GetMeltingExp(m_SelectHero.ToArray(), type) * 
                           (1 + GData.PlayerParams.GetTechAdd((byte)EFFECT_PERCENT_TYPE.EFFECT_TYPE_MELTING_EXP)));
        int totalExp = GData.PlayerParams.m_SelfData.nMeltingPotExp + preExp;
        // Example: 18000 stored plus 3000 gained against a 20000 cap gives 1.05, so the bar is
        // clamped to full and the overflow tip is added.
        float expPercent = totalExp / (float)GData.PlayerParams.GetMaxMelitingPotExp();

        m_ExpBarPreview.gameObject.SetActive(true);
        m_ExpBarPreview.fillAmount = (expPercent > 1.0f) ? 1.0f : expPercent;
        m_LabelExp.text = GData.PlayerParams.m_SelfData.nMeltingPotExp + " + [FFFF23]" + preExp + "[-]/" + (nMaxMeltingPotEXP + GData.PlayerParams.GetTechMeltingPotMaxAdd());
        string tip = string.Empty;

        int nHighestRank = 0;
        // A single hero failing CanFire stops the whole confirm silently, though the preview has
        // already been updated.
        foreach (Protocols.DB_HERO_DATA data in m_SelectHero)
        {
            if (!data.CanFire())
            {
                return;
            }
            ProtoHero hero = new ProtoHero(data);
            if (hero.XmlData.cRank > nHighestRank)
            {
                nHighestRank = hero.XmlData.cRank;
            }
        }
        // Heroes of rank 3 or higher add a warning that includes the highest rank found.
        if (nHighestRank >= 3)
        {
            tip += "\n" + string.Format(_STRINGDATA_.GetString(1269), nHighestRank);
        }

        if (expPercent > 1.0f)
        {
            tip += "\n" + _STRINGDATA_.GetString(1238);
        }

        // Only one confirm dialog exists at a time; an older one is destroyed first.
        if (m_AlertYesNoWnd != null)
        {
            Destroy(m_AlertYesNoWnd.gameObject);
        }
        // Both branches share message 1136 and differ in price, currency name (101 or 102), Yes
        // callback and the last two flags.
        if (type == Protocols.C2M_EatHero.COST_TYPE.USE_MONEY)
        {
            m_AlertYesNoWnd = AlertYesNo.Create(transform, new Vector3(0, -186.5f, -50), string.Format(_STRINGDATA_.GetString(1136), m_nMoneyPrice, _STRINGDATA_.GetString(101), m_SelectHero.Count, preExp) + tip,
                ClickYesByMoney, null, string.Empty, string.Empty, false, true);
        }
        else if (type == Protocols.C2M_EatHero.COST_TYPE.USE_POINT)
        {
            m_AlertYesNoWnd = AlertYesNo.Create(transform, new Vector3(0, -186.5f, -50), string.Format(_STRINGDATA_.GetString(1136), m_nPointPrice, _STRINGDATA_.GetString(102), m_SelectHero.Count, preExp) + tip,
                ClickYesByPoint, null, string.Empty, string.Empty, true, false);
        }
    }

    void PlayTeachForBattleLose()
    {
        float preExp = 5550;
        float totalExp = 5550;
        float expPercent = totalExp / (float)GData.PlayerParams.GetMaxMelitingPotExp();

        m_ExpBarPreview.gameObject.SetActive(true);
        m_ExpBarPreview.fillAmount = (expPercent > 1.0f) ? 1.0f : expPercent;
        m_LabelExp.text = "0 + [FFFF23]" + preExp + "[-]/" + (nMaxMeltingPotEXP + GData.PlayerParams.GetTechMeltingPotMaxAdd());
        string tip = string.Empty;

        if (expPercent > 1.0f)
        {
            tip = "\n" + _STRINGDATA_.GetString(1238);
        }

        if (m_AlertYesNoWnd != null)
        {
            Destroy(m_AlertYesNoWnd.gameObject);
        }

        GData.soundManager.PlaySound("facilitie_close", "ResDATA/SOUND");
        // Applies the closed pose before the coroutine, so the halves jump shut and the section
        // hides immediately. The coroutine then animates from the overshoot pose.
        SwitchPot(false);
        m_bPlayingAnim = true;
        StartCoroutine(OnClickTheEightCo(false));
    }

    void ClickYesByMoney()
    {
        ClickYes(Protocols.C2M_EatHero.COST_TYPE.USE_MONEY);
    }

    void ClickYesByPoint()
    {
        ClickYes(Protocols.C2M_EatHero.COST_TYPE.USE_POINT);
    }

    /// <summary>
    /// Sends the unique ids of every selected hero together with the cost type.
    /// </summary>
    void ClickYes(Protocols.C2M_EatHero.COST_TYPE type)
    {
        List<long> hero = new List<long>();
        foreach (Protocols.DB_HERO_DATA data in m_SelectHero)
        {
            hero.Add(data.lUniqID);
        }
        NetworkTask.PostPacket(new Protocols.C2M_EatHero()
                {cType = (byte)type, HeroUniqIDs = hero.ToArray()});
        // 啟動動畫由網路信息回來啟動
        GData.soundManager.PlaySound("facilitie_close", "ResDATA/SOUND");
    }

    /// <summary>
    /// Outside the battle-lose tutorial, it computes the money cost from the selection and the
    /// point cost from shop product 5001. Within that tutorial, only step 9 writes zero prices;
    /// other steps leave labels and stored prices unchanged.
    /// </summary>
    private void SetPrice()
    {
        if (NewHandWnd.m_Self != null && NewHandWnd.m_Self.m_Group != null && !GData.PlayerParams.CheckNewHandFlag(Protocols.PlayerDBData.NEW_HAND_FLAG.NEW_HAND_FLAG_MELLING_COMPLETE_FLAG)
            && NewHandWnd.m_Self.m_Group[1].uGroup == (uint)NEWHAND_EVENT_INDEX.BATTLE_LOSE_NEW_HAND)
        {
            if (NewHandWnd.m_Self.m_uPlayIndex == 9)
            {
                m_MoneyLabel.text = _STRINGDATA_.GetString(101) + 0;
                m_PointLabel.text = _STRINGDATA_.GetString(102) + 0;
            }
        }
        else
        {
            // With a null selection the money price falls back to zero.
            m_nMoneyPrice = (m_SelectHero != null) ? _HERODATA_.GetMeltingCostMoney(m_SelectHero.ToArray()) : 0;
            m_MoneyLabel.text = _STRINGDATA_.GetString(101) + m_nMoneyPrice;
            m_pointData = GData.PlayerParams.GetSpecialProduct(5001);
            // A missing shop product gives a point price of zero.
            m_nPointPrice = (int)((m_pointData != null) ? m_pointData.uShopProductPrice : 0);
            m_PointLabel.text = _STRINGDATA_.GetString(102) + m_nPointPrice;
        }
    }

    /// <summary>
    /// Returns the live list, not a copy, so callers see later changes and GetNeedChara's in-place
    /// clear.
    /// </summary>
    public List<Protocols.DB_HERO_DATA> GetSelectHero()
    {
        return m_SelectHero;
    }

    /// <summary>
    /// Server-response hook for eating heroes. It closes the pot with animation, and the close path
    /// rereads stored EXP from player data.
    /// </summary>
    public void AfterM2C_EatHero(int nAddExp)
    {
        SwitchPot(false);
        m_bPlayingAnim = true;
        StartCoroutine(OnClickTheEightCo(false));
    }

    /// <summary>
    /// Toggles visibility based on the m_bShow flag.
    /// </summary>
    public void ObjShow()
    {
        if (m_bShow)
        {
            ObjShow(false);
        }
        else
        {
            ObjShow(true);
        }
    }

    /// <summary>
    /// Showing always re-enters melting mode through Init, with its title, background and music.
    /// Hiding stops coroutines first, so an interrupted animation leaves m_bPlayingAnim set until
    /// the next Init clears it.
    /// </summary>
    public void ObjShow(bool bShow)
    {
        m_bShow = bShow;
        if (bShow)
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
            MainScreen.self.ChangeTitleAndBg(1103, "mainscreen_title_red",
                "mainscreen_bg", "ui01");
            GData.soundManager.PlayBgm("05_lvup_take01", "ResDATA/BGM");
            Init();
        }
        else
        {
            StopAllCoroutines();
            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Hides this window before opening the draw-card window, and records the pair on the back-key
    /// stack so back returns here.
    /// </summary>
    public void OpenDrawCardWnd(GameObject go)
    {
        ObjShow(false);
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.HERO_MELTING_POT_WND, BackKeys.BackBtnType.DRAW_CARD_WND);
        MainScreen.self.OpenDrawCardWnd(false);
    }

    /// <summary>
    /// Works only from sell mode and switches back to melting mode through Init.
    /// </summary>
    public void MoveToEXPBlock(GameObject go)
    {
        if (!m_IsSell)
        {
            return;
        }
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        MainScreen.self.ChangeTitleAndBg(1103, "mainscreen_title_red",
            "mainscreen_bg", "ui01");

        Init();
    }

    /// <summary>
    /// Auto-fills up to ten heroes when the pot is open and nothing is selected; m_SelectHero must
    /// be non-null here. Melting mode groups candidates by attribute, and sell mode takes the first
    /// sellable ones. An empty result shows note 1283; otherwise the filled list goes through
    /// SetSelectHero.
    /// </summary>
    public void GetNeedChara(GameObject go)
    {
        if (!m_bPotOpen || m_SelectHero.Count != 0)
        {
            return;
        }
        m_SelectHero.Clear();

        int num = 0;
        if (!m_IsSell)
        {// 如果是煉魂台
            // 大力
            List<Protocols.DB_HERO_DATA> pArray_P_Red = new List<Protocols.DB_HERO_DATA>();
            List<Protocols.DB_HERO_DATA> pArray_P_Red_Preparation = new List<Protocols.DB_HERO_DATA>();
            List<Protocols.DB_HERO_DATA> pArray_P_Green = new List<Protocols.DB_HERO_DATA>();
            List<Protocols.DB_HERO_DATA> pArray_P_Green_Preparation = new List<Protocols.DB_HERO_DATA>();
            List<Protocols.DB_HERO_DATA> pArray_P_White = new List<Protocols.DB_HERO_DATA>();
            List<Protocols.DB_HERO_DATA> pArray_P_White_Preparation = new List<Protocols.DB_HERO_DATA>();
            // 根據數量排序
            SortedList<float, Protocols.DB_HERO_DATA[]> pSor = new SortedList<float,Protocols.DB_HERO_DATA[]>();
            // 符合的子武魂
            List<Protocols.DB_HERO_DATA> pSub = new List<Protocols.DB_HERO_DATA>();
            // Candidates must have uFlag of zero, pass CanBeAte against the current party, and not
            // be the hero open in HeroLevelUpWnd.
            foreach (Protocols.DB_HERO_DATA data in GData.PlayerParams.m_HeroDatas.Values)
            {
                if (!Protocols.DB_HERO_DATA.CanBeAte(data.lUniqID, data.uFlag, GData.PlayerParams.m_Party.ToArray())
                    || data.uFlag != 0)
                {
                    continue;
                }
                if (GeneralWnd<HeroLevelUpWnd>.m_Self != null && GeneralWnd<HeroLevelUpWnd>.m_Self.m_HeroDBData == data)
                {
                    continue;
                }
                _HERODATA_ pHero = _GAMEDATA_<uint, _HERODATA_>.GetData(data.uXID);
                // Heroes with uPicid 110024 go into the main list for their attribute. Other
                // heroes with cost above zero, rank 2 or lower, and CanEat true go into the
                // matching preparation list.
                if (pHero.uPicid == 110024) // 武魂的heroID
                {
                    switch (pHero.cAttrib)
                    {
                        case (int)ATTRIBUTE.PHYSICAL:
                            pArray_P_Red.Add(data);
                            break;
                        case (int)ATTRIBUTE.AGILE:
                            pArray_P_Green.Add(data);
                            break;
                        case (int)ATTRIBUTE.INTELLIGENT:
                            pArray_P_White.Add(data);
                            break;
                    }
                }
                else if (pHero.uCost > 0 && pHero.cRank <= 2 && _HERODATA_.CanEat(data.uXID)/* 贅肉 */)
                {
                    switch (pHero.cAttrib)
                    {
                        case (int)ATTRIBUTE.PHYSICAL:
                            pArray_P_Red_Preparation.Add(data);
                            break;
                        case (int)ATTRIBUTE.AGILE:
                            pArray_P_Green_Preparation.Add(data);
                            break;
                        case (int)ATTRIBUTE.INTELLIGENT:
                            pArray_P_White_Preparation.Add(data);
                            break;
                    }
                }
            }
            // Each attribute list becomes its main heroes followed by its preparation heroes, so
            // main entries are taken first.
            pArray_P_Red.AddRange(pArray_P_Red_Preparation);
            pArray_P_Green.AddRange(pArray_P_Green_Preparation);
            pArray_P_White.AddRange(pArray_P_White_Preparation);
            // Keys are the negated counts, so the largest group sorts first. The 0.1 and 0.2
            // offsets keep keys distinct and break ties red, green, white. Example: red 3, green
            // 5, white 5 gives keys -3, -4.9, -4.8, so the order is green, white, red.
            pSor.Add(-(pArray_P_Red.Count), pArray_P_Red.ToArray());
            pSor.Add(-(pArray_P_Green.Count) + 0.1f, pArray_P_Green.ToArray());
            pSor.Add(-(pArray_P_White.Count) + 0.2f, pArray_P_White.ToArray());

            // A group holding more than ten heroes is used alone, checked red then green then
            // white. A group of exactly ten falls through to the sorted merge.
            if (pArray_P_Red.Count > MAX_SELECT_NUM)
            {
                pSub.AddRange(pArray_P_Red);
            }
            else if (pArray_P_Green.Count > MAX_SELECT_NUM)
            {
                pSub.AddRange(pArray_P_Green);
            }
            else if (pArray_P_White.Count > MAX_SELECT_NUM)
            {
                pSub.AddRange(pArray_P_White);
            }
            if (pSub.Count == 0)
            {
                foreach (Protocols.DB_HERO_DATA[] datas in pSor.Values)
                {
                    pSub.AddRange(datas.ToList());
                }
            }
            // Takes heroes in order until ten are added.
            foreach (Protocols.DB_HERO_DATA data in pSub)
            {
                m_SelectHero.Add(data);
                if (++num == MAX_SELECT_NUM)
                {
                    break;
                }
            }
        }
        else
        {// 賣鍋台
            // Sell mode takes heroes in the order m_HeroDatas.Values enumerates them. Each must
            // meet the same eligibility checks plus cost above zero, rank 3 or lower, and CanSell.
            foreach (Protocols.DB_HERO_DATA data in GData.PlayerParams.m_HeroDatas.Values)
            {
                if (!Protocols.DB_HERO_DATA.CanBeAte(data.lUniqID, data.uFlag, GData.PlayerParams.m_Party.ToArray())
                    || data.uFlag != 0)
                {
                    continue;
                }
                if (GeneralWnd<HeroLevelUpWnd>.m_Self != null && GeneralWnd<HeroLevelUpWnd>.m_Self.m_HeroDBData == data)
                {
                    continue;
                }
                _HERODATA_ pHero = _GAMEDATA_<uint, _HERODATA_>.GetData(data.uXID);
                if (pHero.uCost > 0 && pHero.cRank <= 3 && _HERODATA_.CanSell(data.uXID))
                {
                    m_SelectHero.Add(data);
                    ++num;
                }
                if (num == MAX_SELECT_NUM)
                {
                    break;
                }
            }
        }
        if (m_SelectHero.Count == 0)
        {
            MainScreen.SendNote((uint)1283);
            return;
        }
        // Passes the same list instance so slots, prices and gain labels refresh.
        SetSelectHero(m_SelectHero);
    }

    /// <summary>
    /// Works only from melting mode and switches into sell mode with title 1259.
    /// </summary>
    public void MoveToMoneyBlock(GameObject go)
    {
        if (m_IsSell)
        {
            return;
        }
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        MainScreen.self.ChangeTitleAndBg(1259, "mainscreen_title_red", "mainscreen_bg", "ui01");
        InitForMoneyBlock();
    }

    /// <summary>
    /// Confirms a sale. It aborts silently if any selected hero fails CanFire, then opens a Yes/No
    /// dialog. Rank 2 or lower uses message 1126 with count and money; higher ranks use 1127, which
    /// also shows the rank and the charm gained.
    /// </summary>
    public void SellHeros(GameObject go)
    {
        if (m_SelectHero == null || m_SelectHero.Count == 0)
        {
            return;
        }
        int nHighestRank = 0;
        foreach (Protocols.DB_HERO_DATA data in m_SelectHero)
        {
            if (!data.CanFire())
            {
                return;
            }
            ProtoHero hero = new ProtoHero(data);
            if (hero.XmlData.cRank > nHighestRank)
            {
                nHighestRank = hero.XmlData.cRank;
            }
        }

        if (m_AlertYesNoWnd != null)
        {
            DestroyImmediate(m_AlertYesNoWnd.gameObject);
        }
        if (nHighestRank <= 2)
        {
            m_AlertYesNoWnd = AlertYesNo.Create(transform, new Vector3(0, 0, -200),
            string.Format(_STRINGDATA_.GetString(1126), m_SelectHero.Count, m_nGetMoney), SendSellHero, null,
            string.Empty, string.Empty, false, true);
        }
        else
        {
            m_AlertYesNoWnd = AlertYesNo.Create(transform, new Vector3(0, 0, -200),
            string.Format(_STRINGDATA_.GetString(1127), m_SelectHero.Count, nHighestRank, m_nGetMoney, m_nGetCharm), SendSellHero, null,
            string.Empty, string.Empty, false, true);
        }
    }

    /// <summary>
    /// Rechecks the selection on confirm and drops the whole request if any hero cannot be fired,
    /// then posts all unique ids in one C2M_FireHero.
    /// </summary>
    private void SendSellHero()
    {
        if (m_SelectHero == null || m_SelectHero.Count == 0)
        {
            return;
        }
        List<long> hero = new List<long>();
        foreach (Protocols.DB_HERO_DATA data in m_SelectHero)
        {
            if (!data.CanFire())
            {
                return;
            }
            hero.Add(data.lUniqID);
        }
        NetworkTask.PostPacket(new Protocols.C2M_FireHero() { lUniqID = hero.ToArray() });
        GData.soundManager.PlaySound("facilitie_close", "ResDATA/SOUND");
    }
}
