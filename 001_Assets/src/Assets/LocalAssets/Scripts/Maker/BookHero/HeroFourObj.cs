/*
 * Shows up to four hero portraits in one row of a scrollable book view, each with a number label,
 * a name label and a sprite animation. Create loads the prefab and stores the four group IDs, then
 * SetData must be called to bind input handlers and fill each slot from the game-data tables. A
 * short tap on a portrait plays a one-shot attack animation that then falls back to a looping wait
 * animation. A press held for 0.3 seconds opens a hero detail window built from a level-1 hero
 * record, or an alert when the player check for that ID fails. Dragging cancels both, so scrolling
 * the row never counts as a tap.
 */
using UnityEngine;
using System.Collections;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

/// <summary>
/// Each slot N (1 to 4) owns one set of the numbered fields below, and its press handler, detail
/// coroutine and animation chain touch only that set.
/// </summary>
public class HeroFourObj : MonoBehaviour
{
	/// <summary>
	/// Root of each slot; SetData deactivates it when the slot's ID is 0.
	/// </summary>
	public GameObject m_HeroObj1;//Ó¢ÐÛ1
	public GameObject m_HeroObj2;//Ó¢ÐÛ2
	public GameObject m_HeroObj3;//Ó¢ÐÛ3
	public GameObject m_HeroObj4;//Ó¢ÐÛ4
	/// <summary>
	/// Press and drag targets for the slots; Create adds a UIDragPanelContents to each.
	/// </summary>
	public GameObject m_PicBtn1;//Ó¢ÐÛ°´Å¤1
	public GameObject m_PicBtn2;//Ó¢ÐÛ°´Å¤2
	public GameObject m_PicBtn3;//Ó¢ÐÛ°´Å¤3
	public GameObject m_PicBtn4;//Ó¢ÐÛ°´Å¤4
	/// <summary>
	/// Portrait sprites; SetData renames each to its group ID so SetPicActive can look the record
	/// up again from the sprite alone.
	/// </summary>
	public UISprite  m_Pic1;//Ó¢ÐÛÍ¼Æ¬1
	public UISprite  m_Pic2;//Ó¢ÐÛÍ¼Æ¬2
	public UISprite  m_Pic3;//Ó¢ÐÛÍ¼Æ¬3
	public UISprite  m_Pic4;//Ó¢ÐÛÍ¼Æ¬4
	public UILabel m_HeroName1;//Ó¢ÐÛÃû³Æ1
	public UILabel m_HeroName2;//Ó¢ÐÛÃû³Æ2
	public UILabel m_HeroName3;//Ó¢ÐÛÃû³Æ3
	public UILabel m_HeroName4;//Ó¢ÐÛÃû³Æ4
	public UILabel m_HeroNo1;//Ó¢ÐÛ±àºÅ1
	public UILabel m_HeroNo2;//Ó¢ÐÛ±àºÅ2
	public UILabel m_HeroNo3;//Ó¢ÐÛ±àºÅ3
	public UILabel m_HeroNo4;//Ó¢ÐÛ±àºÅ4
	/// <summary>
	/// Group IDs used as keys into the _HEROGROUPDATA_ table; 0 means an empty slot.
	/// </summary>
	public uint m_PicID1;//Í¼Æ¬ID 1
	public uint m_PicID2;//Í¼Æ¬ID 2
	public uint m_PicID3;//Í¼Æ¬ID 3
	public uint m_PicID4;//Í¼Æ¬ID 4
	/// <summary>
	/// Per-slot animators, enabled only when the player check passes for that slot's ID, which also
	/// gates the tap animation.
	/// </summary>
	public UISpriteAnimation m_Ani1;//¶¯»­1
	public UISpriteAnimation m_Ani2;//¶¯»­2
	public UISpriteAnimation m_Ani3;//¶¯»­3
	public UISpriteAnimation m_Ani4;//¶¯»­4
	/// <summary>
	/// True while a slot's attack sequence runs, so repeated taps do not restart it; cleared in the
	/// matching KeepWait.
	/// </summary>
	private bool bShowAtk1 = false;
	private bool bShowAtk2 = false;
	private bool bShowAtk3 = false;
	private bool bShowAtk4 = false;
	 
