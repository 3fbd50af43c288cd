/*
 * Keeps a back-button history of UI windows and undoes one step each time the back button is
 * pressed. AddWnd pushes a pair made of the window being left (parent) and the window just opened
 * (child) onto two parallel lists, and also appends both to a history list. PlayBack, hooked to
 * the button click in Start, pops the newest pair. It then calls PlayBackInner twice: first to
 * close the child, then to re-show or reopen the parent, mostly through MainScreen fields and
 * GeneralWnd singletons. The button is visible only while pairs remain, and UnloadUnuse reads the
 * history, which only ClearWnd empties.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// 返回操作
/// </summary>
public class BackKeys : MonoBehaviour
{
	public static BackKeys self;
	
	/// <summary>
	/// Clicking this button runs PlayBack, and its GameObject is shown or hidden as pairs are added
	/// and removed, so it must be assigned before Start or AddWnd run.
	/// </summary>
	public UIButton m_BackBtn;
    /// <summary>
    /// Start swaps this sprite's icon according to the country setting.
    /// </summary>
    public UISprite m_BackPic;

    /// <summary>
    /// The members are in numbered blocks that start at 1, 1001, 2001, 3001, 4001, 5001 and 6001. A
    /// member without an explicit value takes the previous value plus one, so the last block runs
    /// on through NULL: for example, QUEST_LIST_WND is 6001 and WORKSHOP_MENU_WND is 6007.
    /// Inserting a member shifts the numbers of every later member in its block.
    /// </summary>
    public enum BackBtnType
	{
		// Main相关
		MAIN_WND = 1,            // 主界面
        DAILY_GIFT_WND,          // 每次任务 UI
        ADVENTURE_WND,           // 冒险 UI
        WORKSHOP_WND,            // 工房界面
		CHANGE_MAIN_HERO_WND,	//更换代表结果
        WEEKLY_GIFT_WND,		// 周奖励界面

		// 1001 MAP相关
		MAP_WND_LIST = 1001,
		MAP_AREA_WND,
		MAP_WND,
		MAP_WND_NOW,
		TEAM_EDIT_WND,
		PVP_WND,
		PVP_WND_EDIT_MYTEAM,
		PVP_WND_EDIT_BATTLE_TEAM,
		PVP_WND_SHOP,
		PVP_WND_REVIEW,
        PVE_WND,                         // PVE战界面
        PVE_CHOOSE_GUILDMEMBER_WND,      // PVE选择公会成员上阵界面
        PVE_EDITTEAM_WND,                // PVE布阵界面
        PVE_SELECTHERO_WND,              // PVE选择英雄界面
        PVE_SHOP_WND,                    // PVE Shop界面

        // 2001 HERO ~~
        HERO_WND = 2001,
        HERO_MENU_WND,
        HERO_LEVEL_UP_WND,
        HERO_TACTIC_WND,
        HERO_REINFORCE_WND,
        HERO_REINFORCE_INNER_WND,
        HERO_MELTING_POT_WND,
        HERO_RANK_UP_WND,
        HERO_SELL_HERO_WND,
        HERO_SORT_WND,
        HERO_EXPLODE_WND,
        EQUIP_WND,
        EQUIP_UPGRADE_WND,
        EQUIP_CHANGE_WND,

        // 3001 SHOP ~~
        SHOP_WND = 3001,
        DRAW_CARD_WND,
        DRAW_CARD_ANIM,
        DRAW_CARD_ANIM_INNER,
        BUY_SHOP_WND,
        SELECT_NUM_WND,
        RECOVER_AP_WND,
        DRAW_CARD_MENU,
        BUY_POINT_WND,
		CHARM_SHOP_WND,
        SHOP_STREET_WND,
        // 4001 REWARD ~~
        REWARD_WND = 4001,
        
        // 5001 ALert ~~
        ALERT_HERO_SELECT = 5001,
        FRIEND_SELECT,
        ITEM_SELECT,
        
        // 6001 QUEST ~~
        QUEST_LIST_WND = 6001,
        QUEST_WND,
        QUEST_WND_QUEST_TIP,
        QUEST_WND_ITEM_TIP,
        EVENTBOOKWND,
        EVENTBOOK_MAIN_DATA,

        WORKSHOP_MENU_WND,
        
        MAIL_WND,
        MAIL_WND_READ_OBJ,
        MAIL_WND_WRITE_OBJ,
        
        VIENTIANEBOOK_WND,
        RANDOMSHOP_WND,
		COLLECTIONHERO_WND,
		VIENTIANEBOOKLittleTitle_WND,
		RANKINGBOARD_WND,
		RANKINGSORT_WND,
		ALLRANKING_WND,
        SOCIAL_WND,
        SOCIAL_MENU_WND,        // social menu界面
        GUILD_WND,              // 公会
        GUILD_MEMBER_WND,       // 公会
        GUILD_MONEY_TREE_WND,   // 公会
        GUILD_WORKSHOP_WND,     // 公会
        GUILD_WORKSHOP_MENU_WND,// 公会
        GUILD_WORKSHOP_ITEM_WND,// 公会
        FRIEND_WND,             // 友人
        FRIEND_DATA_TIP_BY_FRIEND_WND,              // 友人
        FRIEND_DATA_TIP_BY_INVITE_FRIEND_BATTLE_WND,// 友人
        GUILD_LIST_WND,
		ITEM_MENU,
        ITEM_DATA_WND,
		EQUIP_DATA_WND,
        ITEM_TIP_WND,
        ANNOUNCE_WND,           // 告示板
        VARIOUS_INFO_WND,
        SYSTEM_SETTING_LIST,    // 系统设定
        SYSTEM_SETTING_WND,     // 系统设定
        HELP_WND,               // 帮助
        BATTLE_MENU,            // 战斗菜单
        BATTLE_HELP,            // 战斗菜单

        /// <summary>
        /// NULL is what GetChildType and GetParentype return on an empty stack, and it is used as a
        /// placeholder parent. PlayBackInner has no case for it, so popping it does nothing.
        /// </summary>
        NULL

	
	};

	/// <summary>
	/// m_parentList and m_childList are parallel stacks: index i of each comes from the same AddWnd
	/// call, and pops always take the last index. GetCount, GetChildType, GetParentype and PlayBack
	/// decide emptiness from the parent list's count.
	/// </summary>
	private List<BackBtnType> m_parentList = new List<BackBtnType>();
	private List<BackBtnType> m_childList = new List<BackBtnType>();
	/// <summary>
	/// Gets two entries per AddWnd, parent then child. RemoveOneWnd and PlayBack never shrink it
	/// and only ClearWnd empties it, so it holds every type pushed since the last clear, even after
	/// those pairs were popped.
	/// </summary>
	private List<BackBtnType> m_RecordList = new List<BackBtnType>();

	/// <summary>
	/// Uses +=, so every extra registration of PlayBack on the same button adds another call per
	/// click.
	/// </summary>
	void Start()
	{
		UIEventListener.Get(m_BackBtn.gameObject).onClick += PlayBack;
        // A country that is not listed leaves the sprite as it was set up in the scene.
        switch (GData.GetCountry())
        {
            case GameMainObject.Country.FY:
            case GameMainObject.Country.TW:
            case GameMainObject.Country.TWT:
            case GameMainObject.Country.CH:
            case GameMainObject.Country.CHT:
            case GameMainObject.Country.CHL:
                m_BackPic.SetIconEx("m_BackPic", "ui_common01", "ResDATA/ATLAS/", true);
                break;
            case GameMainObject.Country.JP:
            case GameMainObject.Country.JPT:
                m_BackPic.SetIconEx("m_BackPic_JP", "ui_common01", "ResDATA/ATLAS/", true);
                break;
        }
    }

	/// <summary>
	/// Nothing is checked for duplicates: pushing the same pair twice makes two entries, and it
	/// takes two back presses to undo them. Example: AddWnd(MAIN_WND, HERO_WND) and then
	/// AddWnd(HERO_WND, HERO_MENU_WND) leave parents [MAIN_WND, HERO_WND], children [HERO_WND,
	/// HERO_MENU_WND] and four history entries.
	/// </summary>
	public void AddWnd(BackBtnType parentWnd, BackBtnType childWnd)
	{
		m_parentList.Add(parentWnd);
		m_childList.Add(childWnd);
		m_RecordList.Add(parentWnd);
		m_RecordList.Add(childWnd);
		m_BackBtn.gameObject.SetActive(true);
	}
	// 用不用销毁父和子
	public bool UnloadUnuse()
	{
		// The checks run in order and the first match decides. If the invite-friend tip appears
		// anywhere in the history, the result is false even when HERO_WND or MAP_WND were also
		// pushed. Next, HERO_WND or MAP_WND anywhere in the history gives true.
		if (m_RecordList.Contains(BackBtnType.FRIEND_DATA_TIP_BY_INVITE_FRIEND_BATTLE_WND))
			return false;

		if (m_RecordList.Contains(BackBtnType.HERO_WND))
		{
			return true;
		}

		if (m_RecordList.Contains(BackBtnType.MAP_WND))
		{
			return true;
		}

		// Integer division turns the history count into the number of AddWnd calls since the last
		// clear. Four entries give 4/2 = 2 and return true, even if one of those pairs has since
		// been popped. Two entries give 1, so the result then depends on whether two pairs are
		// still stacked.
		if (m_RecordList.Count / 2 >= 2 || m_parentList.Count >= 2)
		{
			return true;
		}

		return false;		
	}

	/// <summary>
	/// Drops the newest pair without calling PlayBackInner, so no window is closed or re-shown and
	/// the history keeps the entries. A caller uses this when it has already handled the windows
	/// itself.
	/// </summary>
	public void RemoveOneWnd()
	{
		if (m_parentList.Count > 0)
			m_parentList.RemoveAt(m_parentList.Count - 1);
		
		if (m_childList.Count > 0)
			m_childList.RemoveAt(m_childList.Count - 1);

		// Visibility here follows the child count, while PlayBack uses the parent count. Both
		// lists change together, so they match as long as pairs come only from AddWnd.
		m_BackBtn.gameObject.SetActive(m_childList.Count >= 1 ? true : false);
	}

	/// <summary>
	/// This is the only place the history empties, and it is what makes UnloadUnuse fall back to
	/// false.
	/// </summary>
	public void ClearWnd()
	{
		m_parentList.Clear();
		m_childList.Clear();
		m_RecordList.Clear();

		m_BackBtn.gameObject.SetActive(false);
	}

	/// <summary>
	/// Gives the number of pairs still stacked, not the history length.
	/// </summary>
	public int GetCount()
	{
		return m_parentList.Count;
	}

	/// <summary>
	/// Reads the newest child without popping it. The emptiness test uses the parent list, which is
	/// the same length as the child list.
	/// </summary>
	public BackBtnType GetChildType()
	{
		if (m_parentList.Count <= 0)
			return BackBtnType.NULL;

		return m_childList[m_childList.Count - 1];
	}

	public BackBtnType GetParentype()
	{
		if (m_parentList.Count <= 0)
			return BackBtnType.NULL;

		return m_parentList[m_parentList.Count - 1];
	}

	/// <summary>
	/// The GameObject parameter matches NGUI's click delegate, so this method serves as the click
	/// handler and can also be called from code with null, as PlayBackInner does for HERO_MENU_WND.
	/// </summary>
	public void PlayBack(GameObject go = null)
	{
		// While a network connect task object exists, the press is ignored and the stack stays
		// unchanged, so nothing is lost and the user can press again later.
		if (TELRELIN.NetworkTasks.NetworkTask.m_Connecting != null)
		{
			return;
		}

		if (m_parentList.Count <= 0)
		{
			return;
		}
		// Points at the newest pair, which is the same index in both lists. Example: with two
		// pairs, index is 1.
		int index = m_parentList.Count - 1;

		if (index < 0)
			return;
		
		bool isChildSucceed = false;
		bool isParentSucceed = false;

		BackBtnType childBtnType = BackBtnType.NULL;
		BackBtnType parentBtnType = BackBtnType.NULL; 

		// Both entries are removed before any window code runs. If PlayBackInner calls PlayBack
		// again, that call therefore sees the next older pair instead of the one being handled.
		if (m_childList.Count > index)
		{ 
			childBtnType = m_childList[index];
			m_childList.RemoveAt(index);
			isChildSucceed = true;
		}

		if (m_parentList.Count > index)
		{
			parentBtnType = m_parentList[index];
			m_parentList.RemoveAt(index);
			isParentSucceed = true;
		}

		// 子先开
		if (isChildSucceed)
			PlayBackInner(childBtnType, false);

		if (isParentSucceed)
			PlayBackInner(parentBtnType, true);

		// This is checked after PlayBackInner, because some cases (WEEKLY_GIFT_WND,
		// QUEST_LIST_WND) push a new pair while showing, which keeps the button visible.
		m_BackBtn.gameObject.SetActive(m_parentList.Count > 0 ? true : false);
	}

	/// <summary>
	/// A false bShow means the window is being left, and true means it is being returned to. The
	/// usual pattern is: on show, call ObjShow on the existing instance or open a new one through
	/// MainScreen; on hide, destroy it. Types with no case here, such as NULL, SHOP_WND,
	/// REWARD_WND, QUEST_WND_ITEM_TIP and GUILD_LIST_WND, do nothing.
	/// </summary>
	private void PlayBackInner(BackBtnType btnType, bool bShow)
	{
		switch (btnType)
		{
			case BackBtnType.MAIN_WND:
				{
					// The main window is opened only when it is missing and must be shown.
					// Otherwise the existing instance gets ObjShow(bShow), so leaving it hides it
					// instead of destroying it.
					if (MainScreen.self.m_MainWnd == null && bShow == true)
						MainScreen.self.OpenMainWnd(null);
					else
						MainScreen.self.m_MainWnd.ObjShow(bShow);
				}
				break;
			case BackBtnType.DAILY_GIFT_WND:
				{
					if (bShow)
					{
						if (MainScreen.self.m_DailyGiftWnd != null)
						{
							MainScreen.self.m_DailyGiftWnd.ObjShow(true);
						}
						else
						{
							MainScreen.self.OpenDailyGiftWnd();
						}
					}
					else
					{
						if (MainScreen.self.m_DailyGiftWnd != null)
						{
							// DestroyImmediate removes the window at once. The next show then
							// finds the field null, since Unity compares a destroyed object equal
							// to null, and goes through OpenDailyGiftWnd.
							Object.DestroyImmediate(MainScreen.self.m_DailyGiftWnd.gameObject);
						}
					}
				}
				break;
			case BackBtnType.ADVENTURE_WND:
				{
					if (bShow)
					{
						if (MainScreen.self.m_AdvantureWnd != null)
						{
							MainScreen.self.m_AdvantureWnd.ObjShow(true);
						}
						else
						{
                            // When the window is missing, it is reopened with this GameObject as
                            // the sender, as WORKSHOP_WND does below.
                            MainScreen.self.OpenAdvantureWnd(this.gameObject);
                        }
					}
					else
					{
						if (MainScreen.self.m_AdvantureWnd != null)
						{
							Object.DestroyImmediate(MainScreen.self.m_AdvantureWnd.gameObject);
						}
					}
				}
				break;

            case BackBtnType.WORKSHOP_WND:
                {
                    if (bShow)
                    {
                        if (MainScreen.self.m_WorkShopWnd != null)
                        {
                            MainScreen.self.m_WorkShopWnd.ObjShow(true);
                        }
                        else
                        {
                            MainScreen.self.OpenWorkShopWnd(this.gameObject);
                        }
                    }
                    else
                    {
                        if (MainScreen.self.m_WorkShopWnd != null)
                        {
                            Object.DestroyImmediate(MainScreen.self.m_WorkShopWnd.gameObject);
                        }
                    }
                }
                break;
			case BackBtnType.CHANGE_MAIN_HERO_WND:
				{
					if(bShow)
					{
						if(MainScreen.self.m_ChangeMainHeroWnd != null)
						{
							MainScreen.self.m_ChangeMainHeroWnd.ObjShow(true);
						}
						else
						{
                            // A missing hero-change window is not reopened through MainScreen. The
                            // return path goes through BtnMenuWnd.GetGuildData instead.
                            BtnMenuWnd.GetGuildData(this.gameObject);
                        }
					}
					else
					{
						if(MainScreen.self.m_ChangeMainHeroWnd != null)
						{
							Object.DestroyImmediate(MainScreen.self.m_ChangeMainHeroWnd.gameObject);
						}
					}
				}
				break;
            case BackBtnType.WEEKLY_GIFT_WND:
                {
                    if (bShow)
                    {
                        // Returning to the weekly gift window does not show it. Instead it pushes
                        // a new pair with a NULL parent, so the next back press destroys the
                        // weekly window and the NULL parent does nothing.
                        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.NULL, BackKeys.BackBtnType.WEEKLY_GIFT_WND);
                    }
                    else
                    {
                        GeneralWnd<WeeklyGiftWnd>.DestroyWnd();
                    }
                }
                break;
			case BackBtnType.HERO_WND:
				{
					if (bShow)
					{
						if (MainScreen.self.m_HeroWnd != null)
						{
							MainScreen.self.m_HeroWnd.ObjShow(true);
						}
						else
						{
							MainScreen.self.OpenHeroWnd(null);
						}
					}
					else
					{
						if (MainScreen.self.m_HeroWnd != null)
						{
							Object.DestroyImmediate(MainScreen.self.m_HeroWnd.gameObject);
						}
					}
				}
				break;
			case BackBtnType.MAP_WND_LIST:
				{
					if (bShow)
					{
						if (GeneralWnd<MapWnd>.m_Self != null)
						{
							// When MapWnd exists, it is switched back to its first page and its
							// hero and edit button are refreshed. The title and background are
							// changed with a fixed title id.
							GeneralWnd<MapWnd>.m_Self.ShowPage1();
							GeneralWnd<MapWnd>.m_Self.SetHero();
							GeneralWnd<MapWnd>.m_Self.m_EditBtn.SetActive(true);
							MainScreen.self.ChangeTitleAndBg(507, "MapTitleBG", "mainscreen_bg", "ui01");
						}
						else
						{
							// When MapWnd is missing, the static page is set to 1 before opening.
							// MAP_AREA_WND does the same with 2.
							MapWnd.m_NowPage = 1;
							MainScreen.self.OpenMapWndInner();
						}						
					}
				}
				break;
			case BackBtnType.MAP_AREA_WND:
				{
					if(bShow)
					{
						if (GeneralWnd<MapWnd>.m_Self != null)
						{
							// Leaving the area page does nothing: the empty else means hides are
							// not handled for the map pages.
							GeneralWnd<MapWnd>.m_Self.ShowPage2(false);
						}
						else
						{
							MapWnd.m_NowPage = 2;
							MainScreen.self.OpenMapWndInner();
						}
					}
					else
					{
					}
				}
				break;
			case BackBtnType.MAP_WND:
				{
					if (bShow)
					{
						// MapWnd is always rebuilt here, even when it exists. It is destroyed, the
						// page is set to 0, it is reopened, and ShowPage3 is called with the
						// stored area id. This requires OpenMapWndInner to set m_Self before it
						// returns, or the next line reads null.
						if (GeneralWnd<MapWnd>.m_Self != null)
						{
                            GeneralWnd<MapWnd>.DestroyWnd();
						}	
						
						MapWnd.m_NowPage = 0;
                        MainScreen.self.OpenMapWndInner();
						GeneralWnd<MapWnd>.m_Self.ShowPage3(MapWnd.m_uAreaID, true);
					}
					else
					{
					}
				}
				break;
			case BackBtnType.MAP_WND_NOW:
				{
					if (bShow)
					{
						if (GeneralWnd<MapWnd>.m_Self != null)
						{
							GeneralWnd<MapWnd>.DestroyWnd();
						}

						// A remembered page of 3 is rebuilt the same way as MAP_WND. Any other
						// page value is reopened as it stands.
						if (MapWnd.m_NowPage == 3)
						{
							MapWnd.m_NowPage = 0;
							MainScreen.self.OpenMapWndInner();
							GeneralWnd<MapWnd>.m_Self.ShowPage3(MapWnd.m_uAreaID, true);
						}
						else
						{
							MainScreen.self.OpenMapWndInner();
						}
					}
					else
					{
					}
				}
				break;
			case BackBtnType.TEAM_EDIT_WND:
				{
					if(bShow)
					{
						// Returning always calls OpenTeamEditWnd, with no check for an existing
						// instance.
						MainScreen.self.OpenTeamEditWnd();
					}
					else
					{
                        GeneralWnd<EditTeamWnd>.DestroyWnd();
					}
				}
				break;
			case BackBtnType.PVP_WND:
				{
					// Leaving PvP closes its window and hides its object only while MapWnd and its
					// PvP window both exist. Returning to it only resets the title and background.
					if(!bShow)
					{
						if (GeneralWnd<MapWnd>.m_Self != null)
						{
							if(GeneralWnd<MapWnd>.m_Self.m_PvPWnd != null)
							{
								GeneralWnd<MapWnd>.m_Self.m_PvPWnd.ClosePvPWnd();
								GeneralWnd<MapWnd>.m_Self.m_PvPWndObj.SetActive(false);
							}
                            
						}
					}
					else
					{
						MainScreen.self.ChangeTitleAndBg(8201, "MapTitleBG" , "mainscreen_bg" , "ui01");
					}
				}
				break;
			case BackBtnType.PVP_WND_EDIT_MYTEAM:
				{
					// The three PvP sub-views below are handled only when left, each through its
					// own close call on the PvP window.
					if(!bShow)
					{
						if (GeneralWnd<MapWnd>.m_Self != null)
						{
							if(GeneralWnd<MapWnd>.m_Self.m_PvPWnd != null)
							{
								GeneralWnd<MapWnd>.m_Self.m_PvPWnd.CloseAndSaveTeam();
							}
						}
					}
				}
				break;
			case BackBtnType.PVP_WND_EDIT_BATTLE_TEAM:
				{
					if(!bShow)
					{
						if (GeneralWnd<MapWnd>.m_Self != null)
						{
							if(GeneralWnd<MapWnd>.m_Self.m_PvPWnd != null)
							{
								GeneralWnd<MapWnd>.m_Self.m_PvPWnd.CloseBattleTeam();
							}
						}
					}
				}
				break;
			case BackBtnType.PVP_WND_SHOP:
				{
					if(bShow)
					{
						// Only an instance that still exists is re-shown. A destroyed shop is not
						// reopened here.
						if(GeneralWnd<PvPShopWnd>.m_Self != null)
						{
							GeneralWnd<PvPShopWnd>.m_Self.ObjShow(true);
							GeneralWnd<PvPShopWnd>.m_Self.gameObject.SetActive(true);
						}
					}
					else
					{
                        GeneralWnd<PvPShopWnd>.DestroyWnd();
					}
				}
				break;
			case BackBtnType.PVP_WND_REVIEW:
				{
					if(!bShow)
					{
						if (GeneralWnd<MapWnd>.m_Self != null)
						{
							if(GeneralWnd<MapWnd>.m_Self.m_PvPWnd != null)
							{
								GeneralWnd<MapWnd>.m_Self.m_PvPWnd.CloseBattleReveiw();
							}
						}
					}
				}
				break;
            case BackBtnType.PVE_WND:
                {
                    // Leaving PvE destroys it and opens the map, passing MainScreen's main menu
                    // entry at index 1.
                    if(!bShow)
                    {
                        GeneralWnd<PvEWnd>.DestroyWnd();
                        MainScreen.self.OpenMapWnd(MainScreen.self.m_MainMenu[1].gameObject);
                    }
                }
                break;
            case BackBtnType.PVE_CHOOSE_GUILDMEMBER_WND:
                {
                    // Leaving a PvE sub-view steps PvE back one level: guild member choice returns
                    // to the PvE main view, team edit closes, and hero selection returns to team
                    // edit.
                    if (!bShow)
                    {
                        if (GeneralWnd<PvEWnd>.m_Self != null)
                        {
                            GeneralWnd<PvEWnd>.m_Self.OpenPvEMainWnd();
                        }
                    }
                }
                break;
            case BackBtnType.PVE_EDITTEAM_WND:
                {
                    if (!bShow)
                    {
                        if (GeneralWnd<PvEWnd>.m_Self != null)
                        {
                            GeneralWnd<PvEWnd>.m_Self.ClosePvEEditWnd();
                        }
                    }
                }
                break;
            case BackBtnType.PVE_SELECTHERO_WND:
                {
                    if (!bShow)
                    {
                        if (GeneralWnd<PvEWnd>.m_Self != null)
                        {
                            GeneralWnd<PvEWnd>.m_Self.OpenPvEEditTeamWnd();
                        }
                    }
                }
                break;
            case BackBtnType.PVE_SHOP_WND:
                {
                    if (bShow)
                    {
                        if (GeneralWnd<PvEShopWnd>.m_Self != null)
                        {
                            GeneralWnd<PvEShopWnd>.m_Self.ObjShow(true);
                            GeneralWnd<PvEShopWnd>.m_Self.gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        GeneralWnd<PvEShopWnd>.DestroyWnd();
                    }
                }
                break;
            case BackBtnType.HERO_MENU_WND:
                {
					if (bShow)
					{
						// Before restoring the hero menu, this checks that the hero stored in
						// HeroMenuWnd.m_HeroDBData is still in the player's hero data.
						if (GeneralWnd<HeroMenuWnd>.m_Self != null) // 已经存在 则显示出来
						{
							if (GData.PlayerParams.m_HeroDatas.ContainsKey(HeroMenuWnd.m_HeroDBData.lUniqID))
							{
								MainScreen.self.ChangeTitleAndBg(503, "mainscreen_title_red", "mainscreen_bg", "ui01");
								GeneralWnd<HeroMenuWnd>.m_Self.ObjShow(true);
							}
							else
							{
								// If the hero is gone, the menu is skipped by popping the next
								// older pair through a nested PlayBack, and return prevents the
								// title change. If the stack is empty by then, nothing is shown.
								PlayBack(null);
								return;
							}
						}
						else // 不存在 则打开
						{
							// 不在英雄ID表里 则返回
							if (!GData.PlayerParams.m_HeroDatas.ContainsKey(HeroMenuWnd.m_HeroDBData.lUniqID))
							{
								PlayBack(null);
								return;
							}
							// Both branches set the same title before showing or opening the menu.
							MainScreen.self.ChangeTitleAndBg(503, "mainscreen_title_red", "mainscreen_bg", "ui01"); 
							MainScreen.self.OpenHeroMenuWnd(HeroMenuWnd.m_HeroDBData);
						}
					}
					else
					{
						GeneralWnd<HeroMenuWnd>.DestroyWnd();
					}
                }
                break;
            case BackBtnType.HERO_LEVEL_UP_WND:
                {
                    if (bShow)
                    {
                        if (GeneralWnd<HeroLevelUpWnd>.m_Self != null)
                        {
                            GeneralWnd<HeroLevelUpWnd>.m_Self.UpdateValue();
                            GeneralWnd<HeroLevelUpWnd>.m_Self.gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        GeneralWnd<HeroLevelUpWnd>.DestroyWnd();
                    }
                }
                break;
            case BackBtnType.EQUIP_WND:
                {
                    if (bShow)
                    {
                        if (GeneralWnd<EquipWnd>.m_Self != null)
                        {
                            GeneralWnd<EquipWnd>.m_Self.ObjShow(true);
                            GeneralWnd<EquipWnd>.m_Self.gameObject.SetActive(true);
                            // The restored equip window is moved back to x = 0 while keeping its y
                            // and z, for example (320, 15, 0) becomes (0, 15, 0).
                            GeneralWnd<EquipWnd>.m_Self.transform.localPosition = new Vector3(0.0f, GeneralWnd<EquipWnd>.m_Self.transform.localPosition.y, GeneralWnd<EquipWnd>.m_Self.transform.localPosition.z);
                            
                        }
                    }
                    else
                    {
                        GeneralWnd<EquipWnd>.DestroyWnd();
                       
                    }
                }
                break;
            case BackBtnType.EQUIP_CHANGE_WND:
                {
                    if (bShow)
                    {
                        if (GeneralWnd<EquipChangeWnd>.m_Self != null)
                        {
                            GeneralWnd<EquipChangeWnd>.m_Self.ObjShow(true);
                            GeneralWnd<EquipChangeWnd>.m_Self.gameObject.SetActive(true);

                        }
                    }
                    else
                    {
                        GeneralWnd<EquipChangeWnd>.DestroyWnd();

                    }
                }
                break;

            case BackBtnType.EQUIP_UPGRADE_WND:
                {
                    if (bShow)
                    {
                        if (GeneralWnd<EquipUpgradeWnd>.m_Self != null)
                        {
                            GeneralWnd<EquipUpgradeWnd>.m_Self.ObjShow(true);
                            GeneralWnd<EquipUpgradeWnd>.m_Self.gameObject.SetActive(true);

                        }
                    }
                    else
                    {
                        GeneralWnd<EquipUpgradeWnd>.DestroyWnd();

                    }
                }
                break;
            // These four types are known to the stack but do nothing in either direction, so only
            // their partner in the pair is acted on.
            case BackBtnType.HERO_TACTIC_WND:
                break;
            case BackBtnType.HERO_REINFORCE_WND:
                break;
            case BackBtnType.HERO_REINFORCE_INNER_WND:
                break;
            case BackKeys.BackBtnType.HERO_MELTING_POT_WND:
                {
                    // An existing melting pot window is destroyed when left or re-shown when
                    // returned to. A missing one is opened only when returned to.
                    if (MainScreen.self.m_MeltingPotWnd != null)
                    {
                        if (!bShow)
                        {
                            Object.DestroyImmediate(MainScreen.self.m_MeltingPotWnd.gameObject);
                        }
                        else
                        {
                            MainScreen.self.m_MeltingPotWnd.ObjShow(true);
                        }
                    }
                    else if (bShow)
                    {
                        MainScreen.self.OpenMeltingPotWnd();
                    }
                }
                break;
            case BackKeys.BackBtnType.HERO_RANK_UP_WND:
                {
                    if (bShow)
                    {
                        if (GeneralWnd<HeroRankUpWnd>.m_Self != null)
                        {
                            GeneralWnd<HeroRankUpWnd>.m_Self.ObjShow(true);
                        }
                    }
                    else
                    {
                        GeneralWnd<HeroRankUpWnd>.DestroyWnd();
                    }
                }
                break;
            case BackKeys.BackBtnType.HERO_EXPLODE_WND:
                {
                    if (bShow)
                    {
                        if (GeneralWnd<ExplodeWnd>.m_Self != null)
                        {
                            GeneralWnd<ExplodeWnd>.m_Self.ObjShow(true);
                        }
                    }
                    else
                    {
                        GeneralWnd<ExplodeWnd>.DestroyWnd();
                    }
                }
                break;
            case BackKeys.BackBtnType.HERO_SELL_HERO_WND:
                break;
            case BackKeys.BackBtnType.HERO_SORT_WND:
                {
                    // This runs in both directions and calls ClickLabelTip(null) on every
                    // hero-select widget that currently exists. The hero list's own selector is
                    // skipped while a rank-up, melting pot or explode window is open, because
                    // those have their own selectors handled below.
                    if (MainScreen.self.m_HeroWnd != null &&
                        GeneralWnd<HeroRankUpWnd>.m_Self == null &&
                       MainScreen.self.m_MeltingPotWnd == null &&
                        GeneralWnd<ExplodeWnd>.m_Self == null &&
                        MainScreen.self.m_HeroWnd.m_HeroSelectWnd != null)
                    {
                        MainScreen.self.m_HeroWnd.m_HeroSelectWnd.ClickLabelTip(null);
                    }
                    if (GeneralWnd<EditTeamWnd>.m_Self != null &&
                        GeneralWnd<EditTeamWnd>.m_Self.m_AlertHeroSelectWnd != null &&
                        GeneralWnd<EditTeamWnd>.m_Self.m_AlertHeroSelectWnd.m_HeroSelectWnd != null)
                    {
                        GeneralWnd<EditTeamWnd>.m_Self.m_AlertHeroSelectWnd.m_HeroSelectWnd.ClickLabelTip(null);
                    }
                    if (MainScreen.self.m_AdvantureWnd != null &&
                        MainScreen.self.m_AdvantureWnd.m_SelectHeroWnd != null &&
                        MainScreen.self.m_AdvantureWnd.m_SelectHeroWnd.m_HeroSelectWnd != null)
                    {
                        MainScreen.self.m_AdvantureWnd.m_SelectHeroWnd.m_HeroSelectWnd.ClickLabelTip(null);
                    }
                    if (MainScreen.self.m_ChangeMainHeroWnd != null &&
                        MainScreen.self.m_ChangeMainHeroWnd.m_SelectHeroWnd != null &&
                        MainScreen.self.m_ChangeMainHeroWnd.m_SelectHeroWnd.m_HeroSelectWnd != null)
                    {
                        MainScreen.self.m_ChangeMainHeroWnd.m_SelectHeroWnd.m_HeroSelectWnd.ClickLabelTip(null);
                    }
                    if (MainScreen.self.m_MeltingPotWnd != null && 
                        MainScreen.self.m_MeltingPotWnd.m_SelectWnd != null &&
                        MainScreen.self.m_MeltingPotWnd.m_SelectWnd.m_HeroSelectWnd != null)
                    {
                        MainScreen.self.m_MeltingPotWnd.m_SelectWnd.m_HeroSelectWnd.ClickLabelTip(null);
                    }
                    if (GeneralWnd<HeroRankUpWnd>.m_Self != null &&
                        GeneralWnd<HeroRankUpWnd>.m_Self.m_SelectWnd != null &&
                        GeneralWnd<HeroRankUpWnd>.m_Self.m_SelectWnd.m_HeroSelectWnd != null)
                    {
                        GeneralWnd<HeroRankUpWnd>.m_Self.m_SelectWnd.m_HeroSelectWnd.ClickLabelTip(null);
                    }
                    // The PvP selector is handled only while the PvP window's object is active,
                    // not just when it exists.
                    if (GeneralWnd<MapWnd>.m_Self != null &&
                        GeneralWnd<MapWnd>.m_Self.m_PvPWnd != null &&
                        GeneralWnd<MapWnd>.m_Self.m_PvPWndObj.activeSelf == true &&
                        GeneralWnd<MapWnd>.m_Self.m_PvPWnd.m_AlertHeroSelectWnd != null &&
                        GeneralWnd<MapWnd>.m_Self.m_PvPWnd.m_AlertHeroSelectWnd.m_HeroSelectWnd != null)
                    {
                        GeneralWnd<MapWnd>.m_Self.m_PvPWnd.m_AlertHeroSelectWnd.m_HeroSelectWnd.ClickLabelTip(null);
                    }
                    if (GeneralWnd<ExplodeWnd>.m_Self != null &&
                        GeneralWnd<ExplodeWnd>.m_Self.m_SelectWnd != null &&
                        GeneralWnd<ExplodeWnd>.m_Self.m_SelectWnd.m_HeroSelectWnd != null)
                    {
                        GeneralWnd<ExplodeWnd>.m_Self.m_SelectWnd.m_HeroSelectWnd.ClickLabelTip(null);
                    }
                }
                break;
            case BackKeys.BackBtnType.DRAW_CARD_WND:
                {
                    // An existing draw-card window is re-shown or destroyed. A missing one is
                    // opened only when returned to.
                    if (MainScreen.self.m_DrawCardWnd != null)
                    {
                        if (bShow)
                        {
                            MainScreen.self.m_DrawCardWnd.ObjShow(true);
                        }
                        else
                        {
                            Object.DestroyImmediate(MainScreen.self.m_DrawCardWnd.gameObject);
                        }
                    }
                    else
                    {
                        if (bShow)
                        {
                            MainScreen.self.OpenDrawCardWnd(true);
                        }
                    }
                }
                break;
            case BackKeys.BackBtnType.DRAW_CARD_ANIM:
                {
                    // The animation and its hero detail window are destroyed when left and never
                    // restored.
                    if (DrawCardAnim.self != null && bShow == false)
                    {
                        Object.DestroyImmediate(DrawCardAnim.self.gameObject);
                    }
                }
                break;
            case BackKeys.BackBtnType.DRAW_CARD_ANIM_INNER:
                {
                    if (GeneralWnd<HeroDetailWnd>.m_Self != null && bShow == false)
                    {
                        GeneralWnd<HeroDetailWnd>.DestroyWnd();
                    }
                }
                break;
            case BackKeys.BackBtnType.BUY_SHOP_WND:
                {
                    if (bShow)
                    {
                        if (GeneralWnd<BuyShopWnd>.m_Self != null)
                        {
                            GeneralWnd<BuyShopWnd>.m_Self.ObjShow(true);
                            GeneralWnd<BuyShopWnd>.m_Self.gameObject.SetActive(true);
                        }
                        else
                        {
                            // When the buy shop is missing on return, it goes through
                            // GetPointShopData instead of a direct open.
                            MainScreen.self.GetPointShopData(null);
                        }
                    }
                    else
                    {
                        GeneralWnd<BuyShopWnd>.DestroyWnd();
                    }
                }
                break;
            case BackKeys.BackBtnType.SELECT_NUM_WND:
                {
                    // This runs in both directions: each shop that exists has its select-number
                    // window closed, and any number of shops can be open at once.
                    if (GeneralWnd<BuyShopWnd>.m_Self != null)
                    {
                        GeneralWnd<BuyShopWnd>.m_Self.m_SelectNumWnd.CloseWnd();
                    }
					if (GeneralWnd<CharmShopWnd>.m_Self != null)
                    {
						GeneralWnd<CharmShopWnd>.m_Self.m_SelectNumWnd.CloseWnd();
                    }
                    if (GeneralWnd<RandomShopWnd>.m_Self != null)
                    {
						GeneralWnd<RandomShopWnd>.m_Self.m_SelectNumWnd.CloseWnd();
                    }
                    if (GeneralWnd<PvPShopWnd>.m_Self != null)
                    {
                        GeneralWnd<PvPShopWnd>.m_Self.m_SelectNumWnd.CloseWnd();
                    }
                    if (GeneralWnd<PvEShopWnd>.m_Self != null)
                    {
                        GeneralWnd<PvEShopWnd>.m_Self.m_SelectNumWnd.CloseWnd();
                    }
                }
                break;
            case BackKeys.BackBtnType.RECOVER_AP_WND:
                {
                    // Both instances, the static one and the one on MainScreen, get their tween
                    // played with bShow.
                    if (RecoverApWnd.m_Self != null)
                    {
                        RecoverApWnd.m_Self.m_Tween.Play(bShow);
                    }
                    if (MainScreen.self.m_RecoverApWnd != null)
                    {
                        MainScreen.self.m_RecoverApWnd.m_Tween.Play(bShow);
                    }
                }
                break;
            case BackKeys.BackBtnType.ALERT_HERO_SELECT:
                {
                    // The alert hero selector and the friend and item selectors below are only
                    // destroyed when left, never restored.
                    if (AlertHeroSelectWnd.self != null && bShow == false)
                    {
                        Object.DestroyImmediate(AlertHeroSelectWnd.self.gameObject);
                    }
                }
                break;
            case BackKeys.BackBtnType.FRIEND_SELECT:
                {
                    if (bShow == false)
                    {
                        GeneralWnd<FriendSelectWnd>.DestroyWnd();
                    }
                }
                break;
            case BackKeys.BackBtnType.ITEM_SELECT:
                {
                    if (bShow == false)
                    {
                        GeneralWnd<ItemSelectWnd>.DestroyWnd();
                    }
                }
                break;
            case BackKeys.BackBtnType.QUEST_LIST_WND:
                {
                    if (bShow)
                    {
                        // An existing quest list is re-shown. A missing one is opened and also
                        // re-pushed with MAIN_WND as its parent, so a later back press from the
                        // reopened list returns to the main window.
                        if (MainScreen.self.m_QuestWndList!= null)
                        {
                            MainScreen.self.m_QuestWndList.ObjShow(true);
                        }
                        else
                        {
                            MainScreen.self.OpenQuestListWnd();
                            MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.MAIN_WND, BackKeys.BackBtnType.QUEST_LIST_WND); 
                        }
                    }
                    else
                    {
                        if (MainScreen.self.m_QuestWndList!= null)
                        {
                            Object.DestroyImmediate(MainScreen.self.m_QuestWndList.gameObject);
                        }
                    }
                }
                break;
            case BackKeys.BackBtnType.QUEST_WND:
                {
                    
                    // The quest window is handled only when both the list and the quest window
                    // exist. It is re-shown on return and destroyed when left.
                    if (MainScreen.self.m_QuestWndList != null && MainScreen.self.m_QuestWndList.m_QuestWnd != null)
                    {
                        if (bShow)
                        {
                            MainScreen.self.m_QuestWndList.m_QuestWnd.ObjShow(bShow);
                        }
                        else
                        {
                            Object.DestroyImmediate(MainScreen.self.m_QuestWndList.m_QuestWnd.gameObject);

                        }
                    } 
                }
                break;
            case BackKeys.BackBtnType.QUEST_WND_QUEST_TIP:
                {
                    if (bShow == false)
                    {
                        // The tip is hidden through SetQuestTipPlay rather than destroyed, and
                        // only when both parent windows exist.
                        if (MainScreen.self.m_QuestWndList != null && MainScreen.self.m_QuestWndList.m_QuestWnd != null)
                        {
                            MainScreen.self.m_QuestWndList.m_QuestWnd.SetQuestTipPlay(false, 0.25f);
                        }
                    }
                }
                break;
            case BackKeys.BackBtnType.DRAW_CARD_MENU:
                {
                    // The draw menu is closed in either direction.
                    if (DrawHeroMenuWnd.m_Self != null)
                    { 
                        DrawHeroMenuWnd.m_Self.CloseWnd();
                    }
                }
                break;
            case BackKeys.BackBtnType.BUY_POINT_WND:
                {
                    if (bShow)
                    {
                        if (GeneralWnd<BuyPointWnd>.m_Self != null)
                        {
                            // Only an existing buy-point window is restored, using the
                            // two-argument ObjShow. The window is destroyed when left.
                            GeneralWnd<BuyPointWnd>.m_Self.ObjShow(true, true);
                            GeneralWnd<BuyPointWnd>.m_Self.gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        GeneralWnd<BuyPointWnd>.DestroyWnd();
                    }
                }
                break;
			case BackKeys.BackBtnType.CHARM_SHOP_WND:
				{
					if(bShow)
					{
						if(GeneralWnd<CharmShopWnd>.m_Self != null)
						{
							GeneralWnd<CharmShopWnd>.m_Self.ObjShow(true);
							GeneralWnd<CharmShopWnd>.m_Self.gameObject.SetActive(true);
						}
					}
					else
					{
						GeneralWnd<CharmShopWnd>.DestroyWnd();
					}
				}
				break;
            case BackKeys.BackBtnType.SHOP_STREET_WND:
                {
                    // An existing shop street window is re-shown or destroyed. A missing one is
                    // reopened through OpenShopWnd when returned to.
                    if (GeneralWnd<ShopStreetWnd>.m_Self != null)
                    {
                        if (bShow)
                        {
                            GeneralWnd<ShopStreetWnd>.m_Self.ObjShow(true);
                        }
                        else
                        {
                            Object.DestroyImmediate(GeneralWnd<ShopStreetWnd>.m_Self.gameObject);
                        }
                    }
                    else
                    {
                        if (bShow)
                        {
                            MainScreen.self.OpenShopWnd(null);
                        }
                    }
                }
                break;
            case BackKeys.BackBtnType.EVENTBOOKWND:
                {
                    // Both the event book and its main data view simply follow bShow, so they are
                    // hidden rather than destroyed.
                    if (MainScreen.self.m_QuestWndList != null && MainScreen.self.m_QuestWndList.m_EventBookWnd != null)
                    {
                        MainScreen.self.m_QuestWndList.m_EventBookWnd.ObjShow(bShow);
                    }
                }
                break;
            case BackKeys.BackBtnType.EVENTBOOK_MAIN_DATA:
                {
                    if (MainScreen.self.m_QuestWndList != null && MainScreen.self.m_QuestWndList.m_EventBookWnd != null)
                    {
                        MainScreen.self.m_QuestWndList.m_EventBookWnd.m_MainDataWnd.SetActive(bShow);
                    }
                }
                break;
            case BackKeys.BackBtnType.WORKSHOP_MENU_WND:
                {
                    // Leaving the workshop menu goes through its cancel handler, and only while
                    // the workshop window and its menu exist.
                    if (MainScreen.self.m_WorkShopWnd != null && 
                        MainScreen.self.m_WorkShopWnd.m_WorkShopMenu != null)
                    {
                        if (bShow == false)
                        {
                            MainScreen.self.m_WorkShopWnd.m_WorkShopMenu.OnClickCancel(null);
                        }
                    }
                }
                break;

			// 社交按钮
			case BackKeys.BackBtnType.SOCIAL_WND:
				{
					// An existing social window follows bShow and is only hidden, never destroyed.
					// A missing one is opened only when returned to.
					if (MainScreen.self.m_SocialWnd != null)
					{
						MainScreen.self.m_SocialWnd.ObjShow(bShow);
					}
					else
					{
						if (bShow == true)
							MainScreen.self.OpenSocialWnd(null);
					}
				}
				break;
			case BackKeys.BackBtnType.GUILD_WND:
				{
					if (bShow == true)
					{
						if (GeneralWnd<GuildWnd>.m_Self != null)
						{
							GeneralWnd<GuildWnd>.m_Self.ObjShow(true);
						}
						else
						{
							// A missing guild window can be reopened only through an existing
							// social window. Without one, nothing is shown.
							if (MainScreen.self.m_SocialWnd != null)
								MainScreen.self.m_SocialWnd.OpenGuildWnd();
						}
					}
					else
					{
						GeneralWnd<GuildWnd>.DestroyWnd();
					}
				}
				break;
			case BackKeys.BackBtnType.GUILD_MEMBER_WND:
				{
					// In either direction, these guild sub-views re-show the guild window itself.
					// The sub-view is not closed by this case.
					if (GeneralWnd<GuildWnd>.m_Self != null)
						GeneralWnd<GuildWnd>.m_Self.ObjShow(true);
				}
				break;
			case BackKeys.BackBtnType.GUILD_MONEY_TREE_WND:
				{
					if (GeneralWnd<GuildWnd>.m_Self != null)
						GeneralWnd<GuildWnd>.m_Self.ObjShow(true);
				}
				break;
			case BackKeys.BackBtnType.GUILD_WORKSHOP_WND:
				{
					if (GeneralWnd<GuildWnd>.m_Self != null)
						GeneralWnd<GuildWnd>.m_Self.ObjShow(true);
				}
				break;
			case BackKeys.BackBtnType.GUILD_WORKSHOP_MENU_WND:
				{
					// The guild workshop menu and item view are closed through the guild window's
					// workshop object. They are closed in either direction whenever the guild
					// window exists.
					if (GeneralWnd<GuildWnd>.m_Self != null)
						GeneralWnd<GuildWnd>.m_Self.m_GuildWorkShopWnd.m_GuildWorkShopMenu.OnClickCancel(null);
				}
				break;
			case BackKeys.BackBtnType.GUILD_WORKSHOP_ITEM_WND:
				{
					if (GeneralWnd<GuildWnd>.m_Self != null)
						GeneralWnd<GuildWnd>.m_Self.m_GuildWorkShopWnd.m_GuildWorkShopItemWnd.PlayAnim(false);
				}
				break;
			case BackKeys.BackBtnType.FRIEND_WND:
				{
					// An existing friend window only follows bShow and is never destroyed here.
					if (MainScreen.self.m_FriendWnd != null)
						MainScreen.self.m_FriendWnd.ObjShow(bShow);
					else
					{	
						if (MainScreen.self.m_FriendWnd != null)
						{
							if (!bShow)
							{
								Object.DestroyImmediate(MainScreen.self.m_FriendWnd.gameObject);
							}
						}

					}
				}
				break;
			case BackKeys.BackBtnType.FRIEND_DATA_TIP_BY_FRIEND_WND:
				{
					// The friend data tip is closed only when left and is never restored.
					if (MainScreen.self.m_FriendWnd != null && MainScreen.self.m_FriendWnd.m_FriendDataTip != null)
					{
						if (!bShow)
							MainScreen.self.m_FriendWnd.m_FriendDataTip.CloseFriendDataTip(null);
					}
				}
				break;
			case BackKeys.BackBtnType.FRIEND_DATA_TIP_BY_INVITE_FRIEND_BATTLE_WND:
				{
					if (GeneralWnd<InviteFriendBattleWnd>.m_Self != null)
					{
						// The party selection object is toggled together with the invite window,
						// so both share one visibility.
						GeneralWnd<InviteFriendBattleWnd>.m_Self.ObjShow(bShow);
						GeneralWnd<InviteFriendBattleWnd>.m_Self.m_SelectPartyWnd.SetActive(bShow);
					}
				}
				break;
			case BackKeys.BackBtnType.SOCIAL_MENU_WND:
				{
					// The social menu is closed and destroyed only when left.
					if (SocialMenuWnd.self != null && !bShow)
					{
						SocialMenuWnd.self.CloseAndDestroyWnd();
					}
				}
				break;
            case BackKeys.BackBtnType.ITEM_MENU:
                {
                    if (bShow)
                    {
						if (MainScreen.self.m_ItemMenu != null)
						{
							MainScreen.self.m_ItemMenu.ObjShow(true);
						}
						else
						{
							MainScreen.self.OpenItemMenuWnd(this.gameObject);
						}
                    }
                    else
                    {
                        if (MainScreen.self.m_ItemMenu != null)
                        {
                            // The menu's selected type is saved to PlayerPrefs as an int before
                            // DestroyImmediate, because the menu cannot be read once it is
                            // destroyed.
                            PlayerPrefs.SetInt("ESTSItemSelect", (int)MainScreen.self.m_ItemMenu.m_cSelectType);

                            Object.DestroyImmediate(MainScreen.self.m_ItemMenu.gameObject);
                        }
                    }
                }
                break;
            case BackKeys.BackBtnType.ITEM_DATA_WND:
                {
                    // The data and tip windows below are only destroyed when left. Returning to
                    // them restores nothing.
                    if (bShow)
                    {
                    }
                    else
                    {
						GeneralWnd<ItemDataWnd>.DestroyWnd();
                    }
                }
                break;
			case BackKeys.BackBtnType.EQUIP_DATA_WND:
				{
					if(bShow)
					{
					}
					else
					{
						GeneralWnd<EquipDataWnd>.DestroyWnd();
					}
				}
				break;
            case BackKeys.BackBtnType.ITEM_TIP_WND:
                {
                    if (bShow)
                    {
                    }
                    else
                    {
						GeneralWnd<ItemTipWnd>.DestroyWnd();
                    }
                }
                break;
			case BackKeys.BackBtnType.ANNOUNCE_WND:
				{
					// An existing announce window is re-shown or destroyed. A missing one is
					// reopened with false only when returned to.
					if (MainScreen.self.m_AnnounceWnd != null)
					{
						if(bShow)
						{
							MainScreen.self.m_AnnounceWnd.ObjShow(bShow);
						}
						else
						{	
							Object.DestroyImmediate(MainScreen.self.m_AnnounceWnd.gameObject);
						}
					}
					else
					{
						if (bShow)
							MainScreen.self.OpenAnnounceWnd(false);
					}
				}
				break;
			case BackKeys.BackBtnType.VARIOUS_INFO_WND:
				{
					// When left, this destroys the window's GameObject directly instead of calling
					// GeneralWnd.DestroyWnd.
					if (GeneralWnd<VariousInfoWnd>.m_Self != null)
					{
						if(bShow)
						{
							GeneralWnd<VariousInfoWnd>.m_Self.ObjShow(bShow);
						}
						else
						{
 							Object.DestroyImmediate(GeneralWnd<VariousInfoWnd>.m_Self.gameObject);
						}
					}
					else
					{
						if (bShow)
							MainScreen.self.OpenVariousInfoWnd();
					}
				}
				break;
			case BackKeys.BackBtnType.SYSTEM_SETTING_LIST:
				{
					// An existing setting list is destroyed or re-shown. A missing one is opened
					// with this GameObject as the sender only when returned to.
					if (MainScreen.self.m_SettingList != null)
					{
						if (!bShow)
						{
							Object.DestroyImmediate(MainScreen.self.m_SettingList.gameObject);
						}
						else
						{
							MainScreen.self.m_SettingList.ObjShow(bShow);
						}
					}
					else
					{
						if (bShow)
						MainScreen.self.OpenSettingList(this.gameObject);
					}
				}
				break;
			case BackKeys.BackBtnType.SYSTEM_SETTING_WND:
				{
					// The settings window only follows bShow, so it is hidden rather than
					// destroyed.
					if (SystemSettingWnd.m_Self != null)
						SystemSettingWnd.m_Self.ObjShow(bShow);
				}
				break;
			case BackKeys.BackBtnType.HELP_WND:
				{
					if (bShow)
					{
						// Returning opens help only if none exists, and an existing help window is
						// left untouched. Leaving destroys it.
						if (GeneralWnd<HelpWnd>.m_Self == null)
							MainScreen.self.OpenHelpWnd();
					}
					else
					{
						if (GeneralWnd<HelpWnd>.m_Self != null)
							GeneralWnd<HelpWnd>.DestroyWnd();
					}
				}
				break;
			case BackKeys.BackBtnType.BATTLE_MENU:
				{
					// The battle menu and its help object follow bShow. They are only hidden, and
					// only while they exist.
					if (MainScreen.self.m_BattleWnd.m_BattleMenu != null)
						MainScreen.self.m_BattleWnd.m_BattleMenu.ObjShow(bShow);
				}
				break;
			case BackKeys.BackBtnType.BATTLE_HELP:
				{
					if (MainScreen.self.m_BattleWnd.m_BattleMenu != null &&
						MainScreen.self.m_BattleWnd.m_BattleMenu.m_Help != null)
					{
						MainScreen.self.m_BattleWnd.m_BattleMenu.m_Help.SetActive(bShow);
					}
				}
				break;
            case BackKeys.BackBtnType.MAIL_WND:
                {
                    // The mail window is destroyed when left. Only an existing instance is
                    // re-activated and shown, and a missing one is not reopened.
                    if (MainScreen.self.m_MailWnd != null)
                    {
                        if (bShow == false)
                        {
                            Object.DestroyImmediate(MainScreen.self.m_MailWnd.gameObject);
                        }
                        else
                        {
                            MainScreen.self.m_MailWnd.gameObject.SetActive(true);
                            MainScreen.self.m_MailWnd.ObjShow(true);
                        }
                    }
                }
                break;
            case BackKeys.BackBtnType.MAIL_WND_READ_OBJ:
                {
                    // The read and write views switch through the mail window's own show and hide
                    // methods, in both directions, while the mail window exists.
                    if (MainScreen.self.m_MailWnd != null)
                    {
                        if (bShow)
                        {
                            MainScreen.self.m_MailWnd.ShowMailRead(null);
                        }
                        else
                        {
                            MainScreen.self.m_MailWnd.HideMailRead(null);
                        }
                    }
                }
                break;
            case BackKeys.BackBtnType.MAIL_WND_WRITE_OBJ:
                {
                    if (MainScreen.self.m_MailWnd != null)
                    {
                        if (bShow)
                        {
                            MainScreen.self.m_MailWnd.ShowMailWrite(null);
                        }
                        else
                        {
                            MainScreen.self.m_MailWnd.HideMailWrite(null);
                        }
                    }
                }
                break;
			case BackKeys.BackBtnType.VIENTIANEBOOK_WND:
				{
					// The book and random shop are only destroyed when left, with no restore path.
					if(!bShow)
					{
						GeneralWnd<VientianeBookWnd>.DestroyWnd();
					}
				}
				break;
			case BackBtnType.RANDOMSHOP_WND:
				{
					if(!bShow)
					{
						GeneralWnd<RandomShopWnd>.DestroyWnd();
					}
				}
				break;
			case BackBtnType.COLLECTIONHERO_WND:
				{
					if(!bShow)
					{
						// Leaving these book sub-views calls back into the book window, which
						// returns it to its story data view or its big title view.
						GeneralWnd<VientianeBookWnd>.m_Self.OpenStoryDataWndForBackKeys();
					}
				}
				break;
			case BackBtnType.VIENTIANEBOOKLittleTitle_WND:
				{
					if(!bShow)
					{
						GeneralWnd<VientianeBookWnd>.m_Self.OpenBigTitleForBackKeys();
					}
				}
				break;
			case BackBtnType.RANKINGBOARD_WND:
				{
					if(!bShow)
					{
						// Leaving the ranking views goes through the board window: the board plays
						// its closing animation, the sort view closes, and the full ranking
						// returns to the top-three view.
						GeneralWnd<RankingBoardWnd>.m_Self.PlayAnim(false);
					}
				}
				break;
			case BackBtnType.RANKINGSORT_WND:
				{
					if(!bShow)
					{
						GeneralWnd<RankingBoardWnd>.m_Self.CloseSortRanking();
					}
				}
				break;
			case BackBtnType.ALLRANKING_WND:
				{
					if(!bShow)
					{
						GeneralWnd<RankingBoardWnd>.m_Self.OpenTopThreeWnd();
					}
				}
				break;
        }
    }
}
