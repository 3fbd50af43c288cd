/*
 * Runs one tutorial step whose play type is ONLY_BATTLE, then waits for a game condition before
 * moving the tutorial on. Play stores the step, hides the step overlays, shows the step comment
 * and builds a black mask around the click area taken from the step's pClickArea. It then starts
 * WaitToNextPlay, which picks a wait condition by the step's group and order. Each condition is
 * polled once per frame against the state of other windows, such as battle window flags, window
 * singletons and the selected hero. When the wait ends, NextPlay hands control back to
 * NewHandWnd.m_Self.Play; the Next button wired in Start calls the same method.
 */
using UnityEngine;
using System.Collections;
using TELRELIN.GameData;

public class OnlyForBattle : MonoBehaviour {
    #region Var
    /// <summary>
    /// Extra overlays that Play always hides; only FIRST_PLAY_5 orders 19 and 31 turn m_Step5Show
    /// back on.
    /// </summary>
    public GameObject m_Step5Show;
    public GameObject m_Step6Show;
    public GameObject m_StepDrawCard5Show;
    /// <summary>
    /// Generic step overlay, shown by every Play call after the others are hidden.
    /// </summary>
    public GameObject m_Show;
    /// <summary>
    /// Clickable hole in the mask. SetBlack sets its position to the click rect's top-left at z -20
    /// and its scale to the rect's width and height.
    /// </summary>
    public UISprite m_ClickArea;
    /// <summary>
    /// The four mask sprites around the click hole. SetBlack places each one at z 0 and sets its
    /// scale as a size, so each sprite covers one side of the rect.
    /// </summary>
    public UISprite m_UpBlackFram;
    public UISprite m_DownBlackFram;
    public UISprite m_LeftBlackFram;
    public UISprite m_RightBlackFram;
    /// <summary>
    /// Current step. Only Play sets it, and both SetBlack and WaitToNextPlay read it, so Play must
    /// assign it before calling either.
    /// </summary>
    public _NEWHAND_ m_NewHandData;
    public GameObject m_NextBtn;
    public UILabel m_Comment;
    /// <summary>
    /// SetBlack moves this object to y 1000 when the click rect reaches low on screen, and to the
    /// origin otherwise.
    /// </summary>
    public GameObject SpeakObj;
    #endregion

    void Start() {
        // NextPlay takes a GameObject so it matches the UIEventListener click delegate.
        // WaitToNextPlay calls it with null instead.
        UIEventListener.Get( m_NextBtn ).onClick = NextPlay;
    }

    /// <summary>
    /// Entry point for a step. Null data and any play type other than ONLY_BATTLE return at once
    /// and leave the panel as it was, including the previous step data.
    /// </summary>
    public void Play(_NEWHAND_ NewHandData) {
        if (null == NewHandData)
            return;

        if (NewHandData.PlayType != _NEWHAND_.PLAY_TYPE.ONLY_BATTLE)
            return;

        m_NewHandData = NewHandData;

        // The object must be active before StartCoroutine below, because Unity does not start
        // coroutines on an inactive GameObject.
        if (!gameObject.activeInHierarchy)
            gameObject.SetActive(true);
        // All overlays are reset first, so nothing from the previous step stays visible. m_Show is
        // switched back on after the mask is built.
        m_Show.SetActive( false );
        m_Step5Show.SetActive( false );
        m_Step6Show.SetActive( false );
        m_StepDrawCard5Show.SetActive( false );
        m_Comment.text = m_NewHandData.pComment;

        // This needs m_NewHandData set just above, because it reads pClickArea from it.
        SetBlack();

        // The step advances through WaitToNextPlay rather than a button press, so the Next button
        // stays hidden.
        m_NextBtn.SetActive( false );

        m_ClickArea.gameObject.SetActive( true );
        m_Show.SetActive( true );

        // The coroutine runs synchronously until its first yield. A step whose wait needs no yield
        // therefore reaches NextPlay before Play returns.
        StartCoroutine( WaitToNextPlay() );
    }