	// Ó¢ÐÛ×éÐÅÏ¢
	_HEROGROUPDATA_ aHerpGroupData1 = null;
	/// <summary>
	/// Group records cached by SetData (with aHerpGroupData1 above); the animation methods build
	/// sprite prefixes from their uSDPicID, so they need SetData to have run first.
	/// </summary>
	_HEROGROUPDATA_ aHerpGroupData2 = null;
	_HEROGROUPDATA_ aHerpGroupData3 = null;
	_HEROGROUPDATA_ aHerpGroupData4 = null;
	
	/// <summary>
	/// Holds the position passed to Create or Clone.
	/// </summary>
	public Vector3 m_Center;
	/// <summary>
	/// Set by a drag and cleared on press-down; a coroutine that ends after release plays the tap
	/// animation only while this is false.
	/// </summary>
	private bool m_bDragState;//ÊÇ·ñÒÑÍÏ×§
	private bool m_bPressState;//ÊÇ·ñäÑ×¡
	
	/// <summary>
	/// Loads the prefab, parents and places it, and stores the four IDs; the slots stay unfilled
	/// until SetData is called.
	/// </summary>
	public static HeroFourObj Create(Transform Parent, Vector3 Pos,
	uint lPicID1, uint lPicID2, uint lPicID3, uint lPicID4)
	{

		HeroFourObj self = GData.dataLoadManager.LoadObject("HeroFourObj", "ResGUI/VientianeBookWnd/").GetComponent<HeroFourObj>();

		self.transform.parent = Parent;
		self.transform.localPosition = Pos;
		self.m_PicID1 = lPicID1;//Ó¢ÐÛÍ¼Æ¬id
		self.m_PicID2 = lPicID2;//Ó¢ÐÛÍ¼Æ¬id
		self.m_PicID3 = lPicID3;//Ó¢ÐÛÍ¼Æ¬id
		self.m_PicID4 = lPicID4;//Ó¢ÐÛÍ¼Æ¬id
		self.m_Center = Pos;//Ö÷ÉÁÑ¡ÖÐÑ¡Ê±µÄÎ»ÖÃ

		// Lets a drag that starts on a portrait move the enclosing draggable panel instead of
		// stopping at the button.
		self.m_PicBtn1.AddComponent<UIDragPanelContents>();
		self.m_PicBtn2.AddComponent<UIDragPanelContents>();
		self.m_PicBtn3.AddComponent<UIDragPanelContents>();
		self.m_PicBtn4.AddComponent<UIDragPanelContents>();
		
		NGUITools.SetActive(self.gameObject, true);
		
		return self;
	}
	
	//¿ËÂ¡
	public static HeroFourObj Clone(HeroFourObj src, Vector3 Pos,
	uint lPicID1, uint lPicID2, uint lPicID3, uint lPicID4)
	{
		// Adds a second HeroFourObj to the source's own GameObject that shares all the source's
		// child references but has its own IDs and position; no drag components are added and the
		// object is not activated here.
		HeroFourObj self = src.gameObject.AddComponent<HeroFourObj>();
		self.m_HeroObj1 = src.m_HeroObj1;
		self.m_HeroObj2 = src.m_HeroObj2;
		self.m_HeroObj3 = src.m_HeroObj3;
		self.m_HeroObj4 = src.m_HeroObj4;
		self.m_PicBtn1 = src.m_PicBtn1;
		self.m_PicBtn2 = src.m_PicBtn2;
		self.m_PicBtn3 = src.m_PicBtn3;
		self.m_PicBtn4 = src.m_PicBtn4;
		self.m_Pic1 = src.m_Pic1;
		self.m_Pic2 = src.m_Pic2;
		self.m_Pic3 = src.m_Pic3;
		self.m_Pic4 = src.m_Pic4;
		self.m_HeroName1 = src.m_HeroName1;
		self.m_HeroName2 = src.m_HeroName2;
		self.m_HeroName3 = src.m_HeroName3;
		self.m_HeroName4 = src.m_HeroName4;
		self.m_HeroNo1 = src.m_HeroNo1;
		self.m_HeroNo2 = src.m_HeroNo2;
		self.m_HeroNo3 = src.m_HeroNo3;
		self.m_HeroNo4 = src.m_HeroNo4;
		self.m_PicID1 = lPicID1;
		self.m_PicID2 = lPicID2;
		self.m_PicID3 = lPicID3;
		self.m_PicID4 = lPicID4;
		self.m_Ani1 = src.m_Ani1;
		self.m_Ani2 = src.m_Ani2;
		self.m_Ani3 = src.m_Ani3;
		self.m_Ani4 = src.m_Ani4;
		self.m_Center = Pos;
		return self;
	}
	
