/*
 * Plays the summon animation for one to ten drawn heroes, then hands off to a new-hero window, a
 * hero detail window or the hero ball list. Create builds the single instance and calls
 * SetParamBeforeStart, which decides which heroes count as new and preloads their art. Once the
 * object is active, Start launches two coroutines: SetHeroBall loads each icon, and every load
 * callback lowers a shared counter that PlayAnim waits on. PlayAnim then runs the door, light and
 * particle sequence, with one branch for a single hero and one for many. The main screen is hidden
 * and shown again along the way, and destruction fires the disable callback.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using System.Collections.Generic;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class DrawCardAnim : MonoBehaviour
{
    /// <summary>
    /// The one live instance; Create destroys any earlier one before replacing it.
    /// </summary>
    public static DrawCardAnim self;
    public UISprite m_DoorBg_Light;
    public UISprite m_DoorBg_Dark;
    public UISprite m_DoorL;
    public UISprite m_DoorR;
    public GameObject m_Light1;
    public UISprite m_Light2;
    public UISprite m_Title;
    public GameObject m_Light3_1parent;
    public GameObject m_Light3_2parent;
    public UISprite[] m_Light3_1children;
    public UIButton m_CashBox;
    public UISprite m_CashBoxBg;
    public HeroBall[] m_HeroBalls;
    public GameObject m_Black;
    public UISprite m_Black2;
    public GameObject m_HeroBallBg;
    public GameObject m_HeroBallWnd;
    public GameObject m_HeroDetailParent;
    public GameObject m_HeroDetailSingle;
    public GameObject m_IconParent;
    /// <summary>
    /// Icon slots indexed in step with the drawn heroes and with the ten-entry position tables
    /// below.
    /// </summary>
    public UISprite[] m_Icons;
    public DisableAnimWndFunc m_DisableAnimWndFunc;

    /// <summary>
    /// Gate read by PlayAnim after preparation; Start and the cash box click both set it.
    /// </summary>
    private bool m_bStartAnim = false;
    /// <summary>
    /// Set by AfterSetIcon once every expected icon has loaded; PlayAnim waits on it for at most
    /// five seconds.
    /// </summary>
    private bool m_bPrepared = false;
    private bool m_bOnlyOne = false;
    /// <summary>
    /// Count of icon loads still pending, starting at the number of drawn heroes.
    /// </summary>
    private int m_nPrepareCount = 0;
    private List<DB_HERO_DATA> m_HeroDBData = new List<DB_HERO_DATA>();
    /// <summary>
    /// Clustered icon layout used while icons are loaded; odd indices sit at positive x, and
    /// AfterSetIcon mirrors those icons.
    /// </summary>
    private Vector3[] IconLocPos1 = new Vector3[]
    {
        new Vector3(-25f, 15f, -22f), 
        new Vector3(22f, 18f, -21f),
        new Vector3(-80f, 32f, -20f),
        new Vector3(73f, 23f, -20f),
        new Vector3(-30f, 80f, -10f),

        new Vector3(30f, 75f, -11f),
        new Vector3(-35f, -45f, -31f),
        new Vector3(25f, -43f, -32f),
        new Vector3(-70f, -33f, -30f),
        new Vector3(77f, -30f, -30f),
    };
    /// <summary>
    /// Spread-out layout the icons tween to in the multi-hero branch; index i pairs with
    /// IconLocPos1[i].
    /// </summary>
    private Vector3[] IconLocPos2 = new Vector3[]
    {
        new Vector3(-60f, -14f, -22f),
        new Vector3(60f, -14f, -21f),
        new Vector3(-185f, 46f, -20f),
        new Vector3(185f, 46f, -20f),
        new Vector3(-60f, 166f, -10f),

        new Vector3(60f, 166f, -11f),
        new Vector3(-60f, -154f, -31f),
        new Vector3(60f, -154f, -32f),
        new Vector3(-185f, -94f, -30f),
        new Vector3(180f, -94f, -30f),
    };
    /// <summary>
    /// Hero ball positions in three columns of 3, 4 and 3, one per drawn hero.
    /// </summary>
    private Vector3[] HeroBallLocPos = new Vector3[]
    {
        new Vector3(-223f, 125f, 0f),
        new Vector3(-223f, -40f, 0f),
        new Vector3(-223f, -205f, 0f),
        new Vector3(0, 215f, 0f),
        new Vector3(0, 49, 0),

        new Vector3(0, -117, 0),
        new Vector3(0, -283, 0),
        new Vector3(223f, 125f, 0f),
        new Vector3(223f, -40f, 0f),
        new Vector3(223f, -205f, 0f),        
    };
    /// <summary>
    /// Icon parent scale grows from IconStartScale by IconAddScale times an eased factor, ending at
    /// 1 in x and y.
    /// </summary>
    private readonly Vector3 IconStartScale = new Vector3(0.25f, 0.25f, 1f);
    private readonly Vector3 IconAddScale = new Vector3(0.75f, 0.75f, 0.75f);
    /// <summary>
    /// Heroes to show in the new-hero window, each tagged as never logged or as rare.
    /// </summary>
    private Dictionary<DB_HERO_DATA, NewHeroWnd.NewHeroType> m_ShowNewHeroList = new Dictionary<DB_HERO_DATA, NewHeroWnd.NewHeroType>();

    void Start()
    {
        m_bStartAnim = true; //일단 시작하자

        // Clicking the cash box sets the start flag again; Start has already set it, so PlayAnim
        // does not wait for the click.
        UIEventListener.Get(m_CashBox.gameObject).onClick += OnPressedCashBos; //갑자기 시작되게
        // Keeps the icons at z 2000 until PlayAnim moves the parent to its start position.
        m_IconParent.transform.localPosition = new Vector3(0f, 0f, 2000f); //여기에 들어가게 됨
        m_DoorBg_Light.gameObject.SetActive(false);
        m_Black2.gameObject.SetActive(false);
        m_Light1.SetActive(false);
        m_Light2.gameObject.SetActive(false);
        m_Light3_1parent.gameObject.SetActive(false);
        m_Light3_2parent.gameObject.SetActive(false);

        // Both coroutines start by name in the same frame; PlayAnim polls flags that SetHeroBall's
        // load callbacks set.
        StartCoroutine("SetHeroBall");
        StartCoroutine("PlayAnim");
    }

    /// <summary>
    /// Runs when the window is disabled, including when DestroyWnd destroys it, so the caller
    /// learns the animation has closed.
    /// </summary>
    void OnDisable()
    {
        if(m_DisableAnimWndFunc != null)
            m_DisableAnimWndFunc();
    }

    /// <summary>
    /// Creates the window from a prefab, fills it with the drawn heroes and sets localized title
    /// art; returns null without creating anything for null, empty or more than ten heroes.
    /// </summary>
    public static DrawCardAnim Create(Transform parentTrans, Vector3 localPos, DB_HERO_DATA[] heroDbData, DisableAnimWndFunc onDisableFunc)
    {
        // The limit of ten matches the ten slots in the icon and hero ball position tables.
        if(heroDbData == null || heroDbData.Length == 0 || heroDbData.Length > 10)
            return null;

        if(self != null)
            Destroy(self.gameObject);

        GameObject newObject = GData.dataLoadManager.LoadObject("DrawCardAnim", "ResGUI/ShopWnd/");
        DrawCardAnim newWindow = newObject.GetComponent<DrawCardAnim>();
        // Data is set before activation so that Start, which runs once the object is active,
        // already sees the hero list and prepare count.
        newWindow.SetParamBeforeStart(heroDbData);
        NGUITools.SetActive(newWindow.gameObject, true);
        newWindow.transform.parent = parentTrans;
        newWindow.transform.localPosition = localPos;
        newWindow.m_DisableAnimWndFunc = onDisableFunc;

        self = newWindow;

        var country = GData.GetCountry();
        // Countries not listed keep the title and cash box sprites already set on the prefab.
        switch (country)
        {
            case GameMainObject.Country.FY:
            case GameMainObject.Country.TW:
            case GameMainObject.Country.TWT:
                {
                    newWindow.m_Title.SetIconEx("drawcardwnd_title", "ui02", "ResDATA/ATLAS/", true);
                    newWindow.m_CashBoxBg.SetIconEx("drawcard_anim_cashbox", "ui02", "ResDATA/ATLAS/", true);
                }
				break;
			case GameMainObject.Country.CH:
			case GameMainObject.Country.CHT:
			case GameMainObject.Country.CHL:
                {
                    newWindow.m_Title.SetIconEx("Sommon_ch", "uiWordForCH", "ResDATA/ATLAS/", true);
                    newWindow.m_CashBoxBg.SetIconEx("drawcard_anim_cashbox_ch", "uiWordForCH", "ResDATA/ATLAS/", true);
                }
				break;
			case GameMainObject.Country.JP:
			case GameMainObject.Country.JPT:
                {
                    newWindow.m_Title.SetIconEx("Sommon_JP", "uiWordForJP", "ResDATA/ATLAS/", true);
                    newWindow.m_CashBoxBg.SetIconEx("drawcard_anim_cashbox_JP", "uiWordForJP", "ResDATA/ATLAS/", true);
                }
                break;
        }
        return newWindow;
    }

    /// <summary>
    /// Stores the heroes, picks the single or multi mode and builds m_ShowNewHeroList; heroes with
    /// no game data are skipped.
    /// </summary>
    public void SetParamBeforeStart(DB_HERO_DATA[] heroDbData)
    {
        m_HeroDBData = heroDbData.ToList();
        m_bOnlyOne = m_HeroDBData.Count == 1 ? true : false;
        m_ShowNewHeroList.Clear();
        
        foreach (var dbData in m_HeroDBData)
        {
            TELRELIN.GameData._HERODATA_ xmlData = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._HERODATA_>.GetData(dbData.uXID);
            if (xmlData == null)
                continue;

            // Rank threshold is above 3 for most countries and above 4 for JP and JPT; heroes
            // above it are always listed, without the duplicate checks below.
            if ((GData.GetCountry() != GameMainObject.Country.JP && GData.GetCountry() != GameMainObject.Country.JPT && xmlData.cRank > 3) 
                || ((GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT) && xmlData.cRank > 4)) //히어로 3스랭크이상
            {
                // Tagged as NoLogHero if its picture ID is not in the player's log, otherwise as
                // Rare.
                if (!GData.PlayerParams.IsLogHeroPicID(xmlData.uPicid)) //PicID + uID 합쳐서 하나임
                    m_ShowNewHeroList.Add(dbData, NewHeroWnd.NewHeroType.NoLogHero);
                else
                    m_ShowNewHeroList.Add(dbData, NewHeroWnd.NewHeroType.Rare);
            }
            else
            {
                bool bContinue = false;
                // Skips a lower-rank hero whose uXID is already listed.
                foreach (var data in m_ShowNewHeroList)
                {
                    if (data.Key.uXID == dbData.uXID)
                    {
                        bContinue = true;
                        break;
                    }
                }
                if (bContinue)
                    continue;

                // A lower-rank hero already in the log, by uXID or picture ID, is not new and is
                // left out.
                if (GData.PlayerParams.IsLogHero(dbData.uXID) || GData.PlayerParams.IsLogHeroPicID(xmlData.uPicid))
                { }
                else
                {
                    if (m_ShowNewHeroList.Count > 0)
                    {
                        bool bDontAdd = false;
                        TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA deleteData = null;
                        // Keeps one entry per picture ID, the one with the highest rank. Example:
                        // unlogged A (pic 7, rank 2), then B (pic 7, rank 3): A is added, then B
                        // finds A, removes it and takes its place. A reversed order drops B. The
                        // loop stops at the first match.
                        foreach (var set in m_ShowNewHeroList)
                        {
                            // Never null here, since entries are only added after their data
                            // lookup succeeded.
                            var data = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._HERODATA_>.GetData(set.Key.uXID);
                            if (data.uPicid == xmlData.uPicid) //같은 picID얘가 있다(uID다른)
                            {
                                if (data.cRank >= xmlData.cRank)
                                    bDontAdd = true;
                                else
                                    deleteData = set.Key;

                                break;
                            }
                        }
                        if (bDontAdd)
                            continue;

                        if(deleteData != null)
                            m_ShowNewHeroList.Remove(deleteData);
                    }
                    m_ShowNewHeroList.Add(dbData, NewHeroWnd.NewHeroType.NoLogHero);
                }
            }
        }
        // One AfterSetIcon call is expected per drawn hero.
        m_nPrepareCount = m_HeroDBData.Count;

        PreLoadRes();
    }

    void OnPressedCashBos(GameObject go)
    {
        m_bStartAnim = true;
    }

    /// <summary>
    /// Requests the pic and face resources once per distinct picture ID. Example: three heroes over
    /// two picture IDs queue four requests.
    /// </summary>
    void PreLoadRes()
    {
        if (m_HeroDBData == null || m_HeroDBData.Count == 0)
            return;

        List<uint> picIDList = new List<uint>();
        foreach (var dbData in m_HeroDBData)
        {
            TELRELIN.GameData._HERODATA_ xmlData = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._HERODATA_>.GetData(dbData.uXID);
            if (xmlData == null || picIDList.Contains(xmlData.uPicid))
                continue;

            picIDList.Add(xmlData.uPicid);
        }

        List<WWWResLoader.WWWRes> resList = new List<WWWResLoader.WWWRes>();
        foreach (var picID in picIDList)
        {
            string strID = string.Format("ResDATA/MERC/{0}/pic", picID);
            string strFaceID = string.Format("ResDATA/MERC/{0}/face", picID);
            resList.Add(new WWWResLoader.WWWRes(strID, strID));
            resList.Add(new WWWResLoader.WWWRes(strFaceID, strFaceID));
        }

        GData.wwwResLoader.LoadRes(resList.ToArray(), false, null, null);
    }

    #region 화면 소환 시아 그대!
    /// <summary>
    /// Loads the hero icons, and in multi mode the clickable hero balls; each icon load passes its
    /// slot index to AfterSetIcon.
    /// </summary>
    IEnumerator SetHeroBall()
    {
        // Single mode hides the ball window, uses only icon 0 centred with no rotation, and hides
        // the other icons.
        if (m_bOnlyOne)
        {
            m_HeroBallWnd.SetActive(false);
            m_HeroBalls = new HeroBall[0];

            _HERODATA_ heroData = _GAMEDATA_<uint, _HERODATA_>.GetData(m_HeroDBData[0].uXID);
            if (heroData == null)
                yield break;
            _HEROGROUPDATA_ groupData = _GAMEDATA_<uint, _HEROGROUPDATA_>.GetData(heroData.uPicid);
            if (groupData == null)
                yield break;

            for (var i = 0; i < m_Icons.Length; ++i)
            {
                if (i == 0)
                {
                    m_Icons[i].LoadAndSetIconEx(groupData.uSDPicID + "w-00", groupData.pPicPath, "ResDATA/MERC_PIC/" + groupData.pPicPath + "/", AfterSetIcon, i, false, true);
                    m_Icons[i].transform.localPosition = new Vector3(0f, 0f, m_Icons[i].transform.localPosition.z); //가운데로 모이게듯
                    m_Icons[i].transform.localRotation = Quaternion.Euler(Vector3.zero);
                }
                else
                    m_Icons[i].gameObject.SetActive(false);
            }
        }
        else
        {
            m_HeroBallWnd.SetActive(true);
            m_HeroBalls = new HeroBall[10];
            for (var i = 0; i < m_HeroBalls.Length; ++i)
            {
                // Slots past the drawn count get an empty sprite and no load, so no callback;
                // their hero balls stay null.
                if (i >= m_HeroDBData.Count)
                {
                    m_Icons[i].spriteName = string.Empty;
                    continue;
                }

                ProtoHero PHero = new ProtoHero(m_HeroDBData[i]);
                // Skipping here also skips the load callback, so the prepare count cannot reach
                // zero and PlayAnim proceeds only after its five-second wait.
                if (PHero.XmlData == null) continue;

                bool bMinus = i % 2 == 0 ? false : true; //여기서부터
                m_Icons[i].LoadAndSetIconEx(PHero.GroupData.uSDPicID + "w-00", PHero.GroupData.pPicPath, "ResDATA/MERC_PIC/" + PHero.GroupData.pPicPath + "/", AfterSetIcon, i, false, true);
                // Shifted down by 30 plus the group's Y offset. Example: slot 0 with nOffsetY 10
                // goes to (-25, -25, -22).
                m_Icons[i].transform.localPosition = IconLocPos1[i] + new Vector3(0f, -30f - PHero.GroupData.nOffsetY, 0f);

                m_HeroBalls[i] = HeroBall.Create(m_HeroBallWnd.transform, HeroBallLocPos[i], m_HeroDBData[i].lUniqID, true, HeroSelectWnd.FilterResult.NONE); //여기서부터
                // The two-digit name such as "03" is parsed back to the index when the ball is
                // clicked.
                m_HeroBalls[i].m_HeroBallBtn.name = string.Format("{0:00}", i);
                m_HeroBalls[i].m_ClickEvt = UpdateHeroDetail;
            }
        }
    }

    /// <summary>
    /// Mirrors odd slots by negating x scale, so right-side icons face left, and then counts down
    /// the pending loads.
    /// </summary>
    private void AfterSetIcon(System.Object obj)
    {
        int nNum = (int)obj;
        if (nNum % 2 != 0)
            m_Icons[nNum].transform.localScale = new Vector3(-m_Icons[nNum].transform.localScale.x, m_Icons[nNum].transform.localScale.y, m_Icons[nNum].transform.localScale.z);

        --m_nPrepareCount;

        if (m_nPrepareCount <= 0)
            m_bPrepared = true;
    }

    /// <summary>
    /// Drives the timed effect sequence; most steps are NGUI tweens added to objects, which start
    /// at once, with waits between them.
    /// </summary>
    private IEnumerator PlayAnim()
    {
        float fStartPrepareTime = Time.time;
        // Continues after five seconds even if some icons never finished loading.
        while (m_bPrepared == false && fStartPrepareTime + 5f > Time.time)
            yield return new WaitForEndOfFrame();

        while (m_bStartAnim == false) //버튼
            yield return new WaitForEndOfFrame();

        ///////여기서부터 진짜 시작
        m_DoorBg_Light.gameObject.SetActive(true);
        m_DoorBg_Dark.gameObject.SetActive(true);
        float fStartTime = Time.time;
        float fPlayTime = 0.4f;

        TweenPosition doorL_TP = m_DoorL.gameObject.AddComponent<TweenPosition>();
        doorL_TP.from = m_DoorL.transform.localPosition;
        // The doors slide 120 apart over 0.4 s; these tweens are played in reverse later to close
        // them.
        doorL_TP.to = doorL_TP.from - new Vector3(120f, 0f, 0f);
        doorL_TP.duration = 0.4f;
        TweenPosition doorR_TP = m_DoorR.gameObject.AddComponent<TweenPosition>();
        doorR_TP.from = m_DoorR.transform.localPosition;
        doorR_TP.to = doorR_TP.from + new Vector3(120f, 0f, 0f);
        doorR_TP.duration = 0.4f;
        TweenColor doorBgLight_TC = m_DoorBg_Light.gameObject.AddComponent<TweenColor>();
        doorBgLight_TC.from = new Color(doorBgLight_TC.color.r, doorBgLight_TC.color.g, doorBgLight_TC.color.b, 0f);
        doorBgLight_TC.to = doorBgLight_TC.color;
        doorBgLight_TC.duration = 0.4f;
        m_Black2.gameObject.SetActive(true);
        TweenColor black2_TC = m_Black2.gameObject.AddComponent<TweenColor>();
        // The overlay fades from alpha 0.5 to 0 after a 0.5 s delay.
        black2_TC.from = new Color(m_Black2.color.r, m_Black2.color.g, m_Black2.color.b, 0.5f);
        black2_TC.to = new Color(m_Black2.color.r, m_Black2.color.g, m_Black2.color.b, 0f);
        black2_TC.duration = 0.4f;
        black2_TC.delay = 0.5f;
        yield return new WaitForSeconds(0.4f);

        m_Light2.gameObject.SetActive(true);
        TweenScale light2_TS = m_Light2.gameObject.AddComponent<TweenScale>();
        light2_TS.from = light2_TS.transform.localScale * 0.5f;
        light2_TS.to = light2_TS.transform.localScale;
        light2_TS.duration = 0.1f;
        TweenRotation light2_TR = m_Light2.gameObject.AddComponent<TweenRotation>();
        light2_TR.from = Vector3.zero;
        light2_TR.to = new Vector3(0f, 0f, -36f);
        light2_TR.duration = 0.4f;
        light2_TR.delay = 0.1f;
        // Called by name when the tween finishes, so the string must match the method name
        // SetLight2Inactive.
        light2_TR.callWhenFinished = "SetLight2Inactive";
        light2_TR.eventReceiver = gameObject;
        yield return new WaitForSeconds(0.2f);

        m_Light1.SetActive(true);
        // Waits one frame so the light is drawn once before its scale tween starts.
        yield return new WaitForEndOfFrame(); //그림이 처음 나타나게 만저 한 번 그런 뒤에 진행
        TweenScale light1_TS = m_Light1.gameObject.AddComponent<TweenScale>();
        light1_TS.from = new Vector3(1f, 1f, 1f);
        light1_TS.to = new Vector3(5f, 5f, 5f);
        light1_TS.duration = 1.5f;
        light1_TS.style = UITweener.Style.Once;
        light1_TS.callWhenFinished = "SetLight1Inactive";
        light1_TS.eventReceiver = gameObject;
        yield return new WaitForSeconds(0.1f);

        // Puts the icon parent at its start pose, below centre at quarter size, for the grow-in
        // step.
        m_IconParent.transform.localScale = new Vector3(0.25f, 0.25f, 1f);
        m_IconParent.transform.localPosition = new Vector3(0f, -170f, -50f);

        ParticleEmitter particleLight = GData.dataLoadManager.LoadEx("ResData/SKILL/PIC", "1000d", false).GetComponent<ParticleEmitter>();
        ParticleScaler.AddParticleScaler(particleLight.gameObject);
        particleLight.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
        particleLight.transform.parent = m_Light3_1parent.transform.parent;
        particleLight.transform.position = m_Light3_1parent.transform.position;
        particleLight.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.2f);

        // Plays the door and light tweens backward, closing the doors again.
        doorL_TP.Play(false);
        doorR_TP.Play(false);
        doorBgLight_TC.Play(false);
        ParticleEmitter particle01 = GData.dataLoadManager.LoadEx("ResData/SKILL/PIC", "1000c", false).GetComponent<ParticleEmitter>();
        ParticleScaler.AddParticleScaler(particle01.gameObject);
        particle01.transform.parent = m_Light3_1parent.transform.parent;
        particle01.transform.position = m_Light3_1parent.transform.position + new Vector3(0f, 0f, -100f);
        particle01.gameObject.SetActive(true);

        //후라시 끝 일단 화면이 나옴
        if (m_bOnlyOne)
        {
            GData.soundManager.PlaySound("unit_sommon", "ResDATA/SOUND", false);

            fStartTime = Time.time;
            fPlayTime = 0.3f;
            while (fStartTime + fPlayTime > Time.time)
            {
                float t = (Time.time - fStartTime) / fPlayTime;
                // Ease-out factor sin(pi/2·t). Example: at t = 0.5, tt ≈ 0.707, so y ≈ -134.6 and
                // x/y scale ≈ 0.78.
                float tt = Mathf.Sin(1.5707964f * t);
                m_IconParent.transform.localPosition = new Vector3(0f, -170f, -50f) + new Vector3(0f, 50f, 0f) * tt;
                m_IconParent.transform.localScale = IconStartScale + IconAddScale * tt;
                yield return null;
            }
            // The loop ends before t reaches 1, so the scale is set to its end value here.
            m_IconParent.transform.localScale = IconStartScale + IconAddScale;

            yield return new WaitForSeconds(1f);

            // If heroes are new, a door overlay covers the screen and opens the new-hero window
            // when it ends; otherwise the detail window opens directly and this window is
            // destroyed.
            if (m_ShowNewHeroList.Count > 0)
            {
                GeneralWnd<DoorAnim>.Create("DoorAnim", "ResGUI/CommonWnd/", false);
                GeneralWnd<DoorAnim>.m_Self.m_EndCallBack = OpenNewHeroWnd;
                // Placed beside MainScreen at z -1450, in front of the detail window's z -1400.
                GeneralWnd<DoorAnim>.m_Self.transform.parent = MainScreen.self.transform.parent; //1400에 있는 NEXT애들 밑으로
                GeneralWnd<DoorAnim>.m_Self.transform.localPosition = new Vector3(0, 0, -1450f);
                NGUITools.SetActive(GeneralWnd<DoorAnim>.m_Self.gameObject, true);
                GeneralWnd<DoorAnim>.m_Self.CloseDoor();
            }
            else
            {
                UpdateHeroDetail(0, true);
                DestroyWnd();
            }
        }
        else //10개씩
        {
            GData.soundManager.PlaySound("unit_sommon10", "ResDATA/SOUND", false);
            particle01.transform.localScale = new Vector3(2f, 2f, 2f);
            // Each icon moves by IconLocPos2 − IconLocPos1, keeping its per-hero offset. Example:
            // slot 0 with offset -40 goes from (-25, -25) to (-60, -54).
            for (int i = 0; i < m_Icons.Length; ++i)
            {
                TweenPosition icon_TP = m_Icons[i].gameObject.AddComponent<TweenPosition>();
                icon_TP.from = m_Icons[i].transform.localPosition;
                icon_TP.to = m_Icons[i].transform.localPosition + IconLocPos2[i] - IconLocPos1[i];
                icon_TP.duration = 0.2f;
            }
            fStartTime = Time.time;
            fPlayTime = 0.2f;
            while (fStartTime + fPlayTime > Time.time)
            {
                float t = (Time.time - fStartTime) / fPlayTime;
                float tt = Mathf.Sin(1.5707964f * t);
                m_IconParent.transform.localPosition = new Vector3(0f, -170f, -50f) + new Vector3(0f, 50f, 0f) * tt;
                m_IconParent.transform.localScale = IconStartScale + IconAddScale * tt;
                yield return new WaitForEndOfFrame();
            }
            m_IconParent.transform.localScale = IconStartScale + IconAddScale;

            yield return new WaitForSeconds(1f);

            if (m_ShowNewHeroList.Count > 0)
            {
                GeneralWnd<DoorAnim>.Create("DoorAnim", "ResGUI/CommonWnd/", false);
                GeneralWnd<DoorAnim>.m_Self.m_EndCallBack = OpenNewHeroWnd;
                GeneralWnd<DoorAnim>.m_Self.transform.parent = MainScreen.self.transform.parent; //1400
                GeneralWnd<DoorAnim>.m_Self.transform.localPosition = new Vector3(0, 0, -1450f);
                NGUITools.SetActive(GeneralWnd<DoorAnim>.m_Self.gameObject, true);
                GeneralWnd<DoorAnim>.m_Self.CloseDoor();
            }

            // After the door starts or is skipped, the black layer and the hero ball layers slide
            // 1000 left; the window stays open for hero ball clicks.
            TweenPosition black_TP = m_Black.AddComponent<TweenPosition>();
            black_TP.from = new Vector3(0f, 0f, 0f);
            black_TP.to = new Vector3(-1000f, 0f, 0f);
            black_TP.duration = 0.3f;
            TweenPosition heroballBg_TP = m_HeroBallBg.gameObject.AddComponent<TweenPosition>();
            heroballBg_TP.from = new Vector3(0f, 0f, -1f);
            heroballBg_TP.to = new Vector3(-1000f, 0f, -1f);
            heroballBg_TP.duration = 0.3f;
            TweenPosition heroballWnd_TP = m_HeroBallWnd.gameObject.AddComponent<TweenPosition>();
            heroballWnd_TP.from = new Vector3(0f, 0f, -5f);
            heroballWnd_TP.to = new Vector3(-1000f, 0f, -5f);
            heroballWnd_TP.duration = 0.3f;
            heroballWnd_TP.delay = 0.05f;

            MainScreen.self.m_BackKeys.gameObject.SetActive(true); ;
        }
    }

    /// <summary>
    /// Handler for hero ball clicks; the button name holds the slot index set in SetHeroBall.
    /// </summary>
    private void UpdateHeroDetail(GameObject go)
    {
        int nNum = -1;
        int.TryParse(go.name, out nNum);
        UpdateHeroDetail(nNum);
    }

    /// <summary>
    /// Opens the detail window for a drawn hero at z -1400 and destroys the menu window if one
    /// exists; negative indices do nothing.
    /// </summary>
    private void UpdateHeroDetail(int nNum, bool bVoice = true)
    {
        if (nNum < 0)
            return;

        HeroDetailWnd.Create(MainScreen.self.transform.parent, new Vector3(0f, 0f, -1400f), m_HeroDBData[nNum], true, bVoice);
        
        if(MainScreen.self.m_BtnMenuWnd != null)
            DestroyImmediate(MainScreen.self.m_BtnMenuWnd.gameObject);
    }

    void SetLight2Inactive()
    {
        m_Light2.gameObject.SetActive(false);
    }

    void SetLight1Inactive()
    {
        m_Light1.SetActive(false);
    }

    /// <summary>
    /// Coroutines are stopped first so PlayAnim does not keep using objects after destruction;
    /// destroying the object also fires OnDisable.
    /// </summary>
    void DestroyWnd(GameObject go = null)
    {
        StopAllCoroutines();
        MainScreen.self.gameObject.SetActive(true);
        Destroy(gameObject);
    }

    /// <summary>
    /// Runs as the door overlay's end callback: builds the new-hero window, hides the main screen a
    /// frame later, waits until the window is prepared, then opens the door and starts its
    /// animation.
    /// </summary>
    IEnumerator OpenNewHeroWnd()
    {
        yield return null;
        GeneralWnd<NewHeroWnd>.Create("NewHeroWnd", "ResGUI/HeroWnd", false);
        GeneralWnd<NewHeroWnd>.m_Self.transform.parent = MainScreen.self.transform.parent; //1400
        GeneralWnd<NewHeroWnd>.m_Self.transform.localPosition = Vector3.zero;
        if (m_bOnlyOne) //1개
        {
            GeneralWnd<NewHeroWnd>.m_Self.SetData(m_ShowNewHeroList);
            // In single mode, closing the new-hero window opens the hero detail without voice and
            // destroys this window.
            GeneralWnd<NewHeroWnd>.m_Self.m_EndCallBack = CallBackOnlyOne;
        }
        else //10개
        {
            GeneralWnd<NewHeroWnd>.m_Self.SetData(m_ShowNewHeroList);
            // In multi mode, closing it only shows the main screen again, and this window stays
            // for the hero balls.
            GeneralWnd<NewHeroWnd>.m_Self.m_EndCallBack = CallBackAll;
        }

        NGUITools.SetActive(GeneralWnd<NewHeroWnd>.m_Self.gameObject, true);

        yield return null;
        MainScreen.self.gameObject.SetActive(false);

        while (GeneralWnd<NewHeroWnd>.m_Self.IsPrepareOK() == false)
            yield return null;

        if (GeneralWnd<DoorAnim>.m_Self != null)
            GeneralWnd<DoorAnim>.m_Self.OpenDoor();

        GeneralWnd<NewHeroWnd>.m_Self.StartAnim(true);
    }

    void CallBackOnlyOne()
    {
        UpdateHeroDetail(0, false);
        DestroyWnd();
    }

    void CallBackAll()
    {
        MainScreen.self.gameObject.SetActive(true);
    }
    #endregion

    #region 클래스, 정의
    /// <summary>
    /// Callback type run from OnDisable.
    /// </summary>
    public delegate void DisableAnimWndFunc();
    #endregion
}
