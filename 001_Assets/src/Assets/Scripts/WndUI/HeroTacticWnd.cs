/*
 * Tactic menu screen. On first show it builds three menu buttons in a draggable grid, gives each a
 * label from the string table and wires each to its handler, then passes them to
 * MainScreen.ShowMenu with a shared offset. m_bInit keeps the buttons from being built twice, so
 * later shows only lay out the grid again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using TELRELIN.GameData;

// 用户界面
public class HeroTacticWnd : MonoBehaviour {
    public UIDraggablePanel m_DragPanel;
    public UIGrid m_DragPanelGrid;

    public List<UIImageButton> m_DragMenuBtns = new List<UIImageButton>();

    private bool m_bShow;

    private bool m_bInit;

    private void Start() {

    }

    private void Update() {
    }

    private void Init() {
        if (!m_bInit) {
            // tips and delegates are paired by index, so both arrays must keep the same length and
            // order; the loop is bounded by tips.Length only.
            uint[] tips = {
                1105, 1106, 1107
            };

            UIEventListener.VoidDelegate[] delegates = {
                OpenTeamWnd,
                OpenPlayerSkillWnd,
                OpenItemWnd
            };

            for (int i = 0; i != tips.Length; ++i) {
                // Each button is a fresh MenuBtn01 loaded from ResGUI/CommonWnd/ and placed under
                // the grid; its zeroed local position is replaced when the grid lays it out.
                UIImageButton imageBtn = GData.dataLoadManager.LoadObject("MenuBtn01", "ResGUI/CommonWnd/").GetComponent<UIImageButton>();
                imageBtn.gameObject.SetActive(true);
                imageBtn.transform.parent = m_DragPanelGrid.transform;
                imageBtn.transform.localPosition = Vector3.zero;
                imageBtn.GetComponentInChildren<MenuBtn01>().m_Text.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(tips[i]).pString;
                UIEventListener.Get(imageBtn.gameObject).onClick += delegates[i];
                // The list keeps the built buttons so that ShowMenu gets one transform for each
                // button.
                m_DragMenuBtns.Add(imageBtn);
            }
            m_DragPanelGrid.SetStartValue(true);
            m_bInit = true;
        }

        // Runs on every show, including after the first build, so the grid lays out its children
        // again.
        m_DragPanelGrid.Reposition();
    }

    public void OpenTeamWnd(GameObject go) {
        Debug.Log("OpenTeamWnd");
    }

    public void OpenPlayerSkillWnd(GameObject go) {
        Debug.Log("OpenPlayerSkillWnd");
    }

    public void OpenItemWnd(GameObject go) {
        Debug.Log("OpenItemWnd");
    }

    public void ObjShow() {
        if (m_bShow)
            ObjShow(false);
        else
            ObjShow(true);
    }

    public void ObjShow(bool bShow) {
        m_bShow = bShow;
        if (!bShow) {
            if (gameObject.activeSelf)
                gameObject.SetActive(false);
        } else {
            if (!gameObject.activeSelf)
                gameObject.SetActive(true);

            if (bShow) {
                MainScreen.self.ChangeTitleAndBg(1105, "mainscreen_title_red", "mainscreen_bg");
                GData.soundManager.PlayBgm("05_lvup_take01");

                Init();

                MainScreen.self.ShowMenu(gameObject,
                    m_DragMenuBtns.ConvertAll(p => p.transform).ToArray(),
                    Enumerable.Repeat(new Vector3(700, 0), m_DragMenuBtns.Count).ToArray());
            }
        }
    }

}