	// Call only after called Create  
	public void SetData()
	{
		//°ó¶¨ËÉÊÖÊÂ¼þ
		UIEventListener.Get(m_PicBtn1).onPress = OnPressEvt1;
		// Plain assignment replaces any earlier handler, so calling SetData again does not stack
		// callbacks.
		UIEventListener.Get(m_PicBtn2).onPress = OnPressEvt2;
		UIEventListener.Get(m_PicBtn3).onPress = OnPressEvt3;
		UIEventListener.Get(m_PicBtn4).onPress = OnPressEvt4;
		UIEventListener.Get(m_PicBtn1).onDrag = OnDragEvt;
		UIEventListener.Get(m_PicBtn2).onDrag = OnDragEvt;
		UIEventListener.Get(m_PicBtn3).onDrag = OnDragEvt;
		UIEventListener.Get(m_PicBtn4).onDrag = OnDragEvt;
		
		// Reused by all four slots; each branch overwrites it with that slot's hero record.
		_HERODATA_ herodata = null; 
		
		// The four blocks below are identical except for the slot index.
		if (m_PicID1 != 0)
		{
			aHerpGroupData1 = _GAMEDATA_<uint, _HEROGROUPDATA_>.GetData(m_PicID1);
			herodata = _GAMEDATA_<uint, _HERODATA_>.GetData(aHerpGroupData1.uHeroXID);
		
			// If the hero record is missing the method returns at once, so this slot and every
			// later slot keep whatever state they already had.
			if (aHerpGroupData1 == null || herodata == null)
				return;

			m_Pic1.gameObject.name = m_PicID1.ToString();
			// Places the sprite by the record's offset, e.g. nOffsetY 20 gives y = -20 - 68 = -88;
			// z 200 is replaced by -3 in SetPicActive once the icon finishes loading.
			m_Pic1.transform.localPosition = new Vector3(0, -aHerpGroupData1.nOffsetY - 68, 200);
			// The first frame name is uSDPicID plus "w-00"; for an ID of 12 that is "12w-00", the
			// first frame of the same "12w-0" sequence Ani1_KeepWait loops.
			m_Pic1.LoadAndSetIconEx(aHerpGroupData1.uSDPicID + "w-00",
				aHerpGroupData1.pPicPath, 
					"ResDATA/MERC_PIC/" + aHerpGroupData1.pPicPath + "/", SetPicActive, m_Pic1, true, true);

			// Pads to three digits, so hero number 7 shows "No.007"; numbers of 1000 or more are
			// shown unpadded.
			m_HeroNo1.text = "No." + aHerpGroupData1.uHeroNo.ToString().PadLeft(3, '0');
			m_HeroName1.text = herodata.pName;
			// Ones that fail the player check are tinted 70 percent of the way to black, giving
			// grey (0.3, 0.3, 0.3) at full alpha.
			m_Pic1.color = GData.PlayerParams.IsLogHeroPicID(m_PicID1) ? Color.white : Color.Lerp(Color.white, Color.black, 0.7f);
			if (!GData.PlayerParams.IsLogHeroPicID(m_PicID1))
				m_Ani1.enabled = false;
			else
				m_Ani1.enabled = true;
			m_HeroObj1.SetActive(true);
		}
		else
		{
			// An ID of 0 hides the whole slot and skips every lookup.
			m_HeroObj1.SetActive(false);
		}

		if (m_PicID2 != 0)
		{
			aHerpGroupData2 = _GAMEDATA_<uint, _HEROGROUPDATA_>.GetData(m_PicID2);
			herodata = _GAMEDATA_<uint, _HERODATA_>.GetData(aHerpGroupData2.uHeroXID);
			
			if (aHerpGroupData2 == null || herodata == null)
				return;

			m_Pic2.gameObject.name = m_PicID2.ToString();
			m_Pic2.transform.localPosition = new Vector3(0, -aHerpGroupData2.nOffsetY - 68, 200);
			m_Pic2.LoadAndSetIconEx(aHerpGroupData2.uSDPicID + "w-00", 
				aHerpGroupData2.pPicPath, 
					"ResDATA/MERC_PIC/" + aHerpGroupData2.pPicPath + "/", SetPicActive, m_Pic2, true, true);
			
			m_HeroNo2.text = "No." + aHerpGroupData2.uHeroNo.ToString().PadLeft(3, '0');
			m_HeroName2.text = herodata.pName;
			m_Pic2.color = GData.PlayerParams.IsLogHeroPicID(m_PicID2) ? Color.white : Color.Lerp(Color.white, Color.black, 0.7f);
			if (!GData.PlayerParams.IsLogHeroPicID(m_PicID2))
				m_Ani2.enabled = false;
			else
				m_Ani2.enabled = true;
			m_HeroObj2.SetActive(true);
		}
		else
		{
			m_HeroObj2.SetActive(false);
		}
		
		if (m_PicID3 != 0)
		{
			aHerpGroupData3 = _GAMEDATA_<uint, _HEROGROUPDATA_>.GetData(m_PicID3);
			herodata = _GAMEDATA_<uint, _HERODATA_>.GetData(aHerpGroupData3.uHeroXID);
			
			if (aHerpGroupData3 == null || herodata == null)
				return;

			m_Pic3.gameObject.name = m_PicID3.ToString();
			m_Pic3.transform.localPosition = new Vector3(0, -aHerpGroupData3.nOffsetY - 68, 200);
			m_Pic3.LoadAndSetIconEx(aHerpGroupData3.uSDPicID + "w-00", aHerpGroupData3.pPicPath, 
					"ResDATA/MERC_PIC/" + aHerpGroupData3.pPicPath + "/", SetPicActive, m_Pic3, true, true);
			
			m_HeroNo3.text = "No." + aHerpGroupData3.uHeroNo.ToString().PadLeft(3, '0');
			m_HeroName3.text = herodata.pName;
			m_Pic3.color = GData.PlayerParams.IsLogHeroPicID(m_PicID3) ? Color.white : Color.Lerp(Color.white, Color.black, 0.7f);
			if (!GData.PlayerParams.IsLogHeroPicID(m_PicID3))
				m_Ani3.enabled = false;
			else
				m_Ani3.enabled = true;
			m_HeroObj3.SetActive(true);
		}
		else
		{
			m_HeroObj3.SetActive(false);
		}
		
		if (m_PicID4 != 0)
		{
			aHerpGroupData4 = _GAMEDATA_<uint, _HEROGROUPDATA_>.GetData(m_PicID4);
			herodata = _GAMEDATA_<uint, _HERODATA_>.GetData(aHerpGroupData4.uHeroXID);
			
			if (aHerpGroupData4 == null || herodata == null)
				return;

			m_Pic4.gameObject.name = m_PicID4.ToString();
			m_Pic4.transform.localPosition = new Vector3(0, -aHerpGroupData4.nOffsetY - 68, 200);
			m_Pic4.LoadAndSetIconEx(aHerpGroupData4.uSDPicID + "w-00", 
				aHerpGroupData4.pPicPath, 
					"ResDATA/MERC_PIC/" + aHerpGroupData4.pPicPath + "/", SetPicActive, m_Pic4, true, true);
			
			m_HeroNo4.text = "No." + aHerpGroupData4.uHeroNo.ToString().PadLeft(3, '0');
			m_HeroName4.text = herodata.pName;
			m_Pic4.color = GData.PlayerParams.IsLogHeroPicID(m_PicID4) ? Color.white : Color.Lerp(Color.white, Color.black, 0.7f);
			if (!GData.PlayerParams.IsLogHeroPicID(m_PicID4))
				m_Ani4.enabled = false;
			else
				m_Ani4.enabled = true;
			m_HeroObj4.SetActive(true);
		}
		else
		{
			m_HeroObj4.SetActive(false);
		}
	}
	