    /// <summary>
    /// Outer switch on the group, inner switch on the order. Each matched case loops on `yield
    /// return null` until its condition holds, re-evaluating the whole expression every frame.
    /// Unmatched orders in FIRST_PLAY_5 and FIRST_PLAY_FIVE_STAR_HERO, and unknown groups, wait
    /// exactly one frame. Unmatched orders in the other groups skip any wait and advance
    /// immediately.
    /// </summary>
    IEnumerator WaitToNextPlay() {
        switch ( ( _NEWHAND_.GROUP )m_NewHandData.uGroup ) {
            case _NEWHAND_.GROUP.FIRST_PLAY_5: {
                switch ( m_NewHandData.uOrder ) {
                    // Order 12 waits until the battle window sets bCtrlStart, or until the window
                    // is gone (null).
                    case 12: {
                        while ( MainScreen.self.m_BattleWnd != null && !MainScreen.self.m_BattleWnd.bCtrlStart )
                            yield return null;
                        break;
                    }
                    // Order 18 raises bCtrlStart itself, then waits for the battle code to clear
                    // it before setting the time scale to 1.
                    case 18: {
                        MainScreen.self.m_BattleWnd.bCtrlStart = true;
                        while ( MainScreen.self.m_BattleWnd != null && MainScreen.self.m_BattleWnd.bCtrlStart )
                        yield return null;
                        Time.timeScale = 1f;
                        break;
                    }
                    // Orders 19 and 31 wait on one unit. BattleCalc.TeamIndex(false) selects a
                    // team, that team's m_HeroActPos[Main_2] gives an index into m_BattleUnitUIs,
                    // and the loop ends once that unit's m_ActPos is no longer Main_2.
                    case 19: {
                        m_ClickArea.gameObject.SetActive( false );
                        m_Step5Show.SetActive( true );
                        while ( MainScreen.self.m_BattleWnd != null && MainScreen.self.m_BattleWnd.m_BattleUnitUIs[MainScreen.self.m_BattleWnd.m_BattleAction.m_Teams[TELRELIN.Battle.BattleCalc.TeamIndex( false )].m_HeroActPos[CTeamPos.Main_2]].m_ActPos == CTeamPos.Main_2 )
                            yield return null;
                        break;
                    }
                    case 20: {
                        while ( MainScreen.self.m_BattleWnd != null && !MainScreen.self.m_BattleWnd.bCtrlStart )
                            yield return null;
                        break;
                    }
                    // Orders 22, 28 and 35 hold while the battle window keeps m_bNewHandStop true.
                    case 22: {
                        while ( MainScreen.self.m_BattleWnd.m_bNewHandStop )
                            yield return null;
                        break;
                    }
                    case 25: {
                        // Order 25 uses the same unit lookup as order 19. It first clears bCast,
                        // so an earlier cast cannot end the wait at once. It then sets SP to 10
                        // and pushes aHero back into the unit UI through SetData. The wait ends
                        // when bCast becomes true again.
                        MainScreen.self.m_BattleWnd.m_BattleUnitUIs[MainScreen.self.m_BattleWnd.m_BattleAction.m_Teams[TELRELIN.Battle.BattleCalc.TeamIndex( false )].m_HeroActPos[CTeamPos.Main_2]].bCast = false;
                        MainScreen.self.m_BattleWnd.m_BattleUnitUIs[MainScreen.self.m_BattleWnd.m_BattleAction.m_Teams[TELRELIN.Battle.BattleCalc.TeamIndex( false )].m_HeroActPos[CTeamPos.Main_2]].aHero.nSP = 10;
                        MainScreen.self.m_BattleWnd.m_BattleUnitUIs[MainScreen.self.m_BattleWnd.m_BattleAction.m_Teams[TELRELIN.Battle.BattleCalc.TeamIndex( false )].m_HeroActPos[CTeamPos.Main_2]].SetData( MainScreen.self.m_BattleWnd.m_BattleUnitUIs[MainScreen.self.m_BattleWnd.m_BattleAction.m_Teams[TELRELIN.Battle.BattleCalc.TeamIndex( false )].m_HeroActPos[CTeamPos.Main_2]].aHero );
                        while ( MainScreen.self.m_BattleWnd != null && !MainScreen.self.m_BattleWnd.m_BattleUnitUIs[MainScreen.self.m_BattleWnd.m_BattleAction.m_Teams[TELRELIN.Battle.BattleCalc.TeamIndex( false )].m_HeroActPos[CTeamPos.Main_2]].bCast )
                            yield return null;
                        break;
                    }
                    case 28: {
                        while ( MainScreen.self.m_BattleWnd.m_bNewHandStop )
                            yield return null;
                        break;
                    }
                    case 31: {
                        m_ClickArea.gameObject.SetActive( false );
                        m_Step5Show.SetActive( true );
                        while ( MainScreen.self.m_BattleWnd != null && MainScreen.self.m_BattleWnd.m_BattleUnitUIs[MainScreen.self.m_BattleWnd.m_BattleAction.m_Teams[TELRELIN.Battle.BattleCalc.TeamIndex( false )].m_HeroActPos[CTeamPos.Main_2]].m_ActPos == CTeamPos.Main_2 )
                            yield return null;
                        break;
                    }
                    case 33: {
                        // Order 33 sets SP to 10 and refreshes each of the slots Main_1 to Main_4
                        // that holds a hero. Unlike order 25, it does not clear bCast first.
                        if ( MainScreen.self.m_BattleWnd.m_BattleUnitUIs[CTeamPos.Main_1].aHero != null ) {
                            MainScreen.self.m_BattleWnd.m_BattleUnitUIs[CTeamPos.Main_1].aHero.nSP = 10;
                            MainScreen.self.m_BattleWnd.m_BattleUnitUIs[CTeamPos.Main_1].SetData( MainScreen.self.m_BattleWnd.m_BattleUnitUIs[CTeamPos.Main_1].aHero );
                        }

                        if ( MainScreen.self.m_BattleWnd.m_BattleUnitUIs[CTeamPos.Main_2].aHero != null ) {
                            MainScreen.self.m_BattleWnd.m_BattleUnitUIs[CTeamPos.Main_2].aHero.nSP = 10;
                            MainScreen.self.m_BattleWnd.m_BattleUnitUIs[CTeamPos.Main_2].SetData( MainScreen.self.m_BattleWnd.m_BattleUnitUIs[CTeamPos.Main_2].aHero );
                        }

                        if ( MainScreen.self.m_BattleWnd.m_BattleUnitUIs[CTeamPos.Main_3].aHero != null ) {
                            MainScreen.self.m_BattleWnd.m_BattleUnitUIs[CTeamPos.Main_3].aHero.nSP = 10;
                            MainScreen.self.m_BattleWnd.m_BattleUnitUIs[CTeamPos.Main_3].SetData( MainScreen.self.m_BattleWnd.m_BattleUnitUIs[CTeamPos.Main_3].aHero );
                        }

                        if ( MainScreen.self.m_BattleWnd.m_BattleUnitUIs[CTeamPos.Main_4].aHero != null ) {
                            MainScreen.self.m_BattleWnd.m_BattleUnitUIs[CTeamPos.Main_4].aHero.nSP = 10;
                            MainScreen.self.m_BattleWnd.m_BattleUnitUIs[CTeamPos.Main_4].SetData( MainScreen.self.m_BattleWnd.m_BattleUnitUIs[CTeamPos.Main_4].aHero );
                        }

                        // The loop ends when every occupied slot has cast, and slots whose aHero
                        // is null are ignored. For example, with Main_3 empty, it waits only for
                        // Main_1, Main_2 and Main_4.
                        while ( MainScreen.self.m_BattleWnd != null && ((MainScreen.self.m_BattleWnd.m_BattleUnitUIs[CTeamPos.Main_1].aHero != null && !MainScreen.self.m_BattleWnd.m_BattleUnitUIs[CTeamPos.Main_1].bCast) || (MainScreen.self.m_BattleWnd.m_BattleUnitUIs[CTeamPos.Main_2].aHero != null && !MainScreen.self.m_BattleWnd.m_BattleUnitUIs[CTeamPos.Main_2].bCast) || (MainScreen.self.m_BattleWnd.m_BattleUnitUIs[CTeamPos.Main_3].aHero != null && !MainScreen.self.m_BattleWnd.m_BattleUnitUIs[CTeamPos.Main_3].bCast) || (MainScreen.self.m_BattleWnd.m_BattleUnitUIs[CTeamPos.Main_4].aHero != null && !MainScreen.self.m_BattleWnd.m_BattleUnitUIs[CTeamPos.Main_4].bCast)) )
                            yield return null;
                        break;
                    }
                    case 35: {
                        while ( MainScreen.self.m_BattleWnd.m_bNewHandStop )
                            yield return null;
                        break;
                    }
                    default:
                        yield return null;
                        break;
                }
                break;
            }
            case _NEWHAND_.GROUP.FIRST_PLAY_FIVE_STAR_HERO: {
                // For the CH, CHT, CHL, JP and JPT countries the sequence is two orders shorter.
                // Orders 14 and 16 here wait for the same things as orders 16 and 18 in the other
                // branch, which first waits at order 14 for the shop street window.
                if (GData.GetCountry() == GameMainObject.Country.CH ||
                    GData.GetCountry() == GameMainObject.Country.CHT ||
                    GData.GetCountry() == GameMainObject.Country.CHL ||
                    GData.GetCountry() == GameMainObject.Country.JP ||
                    GData.GetCountry() == GameMainObject.Country.JPT) {
                    switch ( m_NewHandData.uOrder ) {
                        case 14: {
                            while ( MainScreen.self.m_DrawCardWnd == null )
                                yield return null;
                            break;
                        }
                        case 16: {
                            while ( MainScreen.self.m_DrawCardWnd.m_DrawCardAnim == null )
                                yield return null;
                            break;
                        }
                        default:
                            yield return null;
                            break;
                    }
                } else {
                    switch ( m_NewHandData.uOrder ) {
                        case 14: {
                            while ( MainScreen.self.m_ShopStreetWnd == null )
                                yield return null;
                            break;
                        }
                        case 16: {
                            while ( MainScreen.self.m_DrawCardWnd == null )
                                yield return null;
                            break;
                        }
                        case 18: {
                            while ( MainScreen.self.m_DrawCardWnd.m_DrawCardAnim == null )
                                yield return null;
                            break;
                        }
                        default:
                            yield return null;
                            break;
                    }
                }
                break;
            }
            case _NEWHAND_.GROUP.FIRST_PLAY_CASTLE_WALL: {
                switch( m_NewHandData.uOrder ) {
                    case 2: {
                        while ( EventWnd.m_Self == null )
                            yield return null;
                        break;
                    }
                    case 4: {
                        // Both must hold: EventWnd's draw card area exists and a WeeklyGiftWnd
                        // instance exists. Order 2 has already waited for EventWnd.m_Self.
                        while ( EventWnd.m_Self.m_DrawCardArea == null || WeeklyGiftWnd.m_Self == null )
                            yield return null;
                        break;
                    }
                    case 7: {
                        while ( MapWnd.m_Self == null)
                            yield return null;
                        break;
                    }
                }
                break;
            }
            case _NEWHAND_.GROUP.CHARACTER_MARKET: {
                switch ( m_NewHandData.uOrder ) {
                    case 2: {
                        while ( MainScreen.self.m_ItemMenu == null )
                            yield return null;
                        break;
                    }
                    case 3: {
                        // Order 3 waits until the item data window is open on the item whose uXID
                        // equals _NEWHAND_.RankUpPresentItemID. A window showing any other item
                        // keeps the loop going.
                        while ( ItemDataWnd.m_Self == null || ItemDataWnd.m_Self.m_ItemDBData.uXID != _NEWHAND_.RankUpPresentItemID)
                            yield return null;
                        break;
                    }
                    case 4: {
                        // Order 4 then waits for that window to close.
                        while ( ItemDataWnd.m_Self != null )
                            yield return null;
                        break;
                    }
                    case 5: {
                        while ( MainScreen.self.m_HeroWnd == null )
                            yield return null;
                        break;
                    }
                    case 6: {
                        // Order 6 waits for an active HeroMenuWnd while the hero window's selected
                        // hero has uXID 1001, 1002 or 1003. Any other selection keeps the loop
                        // going.
                        while ( HeroMenuWnd.m_Self == null || ( !HeroMenuWnd.m_Self.gameObject.activeInHierarchy || ( MainScreen.self.m_HeroWnd.m_SelectHero.uXID != 1003u  && MainScreen.self.m_HeroWnd.m_SelectHero.uXID != 1001u && MainScreen.self.m_HeroWnd.m_SelectHero.uXID != 1002u ) ) )
                            yield return null;
                        break;
                    }
                    case 7: {
                        while ( HeroRankUpWnd.m_Self == null || !HeroRankUpWnd.m_Self.gameObject.activeInHierarchy )
                            yield return null;
                        break;
                    }
                    case 9: {
                        // Order 9 waits until the rank-up window reports m_bPlayAnim.
                        while ( HeroRankUpWnd.m_Self == null || !HeroRankUpWnd.m_Self.m_bPlayAnim )
                            yield return null;
                        break;
                    }
                }
                break;
            }
            case _NEWHAND_.GROUP.MELTING: {
                switch ( m_NewHandData.uOrder ) {
                    case 3: {
                        while ( MainScreen.self.m_HeroWnd == null )
                            yield return null;
                        break;
                    }
                    case 4: {
                        while ( MainScreen.self.m_MeltingPotWnd == null )
                            yield return null;
                        break;
                    }
                    case 5: {
                        // Order 5 waits until the melting pot window's section at index 1 is
                        // switched on.
                        while ( !MainScreen.self.m_MeltingPotWnd.m_Section[1].gameObject.activeSelf )
                            yield return null;
                        break;
                    }
                    case 6: {
                        while ( MainScreen.self.m_MeltingPotWnd.m_SelectWnd == null )
                            yield return null;
                        break;
                    }
                    case 7: {
                        // Order 7 needs exactly 3 selected entries; a count of 2 or 4 both keep
                        // waiting.
                        while ( MainScreen.self.m_MeltingPotWnd.m_SelectWnd.m_HeroSelectWnd.m_SelectedData.Count != 3 )
                            yield return null;
                        break;
                    }
                    case 8: {
                        while ( MainScreen.self.m_MeltingPotWnd.m_SelectWnd != null )
                            yield return null;
                        break;
                    }
                    case 9: {
                        // Order 9 compares the label text with the literal "0/10", so any other
                        // text keeps the loop going.
                        while ( MainScreen.self.m_MeltingPotWnd.m_HeroNum.text != "0/10" )
                            yield return null;
                        break;
                    }
                    case 12: {
                        while ( MainScreen.self.m_HeroWnd == null )
                            yield return null;
                        break;
                    }
                    case 13: {
                        while ( HeroMenuWnd.m_Self == null )
                            yield return null;
                        break;
                    }
                    case 14: {
                        while ( HeroLevelUpWnd.m_Self == null )
                            yield return null;
                        break;
                    }
                    case 16: {
                        // Orders 16, 19 and 20 follow the level-up window's teaching flags in
                        // turn: m_FlagForTeach goes on, then off, then m_FlagForTeachPlayAnim goes
                        // off.
                        while ( !HeroLevelUpWnd.m_Self.m_FlagForTeach )
                            yield return null;
                        break;
                    }
                    case 19: {
                        while ( HeroLevelUpWnd.m_Self.m_FlagForTeach )
                            yield return null;
                        break;
                    }
                    case 20: {
                        while ( HeroLevelUpWnd.m_Self.m_FlagForTeachPlayAnim )
                            yield return null;
                        break;
                    }
                }
                break;
            }
            case _NEWHAND_.GROUP.QUEST: {
                switch ( m_NewHandData.uOrder ) {
                    case 2: {
                        while ( MainScreen.self.m_QuestWndList == null )
                            yield return null;
                        break;
                    }
                    case 3: {
                        while ( MainScreen.self.m_QuestWndList.m_QuestWnd == null )
                            yield return null;
                        break;
                    }
                    case 4: {
                        // Order 4 waits for the quest tip to be switched on. Order 5 then waits
                        // until it is no longer active in the hierarchy.
                        while ( MainScreen.self.m_QuestWndList.m_QuestWnd == null || !MainScreen.self.m_QuestWndList.m_QuestWnd.m_QuestTip.activeSelf)
                            yield return null;
                        break;
                    }
                    case 5: {
                        while ( MainScreen.self.m_QuestWndList.m_QuestWnd == null || MainScreen.self.m_QuestWndList.m_QuestWnd.m_QuestTip.activeInHierarchy )
                            yield return null;
                        break;
                    }
                }
                break;
            }
            case _NEWHAND_.GROUP.GACHA_TEN: {
                switch ( m_NewHandData.uOrder ) {
                    case 2: {
                        // GACHA_TEN and HERO_RANK_UP order 2 use the same condition. The hero menu
                        // must be active and the selected hero's _HERODATA_ record, looked up
                        // again every frame, must have uCost 0.
                        while ( HeroMenuWnd.m_Self == null || ( !HeroMenuWnd.m_Self.gameObject.activeInHierarchy ||  _GAMEDATA_<uint, _HERODATA_>.GetData( MainScreen.self.m_HeroWnd.m_SelectHero.uXID ).uCost != 0 ) )
                            yield return null;
                        break;
                    }
                    case 3: {
                        while ( HeroLevelUpWnd.m_Self == null || !HeroLevelUpWnd.m_Self.gameObject.activeInHierarchy )
                            yield return null;
                        break;
                    }
                }
                break;
            }
            case _NEWHAND_.GROUP.HERO_RANK_UP: {
                switch ( m_NewHandData.uOrder ) {
                    case 2: {
                        while ( HeroMenuWnd.m_Self == null || ( !HeroMenuWnd.m_Self.gameObject.activeInHierarchy ||  _GAMEDATA_<uint, _HERODATA_>.GetData( MainScreen.self.m_HeroWnd.m_SelectHero.uXID ).uCost != 0 ) )
                            yield return null;
                        break;
                    }
                    case 3: {
                        while ( HeroRankUpWnd.m_Self == null || !HeroRankUpWnd.m_Self.gameObject.activeInHierarchy )
                            yield return null;
                        break;
                    }
                }
                break;
            }
            default:
                yield return null;
                break;
        }
        // Reached after any wait ends. The null argument stands in for the button sender that
        // NextPlay ignores.
        NextPlay( null );
    }

