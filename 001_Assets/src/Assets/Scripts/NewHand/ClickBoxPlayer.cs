/*
 * Runs one black-frame tutorial step. Play stores the step record and shows the object, then wires
 * the click, writes the comment text and lays out a highlighted click area ringed by four dark
 * frames. SetCliclDo builds the m_ClickDo delegate from the step's group and order. It usually
 * ends with NewHandWnd.Play, so a click moves on to the next step. A click on the area hides the
 * frames and runs that delegate; m_bIsPlaying stays true until the click, or until CallBack for
 * steps that set m_bCallBackDo.
 */
using UnityEngine;
using TELRELIN.GameData;
using System;

public class ClickBoxPlayer : MonoBehaviour
{
    public bool m_bIsPlaying = false;

    public GameObject m_Arrow;
    public UISprite m_UpBlackFram;
    public UISprite m_DownBlackFram;
    public UISprite m_LeftBlackFram;
    public UISprite m_RightBlackFram;
    public UISprite m_ClickArea;
    public UILabel m_Comment;
    public GameObject SpeakObj;

    public _NEWHAND_ m_NewHandData;

    public delegate void ClickDo();
    public ClickDo m_ClickDo;

    /// <summary>
    /// When true, NewHandWnd.Play is not appended to m_ClickDo and ClickArea leaves m_bIsPlaying
    /// set, so CallBack is what clears the flag and advances.
    /// </summary>
    public Boolean m_bCallBackDo = false;

    public void CallBack()
    {
        m_bIsPlaying = false;
        NewHandWnd.m_Self.Play();
    }

    public void Play(_NEWHAND_ NewHandData)
    {
        if (NewHandData == null)
        {
            return;
        }
        if (NewHandData.PlayType != _NEWHAND_.PLAY_TYPE.BLACK_FRAME)
        {
            return;
        }

        // The stored record is read by every setup method below, so it must be set before they
        // run.
        m_NewHandData = NewHandData;

        if (!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(true);
        }

        m_bIsPlaying = true;

        SetCliclDo();
        SetComment();
        SetClickArea();
    }

    public void SetComment()
    {
        m_Comment.text = m_NewHandData.pComment;
    }

    public void SetClickArea()
    {
        // pClickArea holds "x,y,w,h". An empty string skips parsing and keeps 50 for each value,
        // while a field that fails float.TryParse becomes 0 rather than 50.
        string[] strArea = m_NewHandData.pClickArea.Split(',');

        float fClociX = 50, fClociY = 50, fClickW = 50, fClickH = 50;
        if (m_NewHandData.pClickArea != string.Empty)
        {

            float.TryParse(strArea[0], out fClociX);
            float.TryParse(strArea[1], out fClociY);
            float.TryParse(strArea[2], out fClickW);
            float.TryParse(strArea[3], out fClickH);
        }
        m_ClickArea.transform.localPosition = new Vector3(fClociX, fClociY, -20.0f);
        m_ClickArea.transform.localScale = new Vector3(fClickW, fClickH, 1.0f);
        // The arrow sits 20 units left of and 90 units above the click area's anchor.
        m_Arrow.transform.localPosition = m_ClickArea.transform.localPosition + new Vector3(-20, 90, -1);

        if (m_NewHandData.uGroup == (uint)_NEWHAND_.GROUP.EQUIP || 
            (m_NewHandData.uGroup == (uint)_NEWHAND_.GROUP.BATTLE  && m_NewHandData.uOrder > 4) ||
            m_NewHandData.uGroup == (uint)_NEWHAND_.GROUP.RECOMMEND ||
            m_NewHandData.uGroup == (uint)_NEWHAND_.GROUP.HEADIMAGE ||
            m_NewHandData.uGroup == (uint)_NEWHAND_.GROUP.WISEMAN ||
            m_NewHandData.uGroup == (uint)_NEWHAND_.GROUP.STONE)
        {
            // Scales the collider inversely to the area's localScale, so its local extent stays
            // 1440 by 2560 whatever the area size. For example, width 100 gives size.x 14.4, and
            // 14.4 × 100 = 1440, so taps well around the area still register.
            m_ClickArea.GetComponent<BoxCollider>().size = new Vector3(720.0f / fClickW * 2, 1280.0f / fClickH * 2, 1);
        }

        //UP黑框
        m_UpBlackFram.transform.localPosition = new Vector3(fClociX, fClociY, -20.0f);
        // The up frame's height is 640 - y, clamped at 0; y = 200 gives 440, y = 700 gives 0.
        m_UpBlackFram.transform.localScale = new Vector3(fClickW, 640 - fClociY > 0 ? 640 - fClociY : 0, 1);

        //DOWN黑框
        m_DownBlackFram.transform.localPosition = new Vector3(fClociX, fClociY - fClickH, -20.0f);
        // The down frame starts at the area's bottom edge y - h, with height 640 + y - h; y = 200,
        // h = 100 gives 740.
        m_DownBlackFram.transform.localScale = new Vector3(fClickW, 640 + fClociY - fClickH > 0 ?  640 + fClociY - fClickH : 0, 1);

        //LEFT黑框
        m_LeftBlackFram.transform.localPosition = new Vector3(fClociX, 0, -20.0f);
        // The left frame spans the full 1280 height, with width 640 + x that is not clamped.
        m_LeftBlackFram.transform.localScale = new Vector3(640 + fClociX , 1280, 1);

        //RIGHT黑框
        m_RightBlackFram.transform.localPosition = new Vector3(fClociX + fClickW, 0, -20.0f);
        // The right frame starts at the area's right edge x + w, with width 640 - x - w clamped at
        // 0.
        m_RightBlackFram.transform.localScale = new Vector3(640 - fClociX - fClickW > 0 ? 640 - fClociX - fClickW : 0, 1280, 1);

        // If the area's bottom edge lies below -400 (y = -300, h = 150 gives -450), the speech
        // object moves to y = 1000; otherwise it returns to the origin.
        if (fClociY - fClickH < -400)
        {
            SpeakObj.transform.localPosition = new Vector3(0, 1000, 0);
        }
        else
        {
            SpeakObj.transform.localPosition = Vector3.zero;
        }
    }