	/// <summary>
	/// Any drag ends a pending long press: clearing m_bPressState makes the running coroutine leave
	/// its loop, and m_bDragState blocks its tap animation.
	/// </summary>
	void OnDragEvt(GameObject go, Vector2 v2)
	{
		m_bPressState = false;
		m_bDragState = true;
	}
	
	/// <summary>
	/// Press-down starts a timing coroutine; release only clears m_bPressState and lets that
	/// coroutine decide between tap and nothing.
	/// </summary>
	void OnPressEvt1(GameObject go, bool state)
	{
		m_bPressState = state;
		
		if (state)
		{
			m_bDragState = false;
			// Stops any earlier coroutine on this component so only one press is being timed at a
			// time.
			StopAllCoroutines();
			StartCoroutine("OpenHeroDetail1");
		}
	}
	
	void OnPressEvt2(GameObject go, bool state)
	{
		m_bPressState = state;
		
		if (state)
		{
			m_bDragState = false;
			StopAllCoroutines();
			StartCoroutine("OpenHeroDetail2");
		}
	}
	
	void OnPressEvt3(GameObject go, bool state)
	{
		m_bPressState = state;
		
		if (state)
		{
			m_bDragState = false;
			StopAllCoroutines();
			StartCoroutine("OpenHeroDetail3");
		}
	}
	