    /// <summary>
    /// Both the Next button and the end of WaitToNextPlay arrive here. The sender argument is
    /// unused.
    /// </summary>
    private void NextPlay(GameObject Obj) {
        NewHandWnd.m_Self.Play();
    }

    /// <summary>
    /// Builds the mask from pClickArea read as "x,y,width,height". The rect's top-left is at (x,
    /// y), and it extends down by the height and right by the width.
    /// </summary>
    private void SetBlack() {
        // The split runs before the empty check, but Temp is only read when the string is not
        // empty.
        string[] Temp = m_NewHandData.pClickArea.Split( new char[1] { ',' } );
        float Posx = 0f, Posy = 0f, Width = 0f, Height = 0f;
        // With an empty string all four values stay 0, which gives a zero-size click area at the
        // origin.
        if ( m_NewHandData.pClickArea != string.Empty ) {
            // A part that fails to parse yields 0 for that value, because TryParse sets its out
            // value to 0 on failure.
            float.TryParse( Temp[0], out Posx );
            float.TryParse( Temp[1], out Posy );
            float.TryParse( Temp[2], out Width );
            float.TryParse( Temp[3], out Height );
        }
        m_ClickArea.transform.localPosition = new Vector3( Posx, Posy, -20 );
        m_ClickArea.transform.localScale = new Vector3( Width, Height, 1 );

        // Worked example for "-100,200,150,80". The up mask sits at (-100,200) with height
        // 640-200=440. The down mask sits at (-100,120) with height 640+200-80=760. The left mask
        // has width 640-100=540. The right mask sits at x 50 with width 640+100-150=590.
        m_UpBlackFram.transform.localPosition = new Vector3( Posx, Posy, 0 );
        // The up, down and right masks clamp a negative size to 0.
        m_UpBlackFram.transform.localScale = new Vector3( Width, (640 - Posy > 0) ? (640 - Posy) : 0, 1 );

        m_DownBlackFram.transform.localPosition = new Vector3( Posx, Posy - Height, 0 );
        m_DownBlackFram.transform.localScale = new Vector3( Width, ( 640 + Posy - Height > 0 ) ? ( 640 + Posy - Height ) : 0, 1 );

        m_LeftBlackFram.transform.localPosition = new Vector3( Posx, 0, 0 );
        m_LeftBlackFram.transform.localScale = new Vector3( 640 + Posx, 1280, 1 );

        m_RightBlackFram.transform.localPosition = new Vector3( Posx + Width, 0, 0 );
        m_RightBlackFram.transform.localScale = new Vector3( ( 640 - Posx - Width > 0 ) ? ( 640 - Posx - Width ) : 0, 1280, 1 );

        // The speak object moves when the rect's bottom edge (Posy - Height) is below -420. For
        // example, "0,-300,100,200" gives -500, which moves it to y 1000; "0,200,100,80" gives
        // 120, which keeps it at the origin.
        SpeakObj.transform.localPosition = ( Posy - Height < -420 ) ? new Vector3( 0, 1000, 0 ) : Vector3.zero;
    }
}
