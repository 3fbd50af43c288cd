/*
 * Configures a main-screen menu button from data passed to Init. Init sets its image-button
 * sprites, loads the normal sprite from the mainscreen_ui atlas, sets the title and tooltip from
 * string IDs, and adds a UIButtonMessage that sends pOpenFunc to the main screen on click. Start
 * adds a click sound.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN;

public class MenuBtn : MonoBehaviour {

    public uint uFlag;      // 메뉴 버튼 Flag

    public UILabel m_Title;     // 메뉴 버튼 이름
    public UILabel m_New;       // 새로 들어온 메뉴




    
    // Use this for initialization
	void Start () {

        // Using += keeps other click handlers, such as the one Init's UIButtonMessage relies on,
        // alongside the sound.
        UIEventListener.Get(this.gameObject).onClick += ClickOnBtn;

	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Init(GameObject m_MainScreen, string pNormal, string pHover, string pPress, uint uTitleID, uint uTipID, string pOpenFunc)
    {
        // The object must already carry UIImageButton and TooltipG, since both are used without
        // null checks.
        UIImageButton UIImageB = this.gameObject.GetComponent<UIImageButton>();
        UIImageB.normalSprite = pNormal;
        UIImageB.hoverSprite = pHover;
        UIImageB.pressedSprite = pPress;

        UIImageB.target.SetIconEx(pNormal, "mainscreen_ui", "ResDATA/MAINSCREEN/", false);

        m_Title.text = _STRINGDATA_.GetString(uTitleID);

        TooltipG Tsp = this.gameObject.GetComponent<TooltipG>();
        Tsp.m_pTipText = _STRINGDATA_.GetString(uTipID);
        Tsp.m_bActive = true;

        UIButtonMessage Mess = this.gameObject.AddComponent<UIButtonMessage>();
        Mess.target = m_MainScreen;
        // The target method is invoked by name, so pOpenFunc must match a method on m_MainScreen.
        Mess.functionName = pOpenFunc;
        Mess.trigger = UIButtonMessage.Trigger.OnClick;
        Mess.includeChildren = false;
    }



    public void ClickOnBtn(GameObject obj)
    {
        GData.soundManager.PlaySound("click_tab", "ResDATA/SOUND");
    }
}