	void OnPressEvt4(GameObject go, bool state)
	{
		m_bPressState = state;
		
		if (state)
		{
			m_bDragState = false;
			StopAllCoroutines();
			StartCoroutine("OpenHeroDetail4");
		}
	}
	
	/// <summary>
	/// Polls once per frame while the press lasts: a started drag ends it silently, 0.3 seconds of
	/// holding opens detail or alert, and a release before that plays the tap animation unless a
	/// drag occurred.
	/// </summary>
	IEnumerator OpenHeroDetail1()
	{
		float fStartTime = Time.time;
		
		while(m_bPressState)
		{
			// Catches a drag that NGUI has begun before OnDragEvt has run on this object.
			if (UICamera.currentTouch!=null && UICamera.currentTouch.dragStarted)
				yield break;
			
			// Long-press threshold; e.g. a press starting at 5.0 s triggers on the first frame at
			// or after 5.3 s.
			if (Time.time - fStartTime>=0.3f)
			{
				if (GData.PlayerParams.IsLogHeroPicID(m_PicID1))
				{
					_HEROGROUPDATA_ tGroupData = _GAMEDATA_<uint, _HEROGROUPDATA_>.GetData(m_PicID1);
					DB_HERO_DATA dbdata = CreateFakeHero(tGroupData.uHeroXID);
					// Destroys an already open detail window first so at most one exists.
					if (GeneralWnd<HeroDetailWnd>.m_Self != null)
						GeneralWnd<HeroDetailWnd>.DestroyWnd();
					HeroDetailWnd.Create(MainScreen.self.transform.parent, new Vector3(0, 0, -1350), dbdata, true, true, true);
				}
				else
				{
					// Otherwise shows string-table entry 5819 formatted with the slot's displayed
					// name, parented to the book window.
					AlertWnd.Create(GeneralWnd<VientianeBookWnd>.m_Self.transform, new Vector3(0, 0, -1200),
					string.Format(_STRINGDATA_.GetString(5819), this.m_HeroName1.text), null, false);
				}
				
				yield break;
			}
			
			// Yields to the end of each frame, so the held-time check runs once per frame.
			yield return new WaitForEndOfFrame();
		}
		
		// Reached only after release or a drag; m_bDragState distinguishes a tap from the end of a
		// scroll.
		if (!m_bDragState)
			Ani1_Atk(m_PicBtn1.gameObject);
		
		yield break;
	}
	
