/*
 * Shows a battle-loading overlay: four door sprites slide shut, a hero portrait pulses behind them
 * while the caller loads, and then the doors slide open and the window destroys itself. Each
 * Create overload builds the window from a prefab; the map overload takes the portrait from the
 * map's last wave, the other from the player's leader hero. Portrait loading is asynchronous,
 * chaining PlayLoadAnim into PlayLoadAnimEx and possibly PlayLoadAnimEx2, which start the
 * LoadingAnim coroutine. LoadingAnim calls the stored callback once the doors are shut, then waits
 * for both a two-second minimum and a call to PreLoadFinish before reopening.
 */
using System.Collections;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;
using System.Collections.Generic;

public class BattlePreLoadWnd : MonoBehaviour
{
    /// <summary>
    /// Duration in seconds of each door slide; LoadingAnim also uses it as the base alpha of the
    /// pulsing portrait.
    /// </summary>
    public const float        OPEN_CLOSE_DOOR_TIME        = 0.2f;

    public UISprite         m_DoorFrontL;
    public UISprite         m_DoorFrontR;
    public UISprite         m_DoorBackL;
    public UISprite         m_DoorBackR;

    public TweenPosition    m_TP_DoorFrontL;
    public TweenPosition    m_TP_DoorFrontR;
    public TweenPosition    m_TP_DoorBackL;
    public TweenPosition    m_TP_DoorBackR;

    public UISprite         m_BossPic;
    public UISprite         m_BossLightPic;
    public TweenPosition    m_TP_BossPic;
    public UILabel          m_LabelLoading;

    /// <summary>
    /// Invoked once by LoadingAnim with m_obj1, after the doors have closed.
    /// </summary>
    WWWResLoader.LoadResBack    m_callback1;
    object                      m_obj1;

    uint                        m_uMapID;
    /// <summary>
    /// Set only by PreLoadFinish; until it is true, LoadingAnim keeps pulsing and the window is not
    /// destroyed.
    /// </summary>
    bool                        m_bPreLoad;

