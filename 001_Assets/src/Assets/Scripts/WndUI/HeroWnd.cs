/*
 * Main hero screen. It shows a hero selection grid with melting-pot and team-edit buttons. Picking
 * a hero hides the grid and buttons, opens the hero menu through MainScreen and records a back-key
 * pair so that going back returns here. While the new-player guide window exists, GetHeroListData
 * limits which picks are accepted. Each button hides this screen, opens its target and records a
 * back-key entry. When the screen is destroyed, GData.g_NeedUnload is set.
 */
using System.Collections.Generic;
using UnityEngine;

using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

// 用户界面
public class HeroWnd : MonoBehaviour {

    public List<UIImageButton> m_DragMenuBtns = new List<UIImageButton>();

    public UIDraggablePanel m_DragPanel;
    public UIGrid m_DragPanelGrid;
    public HeroSelectWnd m_HeroSelectWnd;

    public DB_HERO_DATA m_SelectHero;

    public TweenScale m_MeltingPotBtn;
    public TweenScale m_EditTeamBtn;

    private bool m_bShow;

    private void Start() {
        UIEventListener.Get(m_MeltingPotBtn.gameObject).onClick += OpenMeltingPotWnd;
        UIEventListener.Get(m_EditTeamBtn.gameObject).onClick += OpenEditTeamWnd;

        // The scale tweens start disabled; the click handlers are attached to their GameObjects
        // and still fire.
        m_MeltingPotBtn.enabled = false;
        m_EditTeamBtn.enabled = false;
    }

    private void Init() {
        // The existing grid is reused and refreshed only when its button count equals the player's
        // hero count; otherwise it is destroyed and created again.
        if (m_HeroSelectWnd != null && m_HeroSelectWnd.m_DragMenuBtns.Count == GData.PlayerParams.m_HeroDatas.Count) {
            if (!m_HeroSelectWnd.gameObject.activeSelf)
                m_HeroSelectWnd.gameObject.SetActive(true);

            m_HeroSelectWnd.ReUpdateHeroBall();
        } else {
            if (m_HeroSelectWnd != null)
                Destroy(m_HeroSelectWnd.gameObject);

            m_HeroSelectWnd = HeroSelectWnd.Create(transform, new Vector3(0, 0, -10), HeroSelectWnd.WndSize.ROWS_4, 1, HeroSelectWnd.HeroNumType.TYPE_B, GetHeroListData);
        }

        // Restores the two buttons that a hero pick hid.
        m_MeltingPotBtn.gameObject.SetActive(true);
        m_EditTeamBtn.gameObject.SetActive(true);
    }

    private void GetHeroListData(List<DB_HERO_DATA> list) {
        if (list == null || 0 == list.Count)
            return;

        if (NewHandWnd.m_Self != null) {
            bool bHeroNameStep = false;
            // While the hero-name flag is unset and guide group index 1 is 39, the guide filters
            // below are skipped.
            if (!GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.NHF_HERONAME)) {
                if (NewHandWnd.m_Self.m_Group != null && NewHandWnd.m_Self.m_Group[1].uGroup == 39) {
                    bHeroNameStep = true;
                }
            }

            if (!bHeroNameStep) {
                // Until the melting-pot flag is set, only heroes with uXID 1001, 1002 or 1003 are
                // accepted.
                if (!GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.NHF_MELTINGPOT))
                    if (list[0].uXID != 1003 && list[0].uXID != 1001 && list[0].uXID != 1002) {
                        return;
                    }

                // During guide groups 41 and 42, only heroes whose uCost is 0 are accepted.
                if (NewHandWnd.m_Self.m_Group[NewHandWnd.m_Self.m_uPlayIndex].uGroup == 41) {
                    if (_GAMEDATA_<uint, _HERODATA_>.GetData(list[0].uXID).uCost != 0) {
                        return;
                    }
                }

                if (NewHandWnd.m_Self.m_Group[NewHandWnd.m_Self.m_uPlayIndex].uGroup == 42) {
                    if (_GAMEDATA_<uint, _HERODATA_>.GetData(list[0].uXID).uCost != 0) {
                        return;
                    }
                }
            }
        }

        // Only the first hero in the list is used.
        m_SelectHero = list[0];
        m_HeroSelectWnd.gameObject.SetActive(false);

        m_MeltingPotBtn.gameObject.SetActive(false);
        m_EditTeamBtn.gameObject.SetActive(false);

        MainScreen.self.OpenHeroMenuWnd(m_SelectHero);
        // Records the back-key pair so that going back from the hero menu returns to this screen.
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.HERO_WND, BackKeys.BackBtnType.HERO_MENU_WND);
    }

    private void Update() {

    }

    // 显示/隐藏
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

            MainScreen.self.ChangeTitleAndBg(503, "mainscreen_title_red", "mainscreen_bg");
            GData.soundManager.PlayBgm("05_lvup_take01");

            // Init runs on every show, so the grid is refreshed or rebuilt each time.
            Init();
        } else if (gameObject.activeSelf)
            gameObject.SetActive(false);
    }

    private void OpenMeltingPotWnd(GameObject obj) {
        // Hides this screen before opening the melting-pot window, and records the back-key pair
        // so that going back shows it again.
        gameObject.SetActive(false);
        MainScreen.self.OpenMeltingPotWnd(true, true);
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.HERO_WND, BackKeys.BackBtnType.HERO_MELTING_POT_WND);
    }

    private void OpenEditTeamWnd(GameObject obj) {
        // Works the same way for the team-edit window.
        gameObject.SetActive(false);
        MainScreen.self.OpenEditTeamWnd();
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.HERO_WND, BackKeys.BackBtnType.TEAM_EDIT_WND);
    }

    // 销毁时释放内存
    private void OnDestroy() {
        // Sets the global unload flag when this screen is destroyed.
        GData.g_NeedUnload = true;
    }

}