	/// <summary>
	/// Same flow as OpenHeroDetail1 for slot 2.
	/// </summary>
	IEnumerator OpenHeroDetail2()
	{
		float fStartTime = Time.time;
		
		while(m_bPressState)
		{
			if (UICamera.currentTouch!=null && UICamera.currentTouch.dragStarted)
				yield break;
			
			if (Time.time - fStartTime>=0.3f)
			{
				if (GData.PlayerParams.IsLogHeroPicID(m_PicID2))
				{
					_HEROGROUPDATA_ tGroupData = _GAMEDATA_<uint, _HEROGROUPDATA_>.GetData(m_PicID2);
					DB_HERO_DATA dbdata = CreateFakeHero(tGroupData.uHeroXID);
					if (GeneralWnd<HeroDetailWnd>.m_Self != null)
						GeneralWnd<HeroDetailWnd>.DestroyWnd();
					HeroDetailWnd.Create(MainScreen.self.transform.parent, new Vector3(0, 0, -1350), dbdata, true, true, true);
				}
				else
				{
					AlertWnd.Create(GeneralWnd<VientianeBookWnd>.m_Self.transform, new Vector3(0, 0, -1200),
					string.Format(_STRINGDATA_.GetString(5819), m_HeroName2.text), null, false);
				}
				
				yield break;
			}
			
			yield return new WaitForEndOfFrame();
		}

		if (!m_bDragState)
			Ani2_Atk(m_PicBtn1.gameObject);
		
		yield break;
	}
	
	/// <summary>
	/// Same flow as OpenHeroDetail1 for slot 3.
	/// </summary>
	IEnumerator OpenHeroDetail3()
	{
		float fStartTime = Time.time;
		
		while(m_bPressState)
		{
			if (UICamera.currentTouch!=null && UICamera.currentTouch.dragStarted)
				yield break;
			
			if (Time.time - fStartTime>=0.3f)
			{
				if (GData.PlayerParams.IsLogHeroPicID(m_PicID3))
				{
					_HEROGROUPDATA_ tGroupData = _GAMEDATA_<uint, _HEROGROUPDATA_>.GetData(m_PicID3);
					DB_HERO_DATA dbdata = CreateFakeHero(tGroupData.uHeroXID);
					if (GeneralWnd<HeroDetailWnd>.m_Self != null)
						GeneralWnd<HeroDetailWnd>.DestroyWnd();
					HeroDetailWnd.Create(MainScreen.self.transform.parent, new Vector3(0, 0, -1350), dbdata, true, true, true);
				}
				else
				{
					AlertWnd.Create(GeneralWnd<VientianeBookWnd>.m_Self.transform, new Vector3(0, 0, -1200),
					string.Format(_STRINGDATA_.GetString(5819), m_HeroName3.text), null, false);
				}
				
				yield break;
			}
			
			yield return new WaitForEndOfFrame();
		}

		if (!m_bDragState)
			Ani3_Atk(m_PicBtn1.gameObject);
		
		yield break;
	}
	
	/// <summary>
	/// Same flow as OpenHeroDetail1 for slot 4.
	/// </summary>
	IEnumerator OpenHeroDetail4()
	{
		float fStartTime = Time.time;
		
		while(m_bPressState)
		{
			if (UICamera.currentTouch!=null && UICamera.currentTouch.dragStarted)
				yield break;
			
			if (Time.time - fStartTime>=0.3f)
			{
				if (GData.PlayerParams.IsLogHeroPicID(m_PicID4))
				{
					_HEROGROUPDATA_ tGroupData = _GAMEDATA_<uint, _HEROGROUPDATA_>.GetData(m_PicID4);
					DB_HERO_DATA dbdata = CreateFakeHero(tGroupData.uHeroXID);
					if (GeneralWnd<HeroDetailWnd>.m_Self != null)
						GeneralWnd<HeroDetailWnd>.DestroyWnd();
					HeroDetailWnd.Create(MainScreen.self.transform.parent, new Vector3(0, 0, -1350), dbdata, true, true, true);
				}
				else
				{
					AlertWnd.Create(GeneralWnd<VientianeBookWnd>.m_Self.transform, new Vector3(0, 0, -1200),
					string.Format(_STRINGDATA_.GetString(5819), m_HeroName4.text), null, false);
				}
				
				yield break;
			}
			
			yield return new WaitForEndOfFrame();
		}

		if (!m_bDragState)
			Ani4_Atk(m_PicBtn1.gameObject);
		
		yield break;
	}