    void Start()
    {

    }
    void Update()
    {
    }
    /// <summary>
    /// Builds the window without a map ID, so the portrait comes from the leader hero rather than
    /// from wave data.
    /// </summary>
    public static BattlePreLoadWnd Create(
        Transform                   parentTrans, 
        Vector3                     localPos, 
        WWWResLoader.LoadResBack    callback1, 
        object                      obj1
    )
    {
        BattlePreLoadWnd battlePreLoadWnd = GData.dataLoadManager.LoadObject("BattlePreLoadWnd", "ResGUI/BattleWnd/").GetComponent<BattlePreLoadWnd>();

        battlePreLoadWnd.transform.parent       = parentTrans;
        battlePreLoadWnd.transform.localPosition= localPos;
        battlePreLoadWnd.gameObject.SetActive(true);
        
        battlePreLoadWnd.Init(callback1, obj1);

        // Searches the player's heroes for the one whose unique ID equals the main screen's
        // leader. If none matches, no animation starts, so LoadingAnim never runs and callback1 is
        // not called from here.
        DB_HERO_DATA hero = (new List<DB_HERO_DATA>(GData.PlayerParams.m_HeroDatas.Values)).Find(r => r.lUniqID == MainScreen.self.m_lLeaderUniqID);
        if (hero != null)
        {
            _HERODATA_ data = _GAMEDATA_<uint, _HERODATA_>.GetData(hero.uXID);
            battlePreLoadWnd.PlayLoadAnim(hero.uXID);
        }

        return battlePreLoadWnd;
    }
    /// <summary>
    /// Builds the window for a map and shows the boss of that map's final wave.
    /// </summary>
    public static BattlePreLoadWnd Create(
        Transform                   parentTrans,
        Vector3                     localPos,
        uint                        uMapID,
        WWWResLoader.LoadResBack    callback1,
        object                      obj1
    )
    {
        BattlePreLoadWnd battlePreLoadWnd = GData.dataLoadManager.LoadObject("BattlePreLoadWnd", "ResGUI/BattleWnd/").GetComponent<BattlePreLoadWnd>();

        battlePreLoadWnd.transform.parent       = parentTrans;
        battlePreLoadWnd.transform.localPosition= localPos;
        battlePreLoadWnd.gameObject.SetActive(true);

        battlePreLoadWnd.Init(uMapID, callback1, obj1);
        battlePreLoadWnd.PlayLoadAnim();

        return battlePreLoadWnd;
    }
    public void Init(uint uMapID, WWWResLoader.LoadResBack callback1, object obj1)
    {
        m_uMapID = uMapID;
        m_callback1 = callback1;
        m_obj1 = obj1;
    }
    /// <summary>
    /// Leaves m_uMapID unchanged, so this overload is paired with PlayLoadAnim(uint) rather than
    /// the parameterless one.
    /// </summary>
    public void Init(WWWResLoader.LoadResBack callback1, object obj1)
    {
        m_callback1 = callback1;
        m_obj1 = obj1;
    }
    public void PlayLoadAnim()
    {
        // The last entry of the map's wave list is taken as the boss wave; an empty or missing
        // list ends the method with nothing shown.
        uint[] uiData = _WAVEDATA_.GetMapWaves(m_uMapID);
        if (uiData == null || uiData.Length == 0)
        {
            return;
        }
        _WAVEDATA_ WaveData = _GAMEDATA_<uint, _WAVEDATA_>.GetData(uiData[uiData.Length - 1]);
        if (WaveData == null)
        {
            return;
        }

        // The portrait starts at zero scale; PlayLoadAnimEx reads this scale to choose its branch,
        // so it must be set before the load is requested.
        m_BossPic.transform.localScale = new Vector3(0, 0, 1);

        _HERODATA_ HeroData = null;
        // Tries uMainHero1 to uMainHero4 in order and loads the face icon of the first one that
        // has hero data. For example, if only uMainHero2 resolves, its uPicid forms the folder
        // path. If none resolve, nothing is loaded and no animation starts.
        if ((HeroData = _GAMEDATA_<uint, _HERODATA_>.GetData(WaveData.uMainHero1)) != null)
        {
            m_BossPic.LoadAndSetIconEx("large", "face", "ResDATA/MERC/" + HeroData.uPicid + "/", PlayLoadAnimEx, HeroData);
        }
        else if ((HeroData = _GAMEDATA_<uint, _HERODATA_>.GetData(WaveData.uMainHero2)) != null)
        {
            m_BossPic.LoadAndSetIconEx("large", "face", "ResDATA/MERC/" + HeroData.uPicid + "/", PlayLoadAnimEx, HeroData);
        }
        else if ((HeroData = _GAMEDATA_<uint, _HERODATA_>.GetData(WaveData.uMainHero3)) != null)
        {
            m_BossPic.LoadAndSetIconEx("large", "face", "ResDATA/MERC/" + HeroData.uPicid + "/", PlayLoadAnimEx, HeroData);
        }
        else if ((HeroData = _GAMEDATA_<uint, _HERODATA_>.GetData(WaveData.uMainHero4)) != null)
        {
            m_BossPic.LoadAndSetIconEx("large", "face", "ResDATA/MERC/" + HeroData.uPicid + "/", PlayLoadAnimEx, HeroData);
        }
    }
    public void PlayLoadAnim(uint uHeroId)
    {
        m_BossPic.transform.localScale = new Vector3(0, 0, 1);

        _HERODATA_ HeroData = null;
        if ((HeroData = _GAMEDATA_<uint, _HERODATA_>.GetData(uHeroId)) != null)
        {
            m_BossPic.LoadAndSetIconEx("large", "face", "ResDATA/MERC/" + HeroData.uPicid + "/", PlayLoadAnimEx, HeroData);
        }
        else if ((HeroData = _GAMEDATA_<uint, _HERODATA_>.GetData(uHeroId)) != null)
        {
            m_BossPic.LoadAndSetIconEx("large", "face", "ResDATA/MERC/" + HeroData.uPicid + "/", PlayLoadAnimEx, HeroData);
        }
        else if ((HeroData = _GAMEDATA_<uint, _HERODATA_>.GetData(uHeroId)) != null)
        {
            m_BossPic.LoadAndSetIconEx("large", "face", "ResDATA/MERC/" + HeroData.uPicid + "/", PlayLoadAnimEx, HeroData);
        }
        else if ((HeroData = _GAMEDATA_<uint, _HERODATA_>.GetData(uHeroId)) != null)
        {
            m_BossPic.LoadAndSetIconEx("large", "face", "ResDATA/MERC/" + HeroData.uPicid + "/", PlayLoadAnimEx, HeroData);
        }
    }
    /// <summary>
    /// Callback for the face-icon load; obj is the hero data passed to LoadAndSetIconEx.
    /// </summary>
    void PlayLoadAnimEx(object obj)
    {
        _HERODATA_ HeroData = obj as _HERODATA_;
        
        if (obj == null)
        {
            return;
        }

        m_TP_BossPic.transform.localScale = Vector3.one;

        _HEROGROUPDATA_ heroGroupData = _GAMEDATA_<uint, _HEROGROUPDATA_>.GetData(HeroData.uPicid);
        if (heroGroupData != null)
        {
            // A non-zero X scale here means the portrait's scale was changed after PlayLoadAnim
            // zeroed it. The portrait is then anchored top-left and offset from (0, -480) by the
            // group's centre values. Otherwise a second picture is requested, and PlayLoadAnimEx2
            // continues from there.
            if(m_BossPic.transform.localScale.x != 0)
            {
                m_BossPic.pivot = UIWidget.Pivot.TopLeft;
                m_BossPic.transform.localPosition = new Vector3(0, -480, 0) + new Vector3(heroGroupData.nCenterX, heroGroupData.nCenterY, 0);
                // StartCoroutine is given the method name as a string, so renaming LoadingAnim
                // breaks this call without a compile error.
                StartCoroutine("LoadingAnim");
            }
            else
            {
                m_BossPic.LoadAndSetIconEx(heroGroupData.uSDPicID + "w-00", heroGroupData.pPicPath,
                    "ResDATA/MERC_PIC/" + heroGroupData.pPicPath + "/", PlayLoadAnimEx2, HeroData, false, true);
            }
        }
    }
    /// <summary>
    /// Finishes the second-picture path: the portrait is centred at (0, -25) and the tween object
    /// is scaled 2.5 times before the animation starts.
    /// </summary>
    void PlayLoadAnimEx2(object obj)
    {
        m_BossPic.pivot = UIWidget.Pivot.Center;
        m_BossPic.transform.localPosition = new Vector3(0, -25, 0);
        m_TP_BossPic.transform.localScale = new Vector3(2.5f, 2.5f, 2.5f);
        StartCoroutine("LoadingAnim");
    }
    /// <summary>
    /// Closes the doors, pulses the portrait until loading is done, reopens the doors, then
    /// destroys the window.
    /// </summary>
    IEnumerator LoadingAnim()
    {
        m_BossLightPic.transform.localScale = new Vector3(0, 0, 1);
        m_BossPic.transform.localScale = new Vector3(0, 0, 1);

        m_TP_DoorFrontL.Reset();
        m_TP_DoorFrontR.Reset();
        m_TP_DoorBackL.Reset();
        m_TP_DoorBackR.Reset();

        // Each door slides from 360 units off to its side (left negative, right positive) in to
        // the centre.
        m_TP_DoorFrontL.from = new Vector3(-360, 0, 0);
        m_TP_DoorFrontR.from = new Vector3(360, 0, 0);
        m_TP_DoorBackL.from = new Vector3(-360, 0, 0);
        m_TP_DoorBackR.from = new Vector3(360, 0, 0);

        m_TP_DoorFrontL.to = new Vector3(0, 0, 0);
        m_TP_DoorFrontR.to = new Vector3(0, 0, 0);
        m_TP_DoorBackL.to = new Vector3(0, 0, 0);
        m_TP_DoorBackR.to = new Vector3(0, 0, 0);

        m_TP_DoorFrontL.duration = OPEN_CLOSE_DOOR_TIME;
        m_TP_DoorFrontR.duration = OPEN_CLOSE_DOOR_TIME;
        m_TP_DoorBackL.duration = OPEN_CLOSE_DOOR_TIME;
        m_TP_DoorBackR.duration = OPEN_CLOSE_DOOR_TIME;

        m_TP_DoorFrontL.Play(true);
        m_TP_DoorFrontR.Play(true);
        m_TP_DoorBackL.Play(true);
        m_TP_DoorBackR.Play(true);

        // Waits 0.1 s past the 0.2 s slide so the doors are fully shut before the portrait
        // appears.
        yield return new WaitForSeconds(OPEN_CLOSE_DOOR_TIME + 0.1f);

        m_BossLightPic.transform.localScale = new Vector3(1024, 1024, 1);
        m_BossPic.MakePixelPerfect();
        m_LabelLoading.gameObject.SetActive(true);

        m_TP_BossPic.from = new Vector3(0, 0, 0);
        m_TP_BossPic.to = new Vector3(0, 0, 0);
        m_TP_BossPic.duration = 0;
        m_TP_BossPic.Reset();

        // The caller's work starts here, behind closed doors; it is expected to call PreLoadFinish
        // when finished.
        if (m_callback1 != null)
        {
            m_callback1(m_obj1);
        }

        float fStartTime = Time.time;
        float fPlayTime = 2f;
        float fCycle = 0.75f;
        // Continues while fewer than 2 seconds have passed OR preloading is unfinished, so it
        // exits only when both conditions are met.
        while (fStartTime + fPlayTime > Time.time || !m_bPreLoad)
        {
            // t goes from 0 to 1 every 0.75 s, and sin(pi*t) rises from 0 to 1 and falls back. At
            // 0.375 s into a cycle, t is 0.5, giving a portrait alpha of 0.2 + 0.4 = 0.6 and a
            // light alpha of 0.4 + 0.6 = 1.0.
            float t = ((Time.time - fStartTime) % fCycle) / fCycle;
            m_BossPic.alpha = OPEN_CLOSE_DOOR_TIME + Mathf.Sin(Mathf.PI * t) * 0.4f;
            m_BossLightPic.alpha = 0.4f + Mathf.Sin(Mathf.PI * t) * 0.6f;
            yield return null;
        }

        m_LabelLoading.gameObject.SetActive(false);
        m_BossPic.gameObject.SetActive(false);
        m_BossLightPic.gameObject.SetActive(false);
        m_BossPic.gameObject.SetActive(false);

        // Reverses the closing slide: each door returns from the centre to 360 units off its side.
        m_TP_DoorFrontL.from = new Vector3(0, 0, 0);
        m_TP_DoorFrontR.from = new Vector3(0, 0, 0);
        m_TP_DoorBackL.from = new Vector3(0, 0, 0);
        m_TP_DoorBackR.from = new Vector3(0, 0, 0);

        m_TP_DoorFrontL.to = new Vector3(-360, 0, 0);
        m_TP_DoorFrontR.to = new Vector3(360, 0, 0);
        m_TP_DoorBackL.to = new Vector3(-360, 0, 0);
        m_TP_DoorBackR.to = new Vector3(360, 0, 0);

        m_TP_DoorFrontL.duration = OPEN_CLOSE_DOOR_TIME;
        m_TP_DoorFrontR.duration = OPEN_CLOSE_DOOR_TIME;
        m_TP_DoorBackL.duration = OPEN_CLOSE_DOOR_TIME;
        m_TP_DoorBackR.duration = OPEN_CLOSE_DOOR_TIME;

        m_TP_DoorFrontL.Reset();
        m_TP_DoorFrontR.Reset();
        m_TP_DoorBackL.Reset();
        m_TP_DoorBackR.Reset();

        m_TP_DoorFrontL.Play(true);
        m_TP_DoorFrontR.Play(true);
        m_TP_DoorBackL.Play(true);
        m_TP_DoorBackR.Play(true);

        // Waits for the 0.2 s opening slide before removing the window.
        yield return new WaitForSeconds(OPEN_CLOSE_DOOR_TIME);
        Debug.Log("Finish!!");
        DestroyWnd();
    }
    /// <summary>
    /// Lets LoadingAnim leave its pulse loop once the 2-second minimum has also passed.
    /// </summary>
    public void PreLoadFinish()
    {
        m_bPreLoad = true;
    }
    void DestroyWnd()
    {
        Destroy(gameObject);
    }
}
