/*
 * Plays a series of reveal screens for newly obtained heroes, one hero at a time.
 * SetData(Dictionary) fills in the first hero's labels and icons and starts an asynchronous load
 * of its large portrait; the load callback marks the screen ready. StartAnim then runs PlayAnim,
 * which slides the panels in, spawns particle effects and finally accepts a click. OnClick either
 * opens a country-specific share or review prompt or moves straight on. Each answer path either
 * fades out to the next hero through AnimFadeout or, after the last hero, calls m_EndCallBack and
 * destroys the window; m_playIndex and m_NewHeroList act as the shared cursor and queue for all of
 * these steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;
using Facebook;

public class NewHeroWnd : GeneralWnd<NewHeroWnd>
{
    public TweenPosition m_FaceObj_TP;
    public TweenPosition m_InfoObj_TP;
    public UILabel m_HeroName;       		// 英雄名稱
    public UILabel m_HeroGroup;      		// 英雄陣營
    public UISprite m_HeroRank;      		// 英雄稀有度圖示
    public UISprite m_HeroJob;       		// 英雄職業圖示
    public UISprite m_HeroLargeFace;  		// 英雄大頭像
    public UISprite m_HeroRankStar;         // 英雄稀有度星之玉，用來區分不同種類
    public GameObject m_SkipBtn;     		// 略過按鈕
    public UISprite m_BackPic;				// 底圖(因應string版編移除底圖上字串)

    private bool m_bInit;
    private bool m_bShow;
    /// <summary>
    /// Cleared by each SetData and set only by SetIconCallBack once the large portrait is loaded
    /// and placed; AnimFadeout polls it before it replays the animation.
    /// </summary>
    private bool m_bPrepareOK = false;
    /// <summary>
    /// Invoked just before the window destroys itself, whether after the last hero or through Skip.
    /// </summary>
    public EndCallBack m_EndCallBack = null;
    /// <summary>
    /// Heroes queued for display, each tagged with how it is presented. Keys and Values are
    /// converted to arrays and indexed by the same position, which relies on a Dictionary
    /// enumerating both in matching order.
    /// </summary>
    private Dictionary<DB_HERO_DATA, NewHeroType> m_NewHeroList = new Dictionary<DB_HERO_DATA, NewHeroType>();
    /// <summary>
    /// Always one past the hero currently on screen: SetData reads index 0 and leaves this at 1.
    /// The current hero is therefore at m_playIndex - 1, and the queue is finished once m_playIndex
    /// reaches the count.
    /// </summary>
    private int m_playIndex;
    private _HERODATA_ m_HeroData = null;
    private NewHeroType m_NowHeroType;
    /// <summary>
    /// Particle objects spawned by PlayAnim; they are destroyed at the start of the next PlayAnim
    /// and faded by AnimFadeout.
    /// </summary>
    private List<GameObject> m_AnimList = new List<GameObject>();
    /// <summary>
    /// Set only at the end of PlayAnim, so clicks during the animation are ignored; OnClick clears
    /// it so that one click advances only once.
    /// </summary>
    private bool bCanClick = false;
    /// <summary>
    /// Public request flag consumed in LateUpdate, which replays the current hero's animation once
    /// as a non-first entry.
    /// </summary>
    public bool m_ReplayAnim = false;
    /// <summary>
    /// Hero named in the share result packet; it is assigned inside the share callback from a value
    /// captured when sharing began.
    /// </summary>
    private DB_HERO_DATA m_ShareHero = null;
    /// <summary>
    /// Chooses the entry style in PlayAnim: NoLogHero gets a face slide plus extra door particles,
    /// while Rare only slides the face in when it is not the first hero.
    /// </summary>
    public enum NewHeroType : byte
    {
        Rare = 1,
        NoLogHero = 2,
    }

    public delegate void EndCallBack();

    #region MonoBehaviour function
    /// <summary>
    /// Hooks up the skip button and picks the background sprite by country: FY, TW, TWT, CH, CHT
    /// and CHL share one sprite name, JP and JPT use another, and any other country keeps the
    /// prefab's sprite.
    /// </summary>
    void Start()
    {
        UIEventListener.Get(m_SkipBtn).onClick += this.Skip;

        switch(GData.GetCountry())
		{
		case GameMainObject.Country.FY:
        case GameMainObject.Country.TW:
        case GameMainObject.Country.TWT:
		case GameMainObject.Country.CH:
		case GameMainObject.Country.CHT:
         case GameMainObject.Country.CHL:
			m_BackPic.SetIconEx("m_BackPic","ui_common01","ResDATA/ATLAS/",true);
			break;
        case GameMainObject.Country.JP:
        case GameMainObject.Country.JPT:
            m_BackPic.SetIconEx("m_BackPic_JP", "ui_common01", "ResDATA/ATLAS/", true);
            break;
		}
    }
    #endregion

    #region Update
    void Update()
    {
        // Escape ends the whole sequence, like the skip button, but only while NewHandWnd.m_Self
        // is null.
        if (Input.GetKeyDown(KeyCode.Escape) && NewHandWnd.m_Self == null)
            this.Skip(null);
    }
    #endregion

    #region Method
    /// <summary>
    /// Only records that initialization happened; no other setup is done here.
    /// </summary>
    private void Init()
    {
        if (!m_bInit)
        {
            m_bInit = true;
        }
    }

    /// <summary>
    /// Toggles visibility by passing the opposite of the last requested state.
    /// </summary>
    public void ObjShow()
    {
        if (m_bShow)
        {
            this.ObjShow(false);
        }
        else
        {
            this.ObjShow(true);
        }
    }

    public void ObjShow(bool bShow)
    {
        m_bShow = bShow;

        if (m_bShow)
        {
            if (gameObject.activeSelf == false)
                gameObject.SetActive(true);

            this.Init();
        }
        else
        {
            if (gameObject.activeSelf == true)
                gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Replaces the queue and shows its first hero, leaving m_playIndex at 1; the animation is
    /// started separately through StartAnim.
    /// </summary>
    public void SetData(Dictionary<DB_HERO_DATA, NewHeroType> newHeroList)
    {
        m_NewHeroList = newHeroList;
        m_playIndex = 0;
        this.SetData(m_NewHeroList.Keys.ToArray()[m_playIndex++]);
    }

    /// <summary>
    /// Fills the labels and icons for one hero from static data looked up by uXID. If no data
    /// exists, nothing on screen changes and m_HeroData becomes null, which makes StartAnim do
    /// nothing.
    /// </summary>
    private void SetData(DB_HERO_DATA HeroData)
    {
        m_bPrepareOK = false;
        _HERODATA_ data = _GAMEDATA_<uint, _HERODATA_>.GetData(HeroData.uXID);
        ProtoHero protoHero = new ProtoHero(HeroData);
        m_HeroData = data;
        if (m_HeroData != null)
        {
            m_HeroName.text = data.pName;
            // Group values map to string table entries and 0 clears the label; any unlisted value
            // leaves the previous hero's text in place.
            switch (protoHero.GroupData.cGroup)
            {
                case (byte)_HERODATA_.HERO_GROUP.DARK:
                    m_HeroGroup.text = _STRINGDATA_.GetString(1173);
                    break;
                case (byte)_HERODATA_.HERO_GROUP.HEAVEN:
                    m_HeroGroup.text = _STRINGDATA_.GetString(1174);
                    break;
                case (byte)_HERODATA_.HERO_GROUP.ELF:
                    m_HeroGroup.text = _STRINGDATA_.GetString(1175);
                    break;
                case (byte)_HERODATA_.HERO_GROUP.HUMAN:
                    m_HeroGroup.text = _STRINGDATA_.GetString(1176);
                    break;
                case (byte)_HERODATA_.HERO_GROUP.MONSTER:
                    m_HeroGroup.text = _STRINGDATA_.GetString(1177);
                    break;
                case 0:
                    m_HeroGroup.text = string.Empty;
                    break;
            }
            m_HeroRank.SetIconEx(_HERODATA_.GetPicName(data.cRank, GData.GetCountry().ToString()), "ui_common01", "ResDATA/ATLAS/", true);
            // The star sprite name appends the rank number, e.g. rank 5 gives "stars_big_s5".
            m_HeroRankStar.SetIconEx("stars_big_s" + data.cRank, "uiHeroBall", "ResDATA/ATLAS/", true);
            // Attribute values other than R, G and B leave the previous job icon showing.
            switch (data.cAttrib)
            {
                case (byte)_HERODATA_.ATTRIB.R:
                    m_HeroJob.SetIconEx("jobicon_R", "ui_common01", "ResDATA/ATLAS/", true);
                    break;
                case (byte)_HERODATA_.ATTRIB.G:
                    m_HeroJob.SetIconEx("jobicon_G", "ui_common01", "ResDATA/ATLAS/", true);
                    break;
                case (byte)_HERODATA_.ATTRIB.B:
                    m_HeroJob.SetIconEx("jobicon_B", "ui_common01", "ResDATA/ATLAS/", true);
                    break;
            }
            // The portrait loads asynchronously. m_HeroData is passed through so the callback
            // knows which hero's centre offsets to apply, and readiness is signalled only there.
            WWWResLoader.LoadResBack LoadResBack = new WWWResLoader.LoadResBack(SetIconCallBack);
            m_HeroLargeFace.LoadAndSetIconEx("large", "face", "ResDATA/MERC/" + this.m_HeroData.uPicid + "/", LoadResBack, this.m_HeroData, false, false);

        }
    }
    /// <summary>
    /// Pins the portrait at its top-left pivot and offsets it by the group's nCenterX and nCenterY,
    /// with z set to -1, then flags the screen as ready.
    /// </summary>
    private void SetIconCallBack(System.Object obj)
    {
        _HERODATA_ res_data = obj as _HERODATA_;
        if (res_data != null)
        {
            _HEROGROUPDATA_ GroupData = _GAMEDATA_<uint, _HEROGROUPDATA_>.GetData(res_data.uPicid);

            m_HeroLargeFace.pivot = UIWidget.Pivot.TopLeft;
            m_HeroLargeFace.transform.localPosition = new Vector3(0, 0, -1) + new Vector3(GroupData.nCenterX, GroupData.nCenterY, 0);
            m_bPrepareOK = true;
        }
    }
    public bool IsPrepareOK()
    {
        return m_bPrepareOK;
    }

    /// <summary>
    /// Does nothing when the current hero had no static data; otherwise it runs PlayAnim, with
    /// bFirst selecting the entry used for the opening hero.
    /// </summary>
    public void StartAnim(bool bFirst)
    {
        if (m_HeroData == null) return;

        StartCoroutine(this.PlayAnim(bFirst));
    }

    /// <summary>
    /// Delays add up along each branch. A NoLogHero that is not first waits 0.5 + 0.4 + 0.3 + 0.1 +
    /// 0.2 + 0.5 = 2.0 s before clicks are accepted, while a Rare first hero waits only 0.5 + 0.5 =
    /// 1.0 s.
    /// </summary>
    IEnumerator PlayAnim(bool bFirst)
    {
        // Effects from the previous hero are removed first, so replays and later heroes don't
        // stack particles.
        if (m_AnimList.Count > 0)
        {
            foreach (GameObject obj in m_AnimList)
            {
                DestroyImmediate(obj);
            }
            m_AnimList.Clear();
        }
        // The info panel is parked off-screen to the left before the voice starts, so it can slide
        // in later.
        m_InfoObj_TP.transform.localPosition = new Vector3(-800, 0, 0);
        // Stopping any current voice keeps two heroes' lines from overlapping.
        if (GData.soundManager.VoicePlayer.SoundSource != null)
            GData.soundManager.VoicePlayer.SoundSource.Stop();

        GData.soundManager.PlayVoice("Tg01", m_HeroData.uPicid.ToString(), true);
        yield return new WaitForSeconds(0.5f);

        // m_playIndex - 1 is the hero set up by the latest SetData.
        if (m_NewHeroList.Values.ToArray()[m_playIndex - 1] == NewHeroType.NoLogHero)
        {
            // The first hero starts near its final spot and moves 100 units right; later heroes
            // sweep in from x = -1024.
            if (bFirst)
            {
                m_FaceObj_TP.transform.localPosition = new Vector3(0, -400, 0);
                m_FaceObj_TP.from = new Vector3(0, -400, 0);
                m_FaceObj_TP.to = new Vector3(100, -400, 0);
                m_FaceObj_TP.duration = 0.3f;
                m_FaceObj_TP.method = UITweener.Method.EaseOut;
                m_FaceObj_TP.Reset();
                m_FaceObj_TP.Play(true);
                yield return new WaitForSeconds(0.2f);
            }
            else
            {
                m_FaceObj_TP.transform.localPosition = new Vector3(-1024, -400, 0);
                m_FaceObj_TP.from = new Vector3(-1024, -400, 0);
                m_FaceObj_TP.to = new Vector3(100, -400, 0);
                m_FaceObj_TP.duration = 0.5f;
                m_FaceObj_TP.method = UITweener.Method.EaseOut;
                m_FaceObj_TP.Reset();
                m_FaceObj_TP.Play(true);
                yield return new WaitForSeconds(0.4f);

            }

            m_AnimList.Add(DoorAnim.CreateParticle("14a", transform, Vector3.zero));
            yield return new WaitForSeconds(0.3f);
			// JP and JPT use the 15-series particle at this position; other countries use the
			// 14-series.
			if (GData.GetCountry() != GameMainObject.Country.JP && GData.GetCountry() != GameMainObject.Country.JPT)
            	m_AnimList.Add(DoorAnim.CreateParticle("14b1", transform, new Vector3(-288, 303, 20)));
			else
				m_AnimList.Add(DoorAnim.CreateParticle("15b1", transform, new Vector3(-288, 303, 20)));
				
            yield return new WaitForSeconds(0.1f);
            m_AnimList.Add(DoorAnim.CreateParticle("14b2", transform, new Vector3(-183, 62, 25)));
            yield return new WaitForSeconds(0.2f);
        }
        else
        {
            // A Rare hero shown first keeps the face where it already is; later Rare heroes slide
            // from x = -1024 to 0.
            if (!bFirst)
            {
                m_FaceObj_TP.transform.localPosition = new Vector3(-1024, -400, 0);
                m_FaceObj_TP.from = new Vector3(-1024, -400, 0);
                m_FaceObj_TP.to = new Vector3(0, -400, 0);
                m_FaceObj_TP.duration = 0.3f;
                m_FaceObj_TP.method = UITweener.Method.EaseOut;
                m_FaceObj_TP.Reset();
                m_FaceObj_TP.Play(true);
                yield return new WaitForSeconds(0.3f);
            }
        }

        m_InfoObj_TP.from = new Vector3(-800, 0, 0);
        m_InfoObj_TP.to = new Vector3(0, 0, 0);
        m_InfoObj_TP.duration = 0.3f;
        m_InfoObj_TP.method = UITweener.Method.EaseOut;
        m_InfoObj_TP.Reset();
        m_InfoObj_TP.Play(true);

		// Rank effects differ by region. Outside JP/JPT, rank 4 gets "14r4" and rank 5 or more
		// gets "14r5". In JP/JPT, ranks 5 and 6 get "15r4" and rank 7 or more gets "15r5", so rank
		// 4 shows none there. The z offset is -40 for Rare and -20 for NoLogHero.
		if (GData.GetCountry() != GameMainObject.Country.JP && GData.GetCountry() != GameMainObject.Country.JPT)
        {
	        if (m_HeroData.cRank == 4)
	        {
	            m_AnimList.Add(DoorAnim.CreateParticle("14r4", transform, new Vector3(10, -445, m_NewHeroList.Values.ToArray()[m_playIndex - 1] != NewHeroType.NoLogHero ? -40 : -20)));
	        }
	        else if (m_HeroData.cRank > 4)
	        {
	            m_AnimList.Add(DoorAnim.CreateParticle("14r5", transform, new Vector3(10, -445, m_NewHeroList.Values.ToArray()[m_playIndex - 1] != NewHeroType.NoLogHero ? -40 : -20)));
	        }
        }
		else
		{
			if (m_HeroData.cRank > 4 && m_HeroData.cRank < 7)
			{
				m_AnimList.Add(DoorAnim.CreateParticle("15r4", transform, new Vector3(10, -445, m_NewHeroList.Values.ToArray()[m_playIndex - 1] != NewHeroType.NoLogHero ? -40 : -20)));
			}
			else if (m_HeroData.cRank >= 7)
			{
				m_AnimList.Add(DoorAnim.CreateParticle("15r5", transform, new Vector3(10, -445, m_NewHeroList.Values.ToArray()[m_playIndex - 1] != NewHeroType.NoLogHero ? -40 : -20)));
			}
		}
		
        yield return new WaitForSeconds(0.5f);

        // play sound effect
        if (m_HeroData.cRank >= 4)
            GData.soundManager.PlaySound("unit_rare", "ResDATA/SOUND", false);

        // Clicks are accepted only from this point on.
        bCanClick = true;
    }

    /// <summary>
    /// Decides what a click leads to. In TW/TWT, rank 4 or more opens the share prompt. In JP/JPT,
    /// rank 6 or more may open the review prompt. Every other case advances immediately.
    /// </summary>
    void OnClick()
    {
        if (bCanClick)
        {
            bCanClick = false;

            if (m_HeroData.cRank >= 4)
			{
				if (GData.GetCountry() == GameMainObject.Country.TW
					|| GData.GetCountry() == GameMainObject.Country.TWT)
				{
					StartCoroutine(clickShareBtn());
					return;
				}
			}
            if (GData.GetCountry() == GameMainObject.Country.JP
                || GData.GetCountry() == GameMainObject.Country.JPT)
            {
                if (m_HeroData.cRank >= 6)
                {
                    //第一步驟、跳出確認視窗。
                    DB_QUEST_DATA step4 = null;
                    // The review prompt needs all five conditions: quest 1004 at step 2, fewer
                    // than 3 reviews recorded, string 170 present and the NEW_REVIEW_SYSTEM switch
                    // on. Otherwise the hero is advanced past as usual.
                    if (GData.PlayerParams.m_QuestData.TryGetValue(1004, out step4)
                        && step4.cStep == 2
                        && GData.PlayerParams.m_SelfData.nReviewTimes < 3
                        && _STRINGDATA_.GetString(170)!=null
                        && GData.PlayerParams.CheckSystemSwitchFlag(A2M_SNSwitch.SYSTEM_SWITCH_FLAG.NEW_REVIEW_SYSTEM))
                        StartCoroutine(clickFiveStarBtn());
                    else
                    {
                        // This is the same end-or-next decision used by each prompt handler below.
                        if (m_playIndex >= m_NewHeroList.Count)
                        {
                            if (m_EndCallBack != null) m_EndCallBack();
                            DestroyImmediate(gameObject);
                        }
                        else
                        {
                            StartCoroutine(AnimFadeout());
                        }
                    }
                    return;
                }
            }

            if (m_playIndex >= m_NewHeroList.Count)
            {
                if (m_EndCallBack != null) m_EndCallBack();
                DestroyImmediate(gameObject);
            }
            else
            {
                //進入下個分享介面
                StartCoroutine(AnimFadeout());
            }
        }
    }

    

    /// <summary>
    /// Fades every child of each effect object and slides the face off to the right and the info
    /// panel off to the left. It waits the 0.3 s those tweens take, loads the next hero, then waits
    /// frame by frame for the portrait callback before replaying with bFirst false.
    /// </summary>
    IEnumerator AnimFadeout()
    {

        GData.soundManager.PlaySound("click_page", "ResDATA/SOUND", false);

        foreach (GameObject obj in m_AnimList)
        {
            foreach (Transform tObj in obj.transform)
            {
                TweenAlpha obj_TA = tObj.gameObject.GetComponent<TweenAlpha>();
                if (obj_TA == null)
                {
                    obj_TA = tObj.gameObject.AddComponent<TweenAlpha>();
                }
                obj_TA.from = 1f;
                obj_TA.to = 0;
                obj_TA.duration = 0.3f;
                obj_TA.method = UITweener.Method.EaseOut;
                obj_TA.Reset();
                obj_TA.Play(true);
            }
        }

        if (m_HeroData.cRank >= 4)
        {
            // For rank 4 and above, the most recently spawned effect object also slides 800 units
            // left.
            TweenPosition obj_TP = m_AnimList[m_AnimList.Count - 1].AddComponent<TweenPosition>();
            obj_TP.from = obj_TP.transform.localPosition;
            obj_TP.to = obj_TP.transform.localPosition + new Vector3(-800, 0, 0);
            obj_TP.duration = 0.3f;
            obj_TP.method = UITweener.Method.EaseOut;
            obj_TP.Reset();
            obj_TP.Play(true);
        }

        m_FaceObj_TP.from = m_FaceObj_TP.transform.localPosition;
        m_FaceObj_TP.to = new Vector3(1024, -400, 0);
        m_FaceObj_TP.duration = 0.3f;
        m_FaceObj_TP.method = UITweener.Method.EaseOut;
        m_FaceObj_TP.Reset();
        m_FaceObj_TP.Play(true);
        m_InfoObj_TP.from = new Vector3(0, 0, 0);
        m_InfoObj_TP.to = new Vector3(-800, 0, 0);
        m_InfoObj_TP.duration = 0.3f;
        m_InfoObj_TP.method = UITweener.Method.EaseOut;
        m_InfoObj_TP.Reset();
        m_InfoObj_TP.Play(true);
        yield return new WaitForSeconds(0.3f);

        // The post-increment keeps m_playIndex one past the hero now loaded.
        SetData(m_NewHeroList.Keys.ToArray()[m_playIndex++]);
        while (!this.IsPrepareOK())
        {
            yield return null;
        }
        StartAnim(false);
    }
#endregion

    /// <summary>
    /// Shows the share confirmation; both answers continue the sequence through their own handlers.
    /// </summary>
    IEnumerator clickShareBtn()
    {
        AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), _STRINGDATA_.GetString(213), clickShareBtnYes, clickShareBtnNo);
        yield break;
    }
    /// <summary>
    /// Waits for review.txt to download from the front-start URL, then uses its body as the prompt
    /// text.
    /// </summary>
    IEnumerator clickFiveStarBtn()
    {
        WWW www = new WWW(WWWResLoader.WWW_FRONTSTART_URL + "review.txt");
        yield return www;
        AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1550), www.text, clickFiveStarBtnYes, clickFiveStarNo);
        yield break;
    }

    /// <summary>
    /// Because this runs after Update, a replay requested during this frame starts exactly once.
    /// </summary>
    void LateUpdate()
    {
        if (m_ReplayAnim)
        {
            m_ReplayAnim = false;
            this.StartAnim(false);
        }
    }

    /// <summary>
    /// A null result reports nothing; otherwise the server gets SHARE_FAILED or SHARE_SUCCESS for
    /// m_ShareHero.
    /// </summary>
    void FBShareCallBack(FBResult result)
    {
        if (result == null)
            return;

        if (result.Error != null)
        {
            NetworkTask.PostPacket(new C2M_FBShare()
            {
                cShareType = (byte)GameMainObject.ShareType.GET_NEW_HERO,
                lValue = m_ShareHero.lUniqID,
                cFBType = (byte)GameMainObject.ShareResult.SHARE_FAILED
            });
        }
        else
        {
            NetworkTask.PostPacket(new C2M_FBShare()
            {
                cShareType = (byte)GameMainObject.ShareType.GET_NEW_HERO,
                lValue = m_ShareHero.lUniqID,
                cFBType = (byte)GameMainObject.ShareResult.SHARE_SUCCESS
            });
        }

    }

    /// <summary>
    /// Builds the share text as "name(rank label)", where the rank label is string 136 plus the
    /// rank, e.g. rank 5 reads string 141.
    /// </summary>
    private void clickShareBtnYes()
    {
        _HERODATA_ currentHeroData = m_HeroData;
        string strContent = string.Format(_STRINGDATA_.GetString(204),
            (string.Format("{0}({1})", currentHeroData.pName, _STRINGDATA_.GetString(136u + currentHeroData.cRank))));
        // The hero is captured now because m_playIndex moves on below, before the share result
        // arrives; the lambda copies it into m_ShareHero just before reporting.
        DB_HERO_DATA shareHero = m_NewHeroList.Keys.ToArray()[m_playIndex - 1];
        StartCoroutine(GameMainObject.ShareToFB(_STRINGDATA_.GetString(203), strContent, result => { m_ShareHero = shareHero; FBShareCallBack(result); }));

        if (m_playIndex >= m_NewHeroList.Count)
        {
            if (m_EndCallBack != null) m_EndCallBack();
            DestroyImmediate(gameObject);
        }
        else
        {
            //進入下個分享介面
            StartCoroutine(AnimFadeout());
        }
    }
    /// <summary>
    /// Declining reports CANCEL_SHARE for the current hero, then continues the sequence.
    /// </summary>
    private void clickShareBtnNo()
    {
        NetworkTask.PostPacket(new C2M_FBShare()
        {
            cShareType = (byte)GameMainObject.ShareType.GET_NEW_HERO,
            lValue = m_NewHeroList.Keys.ToArray()[m_playIndex - 1].lUniqID,
            cFBType = (byte)GameMainObject.ShareResult.CANCEL_SHARE
        });

        if (m_playIndex >= m_NewHeroList.Count)
        {
            if (m_EndCallBack != null) m_EndCallBack();
            DestroyImmediate(gameObject);
        }
        else
        {
            //進入下個分享介面
            StartCoroutine(AnimFadeout());
        }
    }

    /// <summary>
    /// Opens the link held in string 170 and reports the review as SHARE_NO_RET_VAL without waiting
    /// for any outcome.
    /// </summary>
    private void clickFiveStarBtnYes()
    {
        Application.OpenURL(_STRINGDATA_.GetString(170));
        NetworkTask.PostPacket(new C2M_FBShare()
        {
            cShareType = (byte)GameMainObject.ShareType.REVIEW,
            lValue = 200113L,
            cFBType = (byte)GameMainObject.ShareResult.SHARE_NO_RET_VAL
        });

        if (m_playIndex >= m_NewHeroList.Count)
        {
            if (m_EndCallBack != null) m_EndCallBack();
            DestroyImmediate(gameObject);
        }
        else
        {
            //進入下個分享介面
            StartCoroutine(AnimFadeout());
        }
    }
    /// <summary>
    /// Reports the declined review, then continues the sequence.
    /// </summary>
    private void clickFiveStarNo()
    {
        NetworkTask.PostPacket(new C2M_FBShare()
        {
            cShareType = (byte)GameMainObject.ShareType.REVIEW,
            lValue = 200113L,
            cFBType = (byte)GameMainObject.ShareResult.CANCEL_SHARE
        });

        if (m_playIndex >= m_NewHeroList.Count)
        {
            if (m_EndCallBack != null) m_EndCallBack();
            DestroyImmediate(gameObject);
        }
        else
        {
            //進入下個分享介面
            StartCoroutine(AnimFadeout());
        }
    }

    /// <summary>
    /// Ends the whole queue at once, calling m_EndCallBack even if heroes remain.
    /// </summary>
    private void Skip(GameObject go)
    {
        if (m_EndCallBack != null) m_EndCallBack();
        DestroyImmediate(gameObject);
    }
}