	/// <summary>
	/// Load callback from LoadAndSetIconEx; recovers the group ID from the sprite's GameObject name
	/// set in SetData and moves the sprite forward to z -3.
	/// </summary>
	void SetPicActive(object obj)
	{
		UISprite texture = obj as UISprite;

		if (obj == null)
			return;

		// Convert.ToUInt32 throws if the name is not a number, so the rename in SetData must
		// happen before the load.
		_HEROGROUPDATA_ tGroupData = _GAMEDATA_<uint,
			_HEROGROUPDATA_>.GetData(System.Convert.ToUInt32(texture.gameObject.name));
		texture.gameObject.transform.localPosition = new Vector3(0, -tGroupData.nOffsetY - 68, -3);
	}
	

	/// <summary>
	/// ´´½¨ÐéÄâÓ¢ÐÛÊý¾Ý
	/// </summary>
	/// <param name="uHeroID">Ó¢ÐÛÊý¾ÝID</param>
	/// <returns>Ó¢ÐÛÐÅÏ¢</returns>
	DB_HERO_DATA CreateFakeHero(uint uHeroID)
	{
		// Returns null when the hero ID has no table entry.
		_HERODATA_ herodata = _GAMEDATA_<uint, _HERODATA_>.GetData(uHeroID);
		
		if (herodata == null)
			return null;
		
		// Builds a level-1 record with no experience, no account and zero reinforcement, taking
		// only weapon and armor from the hero table.
		DB_HERO_DATA hero = new DB_HERO_DATA();
		// Fresh value from Utility.lUnique, used as the record's ID.
		hero.lUniqID = TELRELIN.Utility.lUnique;//Ó¢ÐÛID
		hero.nLevel = 1;
		hero.lAccID = 0;
		hero.lExp = 0;
		hero.uFlag = 0;
		hero.uXID = uHeroID;
		hero.lDeleteTime = 0;
		hero.uGP = 0;
		hero.uWeapon = herodata.uWeapon;
		hero.uWReinHP = 0;
		hero.uWReinATK = 0;
		hero.uWReinDEF = 0;
		hero.uWReinCRIT = 0;
		hero.uArmor = herodata.uArmor;
		hero.uAReinHP = 0;
		hero.uAReinATK = 0;
		hero.uAReinDEF = 0;
		hero.uAReinCRIT = 0;
		return hero;
	}
	
	/// <summary>
	/// Starts the tap sequence: the attack frames play once, Ani1_Atk2 plays them once more, then
	/// Ani1_KeepWait switches back to the looping wait frames.
	/// </summary>
	void Ani1_Atk(GameObject Obj)
	{
		if (m_Ani1 == null || !m_Ani1.enabled)
			return;
		
		// Ignores taps while a sequence is already running.
		if (bShowAtk1 == true)
			return;
		
		bShowAtk1 = true;
		m_Ani1.loop = false;//²»Ñ­»·²¥·Å
		// Prefix for the attack frames, e.g. "12a-0" for an ID of 12.
		m_Ani1.namePrefix = aHerpGroupData1.uSDPicID + GetAtkName;
		m_Ani1.Reset();
		// The animator calls this when the non-looping run reaches its last frame, which drives
		// the chain onward.
		m_Ani1.mEndCallBack = Ani1_Atk2;
		m_Ani1.enabled = true;
	}
	
	/// <summary>
	/// Reset keeps the attack prefix and the loop flag, so this plays the attack frames a second
	/// time before handing on to KeepWait.
	/// </summary>
	void Ani1_Atk2()
	{
		m_Ani1.Reset();
		m_Ani1.mEndCallBack = Ani1_KeepWait;
		m_Ani1.enabled = true;
	}
	
