/*
 * Shows one hero in the event book, either as an animated idle sprite or as a dark still image
 * when the hero is not shown or its group data is missing. Create calls SetPic to look up the hero
 * group and hero records by picture ID. A press held for 0.3 seconds opens HeroDetailWnd if the
 * picture is logged for the player, using a level-1 record built by CreateFakeHero; otherwise it
 * opens an alert. A shorter press released without dragging plays the attack animation through
 * Atk, Atk2 and KeepWait, which then returns to the idle loop.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class EventBookHero : MonoBehaviour
{
    public GameObject m_PicAtkBtn;
    public UISprite m_Pic;
    public UISpriteAnimation m_Ani;
    public UILabel m_HeroName;

    /// <summary>
    /// True while the attack sequence runs, so further taps are ignored until KeepWait clears it.
    /// </summary>
    private bool bShowAtk = false;

    /// <summary>
    /// Set by a drag and cleared by a new press; while set, releasing the press does not start the
    /// attack.
    /// </summary>
    private bool m_bDragState = false;
    private bool m_bPressState = false;

    private _HEROGROUPDATA_ m_GroupData = null;
    private _HERODATA_ m_HeroData = null;

    void Start()
    {
        UIEventListener.Get(m_PicAtkBtn).onPress = OnPressEvt1;
        UIEventListener.Get(m_PicAtkBtn).onDrag = OnDragEvt;
    }

    public static EventBookHero Create(Transform Parent,Vector3 Pos, uint uPicID, bool bShow)
    {
        EventBookHero MyObj = GData.dataLoadManager.LoadObject("EventBookHero", "ResGUI/EventBookWnd/").GetComponent<EventBookHero>();

        MyObj.transform.parent = Parent;
        MyObj.transform.localPosition = Pos;

        NGUITools.SetActive(MyObj.gameObject, true);

        MyObj.SetPic(uPicID);

        // Setting m_Ani to null makes Atk return at once, so dark entries never animate; the color
        // tints the sprite to 20% brightness.
        if (!bShow || MyObj.m_GroupData == null)
        {
            MyObj.m_Ani.enabled = false;
            MyObj.m_Ani = null;
            MyObj.m_Pic.color = new Color(0.2f,0.2f,0.2f);
        }
        else
        {
            MyObj.m_Ani.enabled = true;
            // Idle frames are named by the group's picture ID followed by "w-0".
            MyObj.m_Ani.namePrefix = MyObj.m_GroupData.uSDPicID + MyObj.GetWaitName;
        }
        return MyObj;
    }

    private void SetPic(uint uPicID)
    {
        // Unknown IDs are only logged and leave both records null, which Create then treats as not
        // shown.
        _HEROGROUPDATA_ GData = _GAMEDATA_<uint, _HEROGROUPDATA_>.GetData(uPicID);
        if (GData == null)
        {
            Debug.Log(uPicID);
            return;
        }
        m_HeroData = _GAMEDATA_<uint, _HERODATA_>.GetData(GData.uHeroXID);
        this.m_GroupData = GData;
        // Shifts the picture down by the group's offset plus 68; for example, nOffsetY 10 gives y
        // -78.
        m_Pic.transform.localPosition = new Vector3(0, -m_GroupData.nOffsetY-68,-3);
        m_Pic.LoadAndSetIconEx(m_GroupData.uSDPicID+"w-00", m_GroupData.pPicPath, "ResDATA/MERC_PIC/"+m_GroupData.pPicPath+"/", false, true);
    }
    private void OnDragEvt(GameObject go, Vector2 v2)
    {
        m_bPressState = false;
        m_bDragState = true;
    }
    /// <summary>
    /// Each new press stops any running hold coroutine and starts a fresh one.
    /// </summary>
    private void OnPressEvt1(GameObject go, bool state)
    {
        m_bPressState = state;
        if (state)
        {
            m_bDragState = false;
            StopAllCoroutines();
            StartCoroutine("OpenHeroDetail1");
        }
    }
    /// <summary>
    /// Checks once per frame while pressed. A started drag ends it silently, and reaching 0.3 s
    /// opens the detail or alert window and ends it without attacking. If the press ends first, the
    /// attack plays unless a drag was recorded.
    /// </summary>
    IEnumerator OpenHeroDetail1()
    {
        float fStartTime = Time.time;
        while (m_bPressState)
        {
            if (UICamera.currentTouch != null && UICamera.currentTouch.dragStarted)
                yield break;

            if (Time.time - fStartTime >= 0.3)
            {
                if(GData.PlayerParams.IsLogHeroPicID(m_GroupData.uSDPicID))
                {
                    DB_HERO_DATA dbdata = CreateFakeHero(m_GroupData.uHeroXID);
                    if (GeneralWnd<HeroDetailWnd>.m_Self != null)
                    {
                        // Any open detail window is destroyed before the new one is created.
                        GeneralWnd<HeroDetailWnd>.DestroyWnd();
                    }
                    HeroDetailWnd.Create(MainScreen.self.transform.parent, new Vector3(0, 0, -1350), dbdata, true,true, true);
                }
                else
                {
                    AlertWnd.Create(GeneralWnd<VientianeBookWnd>.m_Self.transform, new Vector3(0, 0, -1200), string.Format(_STRINGDATA_.GetString(5819), m_HeroData.pName));
                }
                yield break;
            }
            yield return new WaitForEndOfFrame();
        }
        if (!m_bDragState)
            Atk(m_PicAtkBtn.gameObject);
    }

    /// <summary>
    /// Plays the attack frames once without looping. Atk2 then plays them a second time, and
    /// KeepWait restores the looping idle frames and clears bShowAtk.
    /// </summary>
    private void Atk(GameObject Obj)
    {
        if (m_Ani == null)
            return;

        if (bShowAtk)
            return;

        bShowAtk = true;
        m_Ani.loop = false;
        m_Ani.namePrefix = m_GroupData.uSDPicID + GetAtkName;
        m_Ani.Reset();
        m_Ani.mEndCallBack = Atk2;
        m_Ani.enabled = true;
    }

    private void Atk2()
    {
        m_Ani.Reset();
        m_Ani.mEndCallBack = KeepWait;
        m_Ani.enabled = true;
    }

    private void KeepWait()
    {
        m_Ani.loop = true;
        m_Ani.namePrefix = m_GroupData.uSDPicID + GetWaitName;
        m_Ani.Reset();
        m_Ani.enabled = true;
        m_Ani.mEndCallBack = null;
        bShowAtk = false;
    }

    private string GetAtkName
    {
        get
        {
            return "a-0";
        }
    }

    private string GetWaitName
    {
        get
        {
            return "w-0";
        }
    }

    /// <summary>
    /// Returns null for an unknown hero ID. Otherwise it returns a level-1 record with zero
    /// experience and no reinforcements, carrying the hero's default weapon and armor.
    /// </summary>
    private DB_HERO_DATA CreateFakeHero(uint uHeroID)
    {
        _HERODATA_ rMatrixData = _GAMEDATA_<uint, _HERODATA_>.GetData(uHeroID);
        if (rMatrixData == null)
        {
            return null;
        }

        DB_HERO_DATA rHeroData = new DB_HERO_DATA();

        rHeroData.lUniqID = TELRELIN.Utility.lUnique;       //生成唯一ID
        rHeroData.nLevel = (byte)1;
        rHeroData.lAccID = 0;
        rHeroData.lExp = 0;
        rHeroData.uFlag = 0;
        rHeroData.uXID = uHeroID;
        rHeroData.lDeleteTime = 0;
        rHeroData.uGP = 0;

        rHeroData.uWeapon = rMatrixData.uWeapon;
        rHeroData.uWReinHP = 0;
        rHeroData.uWReinATK = 0;
        rHeroData.uWReinDEF = 0;
        rHeroData.uWReinCRIT = 0;

        rHeroData.uArmor = rMatrixData.uArmor;
        rHeroData.uAReinHP = 0;
        rHeroData.uAReinATK = 0;
        rHeroData.uAReinDEF = 0;
        rHeroData.uAReinCRIT = 0;

        return rHeroData;
    }
}
