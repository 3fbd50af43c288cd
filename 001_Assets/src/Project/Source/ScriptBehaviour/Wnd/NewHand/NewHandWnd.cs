/*
 * Runs a tutorial sequence: ShowNewHand creates or reuses a single window, takes one step group
 * from the _NEWHAND_.Group table and walks its keys from smallest to largest. Each Play call
 * starts WaitNext. WaitNext may first hide every player and wait on battle or window state, or
 * jump the index. It then hands the step to the picture, talk, click-box or battle player and
 * advances. Play is re-entered from the Next button and from the picture player's callback. Once
 * the index passes the last key, ModifyFlag records completion locally and on the server, the end
 * callback runs and the window destroys itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;

/// <summary>
/// The four player components and m_NextBtn are not assigned in this class. WaitNext toggles them
/// so that usually at most one player is visible at a time.
/// </summary>
public class NewHandWnd : MonoBehaviour
{
    /// <summary>
    /// Holds the single live instance. ShowNewHand creates it on demand and AddTouchBox reads it.
    /// After the window destroys itself this still refers to the destroyed object, which Unity's
    /// null comparison treats as null, so the next ShowNewHand loads a fresh one.
    /// </summary>
    public static NewHandWnd m_Self;

    //调用显示接口
    public static void ShowNewHand(uint uGroupID, EndDo EndDo = null)
    {
        // Reuses the existing window if there is one; otherwise it loads the prefab, parents it
        // under the main screen and activates it.
        if (m_Self == null)
        {
            m_Self = GData.dataLoadManager.LoadObject("NewHandWnd", "ResGUI/NewHandWnd/").GetComponent<NewHandWnd>();
            m_Self.transform.parent = MainScreen.self.transform;
            // The world position is set after parenting, so the z of -1500 is not relative to the
            // parent.
            m_Self.transform.position = new Vector3(0f, 0f, -1500f);
            NGUITools.SetActive(m_Self.gameObject, true);
        }

        // These are set on every call and the end callback is replaced, so a second call while a
        // group is running takes over the same window.
        MainScreen.self.m_NewHandWnd = m_Self;
        m_Self.m_EndDo = EndDo;
        // The talk player is reset before the group lookup, so even an unknown group ID leaves it
        // reinitialised.
        m_Self.m_TalkPlayer.Init();
        if (_NEWHAND_.Group.ContainsKey(uGroupID) == true)
        {
            m_Self.m_Group = _NEWHAND_.Group[uGroupID];
        }
        else
        {
            // An unknown group ID returns here with the window created but nothing played and
            // m_Group left as it was.
            return;
        }

        // SortedList keys are ascending, so these are its first and last keys; with keys 1 to 12
        // the walk starts at 1 and ends after 12. An empty group makes Min throw
        // InvalidOperationException.
        m_Self.m_uPlayIndex = m_Self.m_Group.Min(r => r.Key);
        m_Self.m_uPlayIndexMax = m_Self.m_Group.Max(r => r.Key);

        m_Self.Play();
    }

    /// <summary>
    /// Touch boxes loaded by AddTouchBox, kept so OnDisable can destroy them.
    /// </summary>
    private List<GameObject> m_TouchBoxList = new List<GameObject>();
    /// <summary>
    /// Signature of the callback run once the group has finished and its flag has been written.
    /// </summary>
    public delegate void EndDo();

    /// <summary>
    /// Steps of the current group keyed by play index. Keys need not be contiguous, but WaitNext
    /// only advances when the current key exists.
    /// </summary>
    public SortedList<uint, _NEWHAND_> m_Group;

    public TalkPlayer m_TalkPlayer;
    public PicPlayer m_PicPlayer;
    public ClickBoxPlayer m_ClickBoxPlayer;
    public OnlyForBattle m_OnlyForBattle;

    /// <summary>
    /// Key of the next step to play; incremented after each played step and may be redirected by
    /// HeroWnd_2 order 1.
    /// </summary>
    public uint m_uPlayIndex;
    public uint m_uPlayIndexMax;
    public GameObject m_NextBtn;
    public EndDo m_EndDo;

    private void Start()
    {
        // PlaySelf only adapts NGUI's click signature, which passes the clicked GameObject, to
        // Play.
        UIEventListener.Get(m_NextBtn).onClick = PlaySelf;
    }

    public void PlaySelf(GameObject Obj)
    {
        Play();
    }

    public void Play()
    {
        // Past the last key, the group is complete.
        if (m_uPlayIndex > m_uPlayIndexMax)
        {
            //执行结束修改标志位
            ModifyFlag();
            
            //调用结束回调
            if (m_EndDo != null)
            {
                // The callback runs after the flag is written, so it already sees the updated
                // lFlag.
                m_EndDo();
            }

            // Re-checked because the callback may have called ShowNewHand, which resets the index
            // to a new group's first key and plays it; in that case the window is kept.
            if (m_uPlayIndex > m_uPlayIndexMax)
            {
                // Destroying the object also disables it, so OnDisable removes the touch boxes.
                DestroyImmediate(this.gameObject);
            }
            return;
        }

        // Ignored while talk or click-box content is still playing, so a Next click mid-line does
        // not skip a step; the picture player is not checked.
        if (CanNext() == true)
        {
            StartCoroutine(WaitNext());
        }
    }

    /// <summary>
    /// Works in two phases for the current key. A pre-step chosen by group and uOrder may hide
    /// every player and poll outside state frame by frame, or move m_uPlayIndex. A play phase then
    /// shows the step by PlayType and increments the index. The play phase reads m_uPlayIndex after
    /// the pre-step, so a redirected index plays its target at once.
    /// </summary>
    private IEnumerator WaitNext()
    {
        // uGroup is stored numerically and cast to the enum for matching.
        switch ((_NEWHAND_.GROUP)m_Group[m_uPlayIndex].uGroup)
        {
            case _NEWHAND_.GROUP.MainWnd:
                switch(m_Group[m_uPlayIndex].uOrder)
                {
                    case 5:
                        m_NextBtn.SetActive(false);
                        m_PicPlayer.gameObject.SetActive(false);
                        m_TalkPlayer.gameObject.SetActive(false);
                        m_ClickBoxPlayer.gameObject.SetActive(false);
                        m_OnlyForBattle.gameObject.SetActive(false);
                        // Waits until the battle preload window is gone.
                        while (MainScreen.self.m_BattlePreLoadWnd != null)
                        {
                            // yield return null resumes every frame even while timeScale is 0, so
                            // these waits keep polling.
                            yield return null;
                        }
                        break;
                    case 13:
                        // Battle steps set timeScale to 1 so the battle runs while the tutorial is
                        // hidden, then to 0 to freeze it once the wait ends.
                        Time.timeScale = 1f;
                        m_NextBtn.SetActive(false);
                        m_PicPlayer.gameObject.SetActive(false);
                        m_TalkPlayer.gameObject.SetActive(false);
                        m_ClickBoxPlayer.gameObject.SetActive(false);
                        m_OnlyForBattle.gameObject.SetActive(false);
                        // The loop ends only when the wave ID modulo 100 matches and
                        // m_bNewHandStop is true; a wave ID of 102 gives 2 and ends this wait once
                        // the stop flag is raised.
                        while (MainScreen.self.m_BattleWnd.m_BattleAction.m_uWaveID % 100 != 2 || 
                            MainScreen.self.m_BattleWnd.m_bNewHandStop == false)
                        {
                            yield return null;
                        }
                        Time.timeScale = 0f;
                        break;
                    case 21:
                        Time.timeScale = 1f;
                        // Clearing the stop flag first keeps a true value left over from the
                        // previous wait from ending this one straight away; orders 13 and 24 do
                        // not clear it.
                        MainScreen.self.m_BattleWnd.m_bNewHandStop = false;
                        m_NextBtn.SetActive(false);
                        m_PicPlayer.gameObject.SetActive(false);
                        m_TalkPlayer.gameObject.SetActive(false);
                        m_ClickBoxPlayer.gameObject.SetActive(false);
                        m_OnlyForBattle.gameObject.SetActive(false);
                        while (MainScreen.self.m_BattleWnd.m_BattleAction.m_uWaveID % 100 != 2 ||
                            MainScreen.self.m_BattleWnd.m_bNewHandStop == false)
                        {
                            yield return null;
                        }
                        Time.timeScale = 0f;
                        break;
                    case 24:
                        Time.timeScale = 1f;
                        m_NextBtn.SetActive(false);
                        m_PicPlayer.gameObject.SetActive(false);
                        m_TalkPlayer.gameObject.SetActive(false);
                        m_ClickBoxPlayer.gameObject.SetActive(false);
                        m_OnlyForBattle.gameObject.SetActive(false);
                        // Same wait as above, but for a wave remainder of 3.
                        while (MainScreen.self.m_BattleWnd.m_BattleAction.m_uWaveID % 100 != 3 ||
                            MainScreen.self.m_BattleWnd.m_bNewHandStop == false)
                        {
                            yield return null;
                        }
                        Time.timeScale = 0f;
                        break;
                    case 27:
                        Time.timeScale = 1f;
                        MainScreen.self.m_BattleWnd.m_bNewHandStop = false;
                        m_NextBtn.SetActive(false);
                        m_PicPlayer.gameObject.SetActive(false);
                        m_TalkPlayer.gameObject.SetActive(false);
                        m_ClickBoxPlayer.gameObject.SetActive(false);
                        m_OnlyForBattle.gameObject.SetActive(false);
                        while (MainScreen.self.m_BattleWnd.m_BattleAction.m_uWaveID % 100 != 3 ||
                            MainScreen.self.m_BattleWnd.m_bNewHandStop == false)
                        {
                            yield return null;
                        }
                        Time.timeScale = 0f;
                        break;
                    case 30:
                        Time.timeScale = 1f;
                        MainScreen.self.m_BattleWnd.m_bNewHandStop = false;
                        m_NextBtn.SetActive(false);
                        m_PicPlayer.gameObject.SetActive(false);
                        m_TalkPlayer.gameObject.SetActive(false);
                        m_ClickBoxPlayer.gameObject.SetActive(false);
                        m_OnlyForBattle.gameObject.SetActive(false);
                        // Orders 30 and 34 wait for a wave remainder of 4, and order 37 waits for
                        // 5.
                        while (MainScreen.self.m_BattleWnd.m_BattleAction.m_uWaveID % 100 != 4 ||
                            MainScreen.self.m_BattleWnd.m_bNewHandStop == false)
                        {
                            yield return null;
                        }
                        Time.timeScale = 0f;
                        
                        break;
                    case 34:
                        Time.timeScale = 1f;
                        MainScreen.self.m_BattleWnd.m_bNewHandStop = false;
                        m_NextBtn.SetActive(false);
                        m_PicPlayer.gameObject.SetActive(false);
                        m_TalkPlayer.gameObject.SetActive(false);
                        m_ClickBoxPlayer.gameObject.SetActive(false);
                        m_OnlyForBattle.gameObject.SetActive(false);
                        while (MainScreen.self.m_BattleWnd.m_BattleAction.m_uWaveID % 100 != 4 ||
                            MainScreen.self.m_BattleWnd.m_bNewHandStop == false)
                        {
                            yield return null;
                        }
                        Time.timeScale = 0f;
                        break;
                    case 37:
                        Time.timeScale = 1f;
                        MainScreen.self.m_BattleWnd.m_bNewHandStop = false;
                        m_NextBtn.SetActive(false);
                        m_PicPlayer.gameObject.SetActive(false);
                        m_TalkPlayer.gameObject.SetActive(false);
                        m_ClickBoxPlayer.gameObject.SetActive(false);
                        m_OnlyForBattle.gameObject.SetActive(false);
                        while (MainScreen.self.m_BattleWnd.m_BattleAction.m_uWaveID % 100 != 5 ||
                            MainScreen.self.m_BattleWnd.m_bNewHandStop == false)
                        {
                            yield return null;
                        }
                        Time.timeScale = 0f;
                        break;
                }
                break;
            case _NEWHAND_.GROUP.DrawCardWnd_2:
                // The wait step is order 17 for these countries and order 19 for every other
                // country.
                if (GData.GetCountry() == GameMainObject.Country.CH ||
                    GData.GetCountry() == GameMainObject.Country.CHT ||
                    GData.GetCountry() == GameMainObject.Country.CHL ||
                    GData.GetCountry() == GameMainObject.Country.JP ||
                    GData.GetCountry() == GameMainObject.Country.JPT)
                {
                    switch (m_Group[m_uPlayIndex].uOrder)
                    {
                        case 17:
                            m_NextBtn.SetActive(false);
                            m_PicPlayer.gameObject.SetActive(false);
                            m_TalkPlayer.gameObject.SetActive(false);
                            m_ClickBoxPlayer.gameObject.SetActive(false);
                            m_OnlyForBattle.gameObject.SetActive(false);
                            // Waits while the draw animation exists and no NewHeroWnd is open;
                            // either the animation ending or NewHeroWnd opening ends the wait.
                            while (MainScreen.self.m_DrawCardWnd.m_DrawCardAnim != null &&
                                GeneralWnd<NewHeroWnd>.m_Self == null)
                            {
                                yield return null;
                            }
                            break;
                    }
                }
                else
                {
                    switch (m_Group[m_uPlayIndex].uOrder)
                    {
                        case 19:
                            m_NextBtn.SetActive(false);
                            m_PicPlayer.gameObject.SetActive(false);
                            m_TalkPlayer.gameObject.SetActive(false);
                            m_ClickBoxPlayer.gameObject.SetActive(false);
                            m_OnlyForBattle.gameObject.SetActive(false);
                            while (MainScreen.self.m_DrawCardWnd.m_DrawCardAnim != null && 
                                GeneralWnd<NewHeroWnd>.m_Self == null)
                            {
                                yield return null;
                            }
                            break;
                    }
                }                
                break;
            case _NEWHAND_.GROUP.HeroWnd_2:
                switch (m_Group[m_uPlayIndex].uOrder)
                {
                    case 1:
                        // Looks up heroes 1003, 1001 and 1002 in that order and uses the first one
                        // the player owns.
                        TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA tempDBHeroData = GData.PlayerParams.FindHero(1003);
                        if (tempDBHeroData == null)
                        {
                            tempDBHeroData = GData.PlayerParams.FindHero(1001);
                            if (tempDBHeroData == null)
                            {
                                tempDBHeroData = GData.PlayerParams.FindHero(1002);
                            }
                        }
                        if (tempDBHeroData == null)
                        {
                            // No such hero owned, so the index jumps to key 11.
                            m_uPlayIndex = 11;
                            break;
                        }
                        // If the player already holds the rank-up present item, the index stays
                        // unchanged and the current step plays normally.
                        if (GData.PlayerParams.FindItem(_NEWHAND_.RankUpPresentItemID) != null)
                        {
                            break;
                        }
                        _HERODATA_ tempHeroData = _GAMEDATA_<uint, _HERODATA_>.GetData(tempDBHeroData.uXID);
                        if (tempHeroData == null)
                        {
                            m_uPlayIndex = 11;
                            break;
                        }
                        // Defaults to key 5 and drops to 11 when any required rank-up item falls
                        // short; item IDs missing from the item table are skipped. For example,
                        // required counts 3 and 2 against owned counts 3 and 1 send the index to
                        // 11.
                        m_uPlayIndex = 5;
                        for (int i = 0; i < tempHeroData.uRankUpItems.Length; i++)
                        {
                            if (_GAMEDATA_<uint, _ITEMDATA_>.GetData(tempHeroData.uRankUpItems[i]) == null)
                            {
                                continue;
                            }
                            TELRELIN.Network.Protocols.GameClient.GameServer.DB_ITEM_DATA tempDBItemData = GData.PlayerParams.FindItem(tempHeroData.uRankUpItems[i]);
                            if (tempDBItemData == null || tempDBItemData.uNum < tempHeroData.nRankUpItemNum[i])
                            {
                                m_uPlayIndex = 11;
                                // This break leaves only the for loop, so the first shortage
                                // decides the result.
                                break;
                            }
                        }
                        break;
                    case 5:
                        m_NextBtn.SetActive(false);
                        m_PicPlayer.gameObject.SetActive(false);
                        m_TalkPlayer.gameObject.SetActive(false);
                        m_ClickBoxPlayer.gameObject.SetActive(false);
                        m_OnlyForBattle.gameObject.SetActive(false);
                        // Waits first for an AlertWnd to appear and then for it to close, so the
                        // step follows one full alert.
                        while (GeneralWnd<AlertWnd>.m_Self == null)
                        {
                            yield return null;
                        }
                        while (GeneralWnd<AlertWnd>.m_Self != null)
                        {
                            yield return null;
                        }
                        break;
                    case 10:
                        m_NextBtn.SetActive(false);
                        m_PicPlayer.gameObject.SetActive(false);
                        m_TalkPlayer.gameObject.SetActive(false);
                        m_ClickBoxPlayer.gameObject.SetActive(false);
                        m_OnlyForBattle.gameObject.SetActive(false);
                        // Waits while the rank-up window is open and still showing its animation
                        // text or playing its animation; a closed window ends the wait at once.
                        while (GeneralWnd<HeroRankUpWnd>.m_Self != null
                            && (GeneralWnd<HeroRankUpWnd>.m_Self.m_AnimTextParent.gameObject.activeInHierarchy ||
							GeneralWnd<HeroRankUpWnd>.m_Self.m_bPlayAnim))
                        {
                            yield return null;
                        }
                        break;
                    default:
                        // Any other order in this group waits one frame before playing.
                        yield return null;
                        break;
                }
                break;
            case _NEWHAND_.GROUP.MeltingPot_2:
                switch (m_Group[m_uPlayIndex].uOrder)
                {
                    case 10:
                        m_NextBtn.SetActive(false);
                        m_PicPlayer.gameObject.SetActive(false);
                        m_TalkPlayer.gameObject.SetActive(false);
                        m_ClickBoxPlayer.gameObject.SetActive(false);
                        m_OnlyForBattle.gameObject.SetActive(false);
                        // Waits until section 1 of the melting-pot window is hidden.
                        while (MainScreen.self.m_MeltingPotWnd.m_Section[1].gameObject.activeSelf == true)
                        {
                            yield return null;
                        }
                        break;
                }
                break;
            case _NEWHAND_.GROUP.ESTMainQuestWnd:
                switch (m_Group[m_uPlayIndex].uOrder)
                {
                    case 2:
                        // These steps open a screen and go on without waiting.
                        MainScreen.self.OpenMainWnd();
                        break;
                }
                break;
            case _NEWHAND_.GROUP.ESTHeroLevelUpWnd:
                switch (m_Group[m_uPlayIndex].uOrder)
                {
                    case 2:
                        MainScreen.self.OpenHeroWnd();
                        break;
                }
                break;
            case _NEWHAND_.GROUP.ESTHeroRankUpWnd:
                switch (m_Group[m_uPlayIndex].uOrder)
                {
                    case 2:
                        MainScreen.self.OpenHeroWnd();
                        break;
                }
                break;
        }
        // If the key is absent, nothing is shown and the index is not advanced.
        if (m_Group.ContainsKey(m_uPlayIndex))
        {
            switch (m_Group[m_uPlayIndex].PlayType)
            {
                case _NEWHAND_.PLAY_TYPE.PicPlay:
                    {
                        // The Next button is shown for picture, talk and click-box steps and
                        // hidden for battle steps.
                        m_NextBtn.SetActive(true);
                        m_OnlyForBattle.gameObject.SetActive(false);
                        m_ClickBoxPlayer.gameObject.SetActive(false);
                        m_TalkPlayer.gameObject.SetActive(false);

                        // Only the picture player is given Play as a callback, so it can move to
                        // the next step by itself.
                        m_PicPlayer.Play(m_Group[m_uPlayIndex], Play);
                    }
                    break;
                case _NEWHAND_.PLAY_TYPE.TalkPlay:
                    {
                        m_NextBtn.SetActive(true);
                        m_OnlyForBattle.gameObject.SetActive(false);
                        m_ClickBoxPlayer.gameObject.SetActive(false);
                        m_PicPlayer.gameObject.SetActive(false);

                        m_TalkPlayer.Play(m_Group[m_uPlayIndex]);
                    }
                    break;
                case _NEWHAND_.PLAY_TYPE.ClickBoxPlay:
                    {
                        m_NextBtn.SetActive(true);
                        m_OnlyForBattle.gameObject.SetActive(false);
                        m_PicPlayer.gameObject.SetActive(false);
                        m_TalkPlayer.gameObject.SetActive(false);

                        m_ClickBoxPlayer.Play(m_Group[m_uPlayIndex]);
                    }
                    break;
                case _NEWHAND_.PLAY_TYPE.OnlyForBattle:
                    {
                        m_NextBtn.SetActive(false);
                        m_PicPlayer.gameObject.SetActive(false);
                        m_TalkPlayer.gameObject.SetActive(false);
                        m_ClickBoxPlayer.gameObject.SetActive(false);

                        m_OnlyForBattle.Play(m_Group[m_uPlayIndex]);
                    }
                    break;
            }
            m_uPlayIndex++;
        }
        yield break;
    }

    /// <summary>
    /// Picks the completion bit from the group of the last step and writes it into the local lFlag
    /// and into the packet's add field, then posts C2M_ModifyFlag. Each listed group has its own
    /// power of two, from 2 up to 1L &lt;&lt; 37.
    /// </summary>
    private void ModifyFlag()
    {
        TELRELIN.Network.Protocols.GameClient.GameServer.C2M_ModifyFlag tempPack = new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_ModifyFlag();
        switch ((_NEWHAND_.GROUP)m_Group[m_uPlayIndexMax].uGroup)
        {
            case _NEWHAND_.GROUP.Quest:
                tempPack.add = 2;
				GData.PlayerParams.m_SelfData.lFlag |= 2;
                break;
            case _NEWHAND_.GROUP.LevelUp:
                tempPack.add = 4;
			    GData.PlayerParams.m_SelfData.lFlag |= 4;
                break;
            case _NEWHAND_.GROUP.MainWnd:
                // MainWnd sets no bit; it restores timeScale, which battle steps may have left at
                // 0. The packet is then posted with add left unset.
                Time.timeScale = 1f;
                break;
            case _NEWHAND_.GROUP.DrawCardWnd:
                tempPack.add = 8;
			    GData.PlayerParams.m_SelfData.lFlag |= 8;
                break;
            case _NEWHAND_.GROUP.HeroWnd:
                tempPack.add = 16;
			    GData.PlayerParams.m_SelfData.lFlag |= 16;
                break;
            case _NEWHAND_.GROUP.RankUp:
                tempPack.add = 32;
			    GData.PlayerParams.m_SelfData.lFlag |= 32;
                break;
            case _NEWHAND_.GROUP.MeltingPot:
                tempPack.add = 64;
			    GData.PlayerParams.m_SelfData.lFlag |= 64;
                break;
            case _NEWHAND_.GROUP.Wait0:
                tempPack.add = 128;
			    GData.PlayerParams.m_SelfData.lFlag |= 128;
                break;
            case _NEWHAND_.GROUP.Wait1:
                tempPack.add = 256;
			    GData.PlayerParams.m_SelfData.lFlag |= 256;
                break;
            case _NEWHAND_.GROUP.Wait2:
                tempPack.add = 512;
			    GData.PlayerParams.m_SelfData.lFlag |= 512;
                break;
            case _NEWHAND_.GROUP.Wait3:
                tempPack.add = 1024;
			    GData.PlayerParams.m_SelfData.lFlag |= 1024;
                break;
            case _NEWHAND_.GROUP.Wait4:
                tempPack.add = 2048;
			    GData.PlayerParams.m_SelfData.lFlag |= 2048;
                break;
            case _NEWHAND_.GROUP.Wait5:
                tempPack.add = 4096;
			    GData.PlayerParams.m_SelfData.lFlag |= 4096;
                break;
            case _NEWHAND_.GROUP._1002_Formation:
                tempPack.add = 8192;
			    GData.PlayerParams.m_SelfData.lFlag |= 8192;
                break;
            case _NEWHAND_.GROUP._1002_QieCuo:
                tempPack.add = 16384;
			    GData.PlayerParams.m_SelfData.lFlag |= 16384;
                break;
            case _NEWHAND_.GROUP.DrawCardWnd_1:
                tempPack.add = 32768;
			    GData.PlayerParams.m_SelfData.lFlag |= 32768;
                break;
            case _NEWHAND_.GROUP.HeroWnd_1:
                tempPack.add = 65536;
			    GData.PlayerParams.m_SelfData.lFlag |= 65536;
                break;
            case _NEWHAND_.GROUP.Formation:
                tempPack.add = 131072;
			    GData.PlayerParams.m_SelfData.lFlag |= 131072;
                break;
            case _NEWHAND_.GROUP.Wait6:
                tempPack.add = 262144;
			    GData.PlayerParams.m_SelfData.lFlag |= 262144;
                break;
            case _NEWHAND_.GROUP.Wait7:
                tempPack.add = 524288;
			    GData.PlayerParams.m_SelfData.lFlag |= 524288;
                break;
            case _NEWHAND_.GROUP.Wait8:
                tempPack.add = 1048576;
			    GData.PlayerParams.m_SelfData.lFlag |= 1048576;
                break;
            case _NEWHAND_.GROUP.EquipStrength:
                tempPack.add = 2097152;
			    GData.PlayerParams.m_SelfData.lFlag |= 2097152;
                break;
            case _NEWHAND_.GROUP.BuyHSP:
                tempPack.add = 4194304;
			    GData.PlayerParams.m_SelfData.lFlag |= 4194304;
                break;
            case _NEWHAND_.GROUP.NameIMG:
                tempPack.add = 8388608;
			    GData.PlayerParams.m_SelfData.lFlag |= 8388608;
                break;
            case _NEWHAND_.GROUP.NameIMG1:
                tempPack.add = 16777216;
			    GData.PlayerParams.m_SelfData.lFlag |= 16777216;
                break;
            case _NEWHAND_.GROUP.Wait9:
                tempPack.add = 33554432;
			    GData.PlayerParams.m_SelfData.lFlag |= 33554432;
                break;
            case _NEWHAND_.GROUP.Wait10:
                tempPack.add = 67108864;
			    GData.PlayerParams.m_SelfData.lFlag |= 67108864;
                break;
            case _NEWHAND_.GROUP.Wait11:
                tempPack.add = 134217728;
			    GData.PlayerParams.m_SelfData.lFlag |= 134217728;
                break;
            case _NEWHAND_.GROUP.WaitSceonClear:
                tempPack.add = 268435456;
			    GData.PlayerParams.m_SelfData.lFlag |= 268435456;
                break;
            case _NEWHAND_.GROUP.WaitOver:
                tempPack.add = 536870912;
			    GData.PlayerParams.m_SelfData.lFlag |= 536870912;
                break;
            case _NEWHAND_.GROUP.MainWnd1:
                tempPack.add = 1073741824;
			    GData.PlayerParams.m_SelfData.lFlag |= 1073741824;
                break;
            case _NEWHAND_.GROUP.Wait12:
                // Bits from 31 up use a long shift. As an int, 1 << 31 is negative, and 1 << 32
                // gives 1 because C# masks an int shift count to five bits.
                tempPack.add = (1L << 31);
			    GData.PlayerParams.m_SelfData.lFlag |= (1L << 31);
                break;
            case _NEWHAND_.GROUP.Wait13:
                tempPack.add = (1L << 32);
			    GData.PlayerParams.m_SelfData.lFlag |= (1L << 32);
                break;
            case _NEWHAND_.GROUP.Wait14:
                tempPack.add = (1L << 33);
			    GData.PlayerParams.m_SelfData.lFlag |= (1L << 33);
                break;
            case _NEWHAND_.GROUP.DrawCardWnd_2:
                tempPack.add = (1L << 34);
			    GData.PlayerParams.m_SelfData.lFlag |= (1L << 34);
                break;
			case _NEWHAND_.GROUP.Wait16:
                tempPack.add = (1L << 35);
			    GData.PlayerParams.m_SelfData.lFlag |= (1L << 35);
                break;
            case _NEWHAND_.GROUP.HeroWnd_2:
                tempPack.add = (1L << 36);
			    GData.PlayerParams.m_SelfData.lFlag |= (1L << 36);
                break;
            case _NEWHAND_.GROUP.MeltingPot_2:
                tempPack.add = (1L << 37);
			    GData.PlayerParams.m_SelfData.lFlag |= (1L << 37);
                break;
            case _NEWHAND_.GROUP.ESTMainQuestWnd:
                // These groups count completions on the device instead. GetInt returns 0 for a
                // missing key, so the first completion stores 1. The packet is still posted with
                // add unset.
                int tempESTSNewHandQuestTimes = PlayerPrefs.GetInt("ESTSNewHandQuestTimes");
                PlayerPrefs.SetInt("ESTSNewHandQuestTimes", tempESTSNewHandQuestTimes + 1);
                break;
            case _NEWHAND_.GROUP.ESTHeroLevelUpWnd:
                int tempESTSNewHandLevelUpTimes = PlayerPrefs.GetInt("ESTSNewHandLevelUpTimes");
                PlayerPrefs.SetInt("ESTSNewHandLevelUpTimes", tempESTSNewHandLevelUpTimes + 1);
                break;
            case _NEWHAND_.GROUP.ESTHeroRankUpWnd:
                int tempESTSNewHandRankUpTimes = PlayerPrefs.GetInt("ESTSNewHandRankUpTimes");
                PlayerPrefs.SetInt("ESTSNewHandRankUpTimes", tempESTSNewHandRankUpTimes + 1);
                break;
            default:
                // Groups not listed here post nothing.
                return;
        }

        TELRELIN.NetworkTasks.NetworkTask.PostPacket(tempPack);
    }

    public bool CanNext()
    {
        // Both flags are read directly from the players on each call.
        return m_TalkPlayer.m_bIsPlaying == false && m_ClickBoxPlayer.m_bIsPlaying == false;
    }
    
    public static void AddTouchBox(Transform parent, Vector3 localPos, Vector3 localScale)
    {
        // Requires m_Self to exist, so ShowNewHand must have run first.
        GameObject tempTouchBox = GData.dataLoadManager.LoadObject("TouchBox", "ResGUI/NewHandWnd");
        tempTouchBox.transform.parent = parent;
        tempTouchBox.transform.localPosition = localPos;
        tempTouchBox.transform.localScale = localScale;
        tempTouchBox.SetActive(true);
        // Tracked so that OnDisable can destroy the box even though it is parented elsewhere.
        m_Self.m_TouchBoxList.Add(tempTouchBox);
    }
    private void OnDisable()
    {
        // Runs when the window is disabled or destroyed and destroys every tracked touch box,
        // wherever it was parented.
        foreach (GameObject touchBox in m_TouchBoxList)
        {
            DestroyImmediate(touchBox.gameObject);
        }
    }
}