	/// <summary>
	/// Restores looping wait frames, clears the callback so the loop never re-enters the chain, and
	/// allows the next tap.
	/// </summary>
	void Ani1_KeepWait()
	{
		m_Ani1.loop = true;
		m_Ani1.namePrefix = aHerpGroupData1.uSDPicID + GetWaitName;
		m_Ani1.Reset();
		m_Ani1.enabled = true;
		m_Ani1.mEndCallBack = null;
		bShowAtk1 = false;
	}
	
	/// <summary>
	/// Slots 2 to 4 repeat the Ani1 chain with their own fields.
	/// </summary>
	void Ani2_Atk(GameObject Obj)
	{
		if (m_Ani2 == null || !m_Ani2.enabled)
			return;
		
		if (bShowAtk2 == true)
			return;
		
		bShowAtk2 = true;
		m_Ani2.loop = false;//²»Ñ­»·²¥·Å
		m_Ani2.namePrefix = aHerpGroupData2.uSDPicID + GetAtkName;
		m_Ani2.Reset();
		m_Ani2.mEndCallBack = Ani2_Atk2;
		m_Ani2.enabled = true;
	}
	
	void Ani2_Atk2()
	{
		m_Ani2.Reset();
		m_Ani2.mEndCallBack = Ani2_KeepWait;
		m_Ani2.enabled = true;
	}
	
	void Ani2_KeepWait()
	{
		m_Ani2.loop = true;
		m_Ani2.namePrefix = aHerpGroupData2.uSDPicID + GetWaitName;
		m_Ani2.Reset();
		m_Ani2.enabled = true;
		m_Ani2.mEndCallBack = null;
		bShowAtk2 = false;
	}
	
	void Ani3_Atk(GameObject Obj)
	{
		if (m_Ani3 == null || !m_Ani3.enabled)
			return;
		
		if (bShowAtk3 == true)
			return;
		
		bShowAtk3 = true;
		m_Ani3.loop = false;//²»Ñ­»·²¥·Å
		m_Ani3.namePrefix = aHerpGroupData3.uSDPicID + GetAtkName;
		m_Ani3.Reset();
		m_Ani3.mEndCallBack = Ani3_Atk2;
		m_Ani3.enabled = true;
	}
	
	void Ani3_Atk2()
	{
		m_Ani3.Reset();
		m_Ani3.mEndCallBack = Ani3_KeepWait;
		m_Ani3.enabled = true;
	}
	
	void Ani3_KeepWait()
	{
		m_Ani3.loop = true;
		m_Ani3.namePrefix = aHerpGroupData3.uSDPicID + GetWaitName;
		m_Ani3.Reset();
		m_Ani3.enabled = true;
		m_Ani3.mEndCallBack = null;
		bShowAtk3 = false;
	}
	
	void Ani4_Atk(GameObject Obj)
	{
		if (m_Ani4 == null || !m_Ani4.enabled)
			return;
		
		if (bShowAtk4 == true)
			return;

		bShowAtk4 = true;
		m_Ani4.loop = false;//²»Ñ­»·²¥·Å
		m_Ani4.namePrefix = aHerpGroupData4.uSDPicID + GetAtkName;
		m_Ani4.Reset();
		m_Ani4.mEndCallBack = Ani4_Atk2;
		m_Ani4.enabled = true;
	}
	
	void Ani4_Atk2()
	{
		m_Ani4.Reset();
		m_Ani4.mEndCallBack = Ani4_KeepWait;
		m_Ani4.enabled = true;
	}
	
	void Ani4_KeepWait()
	{
		m_Ani4.loop = true;
		m_Ani4.namePrefix = aHerpGroupData4.uSDPicID + GetWaitName;
		m_Ani4.Reset();
		m_Ani4.enabled = true;
		m_Ani4.mEndCallBack = null;
		bShowAtk4 = false;
	}
	
	/// <summary>
	/// Suffixes joined to uSDPicID to form the animator's frame-name prefix for attack and for
	/// wait.
	/// </summary>
	string GetAtkName
	{
		get
		{
			return "a-0";
		}
	}
	
	string GetWaitName
	{
		get
		{
			return "w-0";
		}
	}
}
