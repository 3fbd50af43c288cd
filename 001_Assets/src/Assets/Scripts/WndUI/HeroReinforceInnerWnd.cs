/*
 * Runs the inner reinforcement panel for one selected hero. UpdateHero stores the hero record, and
 * UpdateData fills in the name, stats, experience bar, face, rank icon and tip from it. After a
 * level-up reply, UpdateAndPlayLevelUpEffect reads the hero again from
 * GData.PlayerParams.m_HeroDatas and runs a one-second coroutine that animates the bar up from the
 * old experience, then calls UpdateHero to show the final values. m_HeroDBData is the state every
 * handler reads, so the level-up effect does nothing until UpdateHero has set it. ObjShow toggles
 * visibility and sets the screen title and music.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;

// 英雄强化界面
public class HeroReinforceInnerWnd : MonoBehaviour {
    public UILabel m_HeroName;
    public UILabel m_Level;
    public UILabel m_HP;
    public UILabel m_ATK;
    public UILabel m_DEF;
    public UILabel m_ExpNum;
    public UILabel m_Tip;
    public UISprite m_ExpBar;
    public UISprite m_HeroRank;
    public UISprite m_HeroLargeFace;
    public UIImageButton m_HeroLvUp;
    public UIImageButton m_HeroMaxLvUp;
    public UIImageButton m_HeroRankUp;
    public UIButton m_HeroLock;
    public UICheckbox[] m_TagBtns;

    private DB_HERO_DATA m_HeroDBData;
    private HeroLevelUpWnd m_HeroLevelUpWnd;

    private bool m_bShow;

    private void Start() {
        // Clicking the first tab rebuilds the display from the current m_HeroDBData.
        UIEventListener.Get(m_TagBtns[0].gameObject).onClick += UpdateData;
        UIEventListener.Get(m_HeroLvUp.gameObject).onClick += ClickLevelUpBtn;
        UIEventListener.Get(m_HeroMaxLvUp.gameObject).onClick += ClickMaxLevelUpBtn;
        UIEventListener.Get(m_HeroRankUp.gameObject).onClick += ClickRankUpBtn;
    }

    private void Update() {

    }

    private void OnDisable() {
        // Stops a running experience animation so it does not keep writing labels, or call
        // UpdateHero, while the panel is hidden.
        StopAllCoroutines();

        if (m_HeroLevelUpWnd != null)
            Destroy(m_HeroLevelUpWnd.gameObject);
    }


    public void UpdateAndPlayLevelUpEffect(M2C_UpdataLevelUp ptl) {
        // Unity cannot start a coroutine on an inactive object, so the effect is skipped when the
        // panel is hidden.
        if (!gameObject.activeInHierarchy)
            return;
        if (m_HeroDBData == null)
            return;
        if (m_HeroLevelUpWnd != null)
            Destroy(m_HeroLevelUpWnd.gameObject);

        DB_HERO_DATA heroDBData = null;
        // The stored record may be stale, so the hero is looked up again by lUniqID; if it is no
        // longer owned, nothing is shown.
        if (!GData.PlayerParams.m_HeroDatas.TryGetValue(m_HeroDBData.lUniqID, out heroDBData))
            return;
        if (ptl.bUpdateSuccess) {
            Oblefen.Tasks.MainTask.m_MainTask.SendNote(1133, new string[] { _GAMEDATA_<uint, _HERODATA_>.GetData(heroDBData.uXID).pName, heroDBData.nLevel.ToString() }, null);
        }

        // The animation starts from the old experience and level in the reply and runs toward the
        // fresh record's experience.
        StartCoroutine(UpdateExpCo(ptl.lExpOld, ptl.nLevelOld, heroDBData));
    }

    private IEnumerator UpdateExpCo(long lExpOld, int nLevelOld, DB_HERO_DATA newHeroDBData) {
        long lDeltaExp = newHeroDBData.lExp - lExpOld;
        int nStartLevel = nLevelOld;

        long lLevelMaxExp = _EXPDATA_.g_HeroExp.GetExp(nStartLevel);
        long lNextLevelMaxExp = _EXPDATA_.g_HeroExp.GetExp(nStartLevel + 1);

        float fStartTime = Time.time;
        float fPlayTime = 1;
        // Runs once per frame for about one second; t climbs from 0 to at most 1, so the shown
        // experience ends at or just below the new value.
        while (fStartTime + fPlayTime >= Time.time) {
            float t = (Time.time - fStartTime) / fPlayTime;
            // 模拟经验增加过程
            long lExp = lExpOld + (long)(lDeltaExp * t);

            // 检查是否升级
            if (lExp >= lNextLevelMaxExp) {
                // Only one level is added per frame, so a large gain crosses several thresholds
                // over successive frames.
                ++nStartLevel;
                m_Level.text = nStartLevel.ToString();
                // Level 0 is read as level 1 when taking the lower bound of the bar.
                lLevelMaxExp = _EXPDATA_.g_HeroExp.GetExp(nStartLevel != 0 ? nStartLevel : 1);
                lNextLevelMaxExp = _EXPDATA_.g_HeroExp.GetExp(nStartLevel + 1);
            }

            // 更新经验条
            m_ExpBar.fillAmount = (float)(lExp - lLevelMaxExp) / (lNextLevelMaxExp - lLevelMaxExp);
            m_ExpNum.text = (lExp - _EXPDATA_.g_HeroExp.GetExp(nStartLevel)) + "/" + lNextLevelMaxExp;

            yield return new WaitForEndOfFrame();
        }

        // Ends by redrawing everything from the new record, which replaces any rounding left by
        // the animation.
        UpdateHero(newHeroDBData);
    }


    /// <summary>
    /// Redraws the current hero from fresh player data; if no hero is set or it is gone, nothing
    /// changes.
    /// </summary>
    public void UpdateHero() {
        if (m_HeroDBData != null) {
            DB_HERO_DATA heroDBData = null;
            if (GData.PlayerParams.m_HeroDatas.TryGetValue(m_HeroDBData.lUniqID, out heroDBData))
                UpdateHero(heroDBData);
        }
    }

    public void UpdateHero(DB_HERO_DATA heroDBData) {
        m_HeroDBData = heroDBData;
        // Checks the first tab so the tab state matches the stats shown below.
        m_TagBtns[0].isChecked = true;
        UpdateData(null);
    }

    private void UpdateData(GameObject go) {
        ProtoHero protoHero = new ProtoHero(m_HeroDBData);
        if (protoHero == null) {
            m_HeroName.text = string.Empty;
            m_HP.text = string.Empty;
            m_ATK.text = string.Empty;
            m_DEF.text = string.Empty;
            m_ExpBar.fillAmount = 0;
            m_ExpNum.text = string.Empty;
            m_HeroRank.atlas = null;
            return;
        }

        ProtoHero sonOfProtoHero = null;
        // The preview level is the next level, capped at the maximum set by the hero's rank and
        // the player's level. With a max of 10, level 5 previews 6, and level 9 previews 10.
        if (m_HeroDBData.nLevel + 1 < protoHero.XmlData.GetLvMax(protoHero.XmlData.cRank, GData.PlayerParams.m_SelfData.nLevel))
            sonOfProtoHero = new ProtoHero(m_HeroDBData.uXID, m_HeroDBData.nLevel + 1, CTeamPos.INVALID);
        else
            sonOfProtoHero = new ProtoHero(m_HeroDBData.uXID, protoHero.XmlData.GetLvMax(protoHero.XmlData.cRank, GData.PlayerParams.m_SelfData.nLevel), CTeamPos.INVALID);

        // The preview at the level cap, used for the experience still needed to reach the cap.
        ProtoHero grandSonOfProtoHero = new ProtoHero(m_HeroDBData.uXID, protoHero.XmlData.GetLvMax(protoHero.XmlData.cRank, GData.PlayerParams.m_SelfData.nLevel), CTeamPos.INVALID);

        // lExp is the experience still needed for the preview level, lDeltaExp is the width of the
        // current level, and lGrandSonExp is the experience still needed for the cap.
        long lExp = _EXPDATA_.g_HeroExp.GetExp(sonOfProtoHero.nLevel) - m_HeroDBData.lExp;
        long lDeltaExp = _EXPDATA_.g_HeroExp.GetExp(sonOfProtoHero.nLevel) - _EXPDATA_.g_HeroExp.GetExp(protoHero.nLevel);
        long lGrandSonExp = _EXPDATA_.g_HeroExp.GetExp(grandSonOfProtoHero.nLevel) - m_HeroDBData.lExp;

        m_HeroName.text = protoHero.XmlData.pName;
        m_Level.text = protoHero.nLevel.ToString();
        m_HP.text = protoHero.nHPMax.ToString();
        m_ATK.text = protoHero.nATK.ToString();
        m_DEF.text = protoHero.nDEF.ToString();
        // Fill is 1 − remaining/width, so 300 left of 500 gives 0.4. When the preview equals the
        // current level, the width is 0 and the bar shows full.
        m_ExpBar.fillAmount = lDeltaExp != 0 ? 1 - (float)lExp / lDeltaExp : 1;
        m_ExpNum.text = (m_HeroDBData.lExp - _EXPDATA_.g_HeroExp.GetExp(protoHero.nLevel)) + "/" + lDeltaExp;
        WWWResLoader.LoadResBack deleCallBack = SetIconCallBack;
        // The face loads asynchronously; SetIconCallBack receives protoHero and places the image
        // once it is loaded.
        m_HeroLargeFace.LoadAndSetIconEx("large", "face", "ResDATA/MERC/" + protoHero.XmlData.uPicid + "/", deleCallBack, protoHero, false, false);
        m_HeroRank.SetIconEx(_HERODATA_.GetPicName(protoHero.XmlData.cRank, GData.GetCountry().ToString()), "ui_common01", "ResDATA/ATLAS/", true);
        m_HeroLock.GetComponentInChildren<UISprite>().SetIconEx("hero_unlock_btn", "ui02", "ResDATA/ATLAS/", true);
        // Here the lock button always shows the unlock sprite and text.
        m_HeroLock.GetComponentInChildren<UILabel>().text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(1121).pString;

        // String 1117 is formatted with the experience to the next level and the experience to the
        // level cap.
        m_Tip.text = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(1117).pString, lExp, lGrandSonExp);
    }

    private void SetIconCallBack(object obj) {
        ProtoHero protoHero = obj as ProtoHero;
        if (protoHero != null) {
            m_HeroLargeFace.SetIconEx("large", "face", "ResDATA/MERC/" + protoHero.XmlData.uPicid + "/", false);
            // The position is offset by half the sprite scale and by the hero group's centre
            // values; z is fixed at 51.
            m_HeroLargeFace.transform.localPosition = new Vector3(-100 + m_HeroLargeFace.transform.localScale.x / 2 - protoHero.GroupData.nCenterX, -300 + protoHero.GroupData.nCenterY - m_HeroLargeFace.transform.localScale.y / 2, 51);
        }
    }

    private void ClickLevelUpBtn(GameObject go) {
        MainScreen.self.OpenHeroLevelUpWnd(m_HeroDBData);
    }

    private void ClickMaxLevelUpBtn(GameObject go) {
        MainScreen.self.OpenHeroLevelUpWnd(m_HeroDBData);
    }

    private void ClickRankUpBtn(GameObject go) {
        C2M_ReloadItemData ptl = new C2M_ReloadItemData();
        // A reload request is sent first, and the rank-up window opens only from the reply
        // callback.
        NetworkTask.PostPacket(ptl, ClickRankUpBtn_2, null);
    }

    private void ClickRankUpBtn_2(bool bState, object param) {
        if (bState) {
            // 请求打开界面
            MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.HERO_REINFORCE_INNER_WND, BackKeys.BackBtnType.HERO_RANK_UP_WND);
            MainScreen.self.OpenHeroRankUpWnd(m_HeroDBData);
            ObjShow(false);
        }
    }

    public void ObjShow() {
        if (m_bShow)
            ObjShow(false);
        else
            ObjShow(true);

    }

    public void ObjShow(bool bShow) {
        m_bShow = bShow;

        if (bShow) {
            if (!gameObject.activeSelf)
                gameObject.SetActive(true);

            // The title uses string 1108, with a blue title bar and the reinforcement background.
            MainScreen.self.ChangeTitleAndBg(1108, "mainscreen_title_blue", "hero_reinforce_wnd_bg");
            GData.soundManager.PlayBgm("04_chara_take01");
        } else if (gameObject.activeSelf)
            gameObject.SetActive(false);
    }

}
