/*
 * Hero reinforcement screen. Each time it is shown, it sets the title and music and rebuilds a
 * four-row hero selection grid whose size comes from the player's hero count, with OpenInnerWnd as
 * the selection callback. Disabling the screen destroys the grid.
 */
using System.Collections.Generic;
using UnityEngine;

using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

// 英雄强化界面
public class HeroReinforceWnd : MonoBehaviour {

    private bool m_bShow;

    private HeroSelectWnd m_HeroSelectWnd;

    private void Start() {

    }

    private void Update() {

    }

    private void OnDisable() {
        if (m_HeroSelectWnd != null)
            Destroy(m_HeroSelectWnd.gameObject);
    }

    /// <summary>
    /// Destroys any earlier grid first, so showing the screen again does not stack grids.
    /// </summary>
    private void Init() {
        if (m_HeroSelectWnd != null)
            Destroy(m_HeroSelectWnd.gameObject);

        m_HeroSelectWnd = HeroSelectWnd.Create(transform, new Vector3(0, 0, -10), HeroSelectWnd.WndSize.ROWS_4, GData.PlayerParams.m_HeroDatas.Count, HeroSelectWnd.HeroNumType.TYPE_B, OpenInnerWnd);
    }

    public void OpenInnerWnd(List<DB_HERO_DATA> list) {
        // A null or empty selection is ignored.
        if (list == null || 0 == list.Count)
            return;
    }

    public void ObjShow() {
        if (m_bShow)
            ObjShow(false);
        else
            ObjShow(true);
    }

    public void ObjShow(bool bShow) {
        m_bShow = bShow;

        if (m_bShow) {
            if (!gameObject.activeSelf)
                gameObject.SetActive(true);

            MainScreen.self.ChangeTitleAndBg(1102, "mainscreen_title_purple", "hero_reinforce_wnd_bg");
            GData.soundManager.PlayBgm("05_lvup_take01");

            Init();

            // Passes no extra menu buttons or positions to ShowMenu.
            MainScreen.self.ShowMenu(gameObject, new Transform[0], new Vector3[0]);
        } else if (gameObject.activeSelf)
            gameObject.SetActive(false);
    }

}