    void ClickArea(GameObject Obj)
    {
        // A null delegate, left by an unhandled group, makes the click do nothing and leaves the
        // frames visible.
        if (m_ClickDo != null)
        {
            SetBtnActive(false);
            if (m_bCallBackDo == false)
                m_bIsPlaying = false;

            m_ClickDo();
        }
    }

    void SetBtnActive(bool bActive)
    {
        m_UpBlackFram.gameObject.SetActive(bActive);
        m_DownBlackFram.gameObject.SetActive(bActive);
        m_LeftBlackFram.gameObject.SetActive(bActive);
        m_RightBlackFram.gameObject.SetActive(bActive);
        m_Arrow.SetActive(bActive);
        m_ClickArea.gameObject.SetActive(bActive);
    }

    void SetCliclDo()
    {
        // Reshows the frames and arrow that the previous click hid.
        SetBtnActive(true);

        // Reset for each step so that handlers from the previous step do not accumulate.
        m_ClickDo = null;
        m_bCallBackDo = false;

        switch ((_NEWHAND_.GROUP)m_NewHandData.uGroup)
        {
            case _NEWHAND_.GROUP.FIRST_TEAM_EDIT:
                FIRST_TEAM_EDIT();
                break;
            case _NEWHAND_.GROUP.BATTLE:
                BATTLE();
                break;
            case _NEWHAND_.GROUP.EQUIP:
                break;
            case _NEWHAND_.GROUP.RECOMMEND:
                break;
            case _NEWHAND_.GROUP.HEADIMAGE:
                break;
            case _NEWHAND_.GROUP.WISEMAN:
                break;
            case _NEWHAND_.GROUP.STONE:
                break;
            default:
                // Returns before NewHandWnd.Play is appended and before the listener is set.
                return;
        }

        if (m_bCallBackDo == false)
        {
            // Appended after the step handler, so the step's own action runs first and then the
            // next step plays.
            m_ClickDo += NewHandWnd.m_Self.Play;
        }

        // Assigning with = replaces any earlier handler, so repeated steps don't stack click
        // calls.
        UIEventListener.Get(m_ClickArea.gameObject).onClick = ClickArea;
    }

    void FIRST_TEAM_EDIT()
    {
        switch (m_NewHandData.uOrder)
        {
            case 1:
                m_ClickDo += EditTeamWnd.m_Self.NewHandUseClickPos1Obj;
                break;
            case 2:
                // Binds to the first drag menu button whose state is NONE or SELECTED at setup
                // time.
                m_ClickDo += EditTeamWnd.m_Self.m_AlertHeroSelectWnd.m_HeroSelectWnd.m_DragMenuBtns.Find(r=> r.m_State == HeroSelectWnd.FilterResult.NONE ||
                    r.m_State == HeroSelectWnd.FilterResult.SELECTED).NewHandUseClickPos1HeroBall;
                break;
        }
    }

    void BATTLE()
    {
        switch (m_NewHandData.uOrder)
        {
            // Orders 1 to 4 set m_bCallBackDo, so their click does not advance the tutorial by
            // itself.
            case 1:
                m_ClickDo += MapWnd.m_Self.NewHandShowPage3;
                m_bCallBackDo = true;
                break;
            case 2:
                m_ClickDo += MapWnd.m_Self.NewHandOpenInviteFriendWnd;
                m_bCallBackDo = true;
                break;
            case 3:
                m_ClickDo += InviteFriendBattleWnd.m_Self.NewHandClickInviteFriendObj;
                m_bCallBackDo = true;
                break;
            case 4:
                m_ClickDo += InviteFriendBattleWnd.m_Self.NewHandGoBattle;
                m_bCallBackDo = true;
                break;
            // Orders 9 to 11 toggle battle buttons when the step is set up, not on click; their
            // click only advances.
            case 9:
                MainScreen.self.m_BattleWnd.m_MenuBtn.gameObject.SetActive(true);
                break;
            case 10:
                MainScreen.self.m_BattleWnd.m_MenuBtn.gameObject.SetActive(false);
                MainScreen.self.m_BattleWnd.m_SpeedUpBtn.gameObject.SetActive(true);
                break;
            case 11:
                MainScreen.self.m_BattleWnd.m_SpeedUpBtn.gameObject.SetActive(false);
                break;
        }
    }
}
