/*
 * Shows one equipment entry in the event book. Create loads the prefab and stores the equipment
 * record and tip callback, then SetPic loads the icon. When the entry is not shown (bShow false),
 * the icon and background are grayed once the icon has loaded. Tapping the tip button forwards
 * m_EquipData to the callback only for shown entries.
 */
using UnityEngine;
using TELRELIN.GameData;

public class EventBookEquip : MonoBehaviour
{
    public delegate void ShowItem(_EQUIPDATA_ EquipData);

    public UISprite m_Bg;
    public UISprite m_Pic;

    public GameObject m_ShowItemTipBtn;

    public _EQUIPDATA_ m_EquipData;

    public ShowItem m_ShowItemTip = null;

    public bool bCanShowItemTip = false;

    void Start()
    {
    }

    void Update()
    {
        if(Input.GetKey(KeyCode.K))
        {
            SetGray(null);
        }
    }

    /// <summary>
    /// Does nothing while bCanShowItemTip is false or when no callback was given.
    /// </summary>
    private void ShowItemTip(GameObject Obj)
    {
        if(bCanShowItemTip && m_ShowItemTip != null)
        {
            m_ShowItemTip(m_EquipData);
        }
    }

    public static EventBookEquip Create(Transform Parent, Vector3 Pos, _EQUIPDATA_ EquipData, bool bShow, ShowItem ShowItemTip)
    {
        EventBookEquip MyObj = GData.dataLoadManager.LoadObject("EventBookEquip", "ResGUI/EventBookWnd/").GetComponent<EventBookEquip>();

        MyObj.transform.parent = Parent;
        MyObj.transform.localPosition = Pos;

        NGUITools.SetActive(MyObj.gameObject, true);

        MyObj.m_ShowItemTip = ShowItemTip;
        MyObj.m_EquipData = EquipData;

        UIEventListener.Get(MyObj.m_ShowItemTipBtn).onClick = MyObj.ShowItemTip;

        MyObj.SetPic(EquipData.pIcon, bShow);
        return MyObj;
    }

    /// <summary>
    /// bShow also decides whether tips are allowed. For hidden entries the graying runs in the load
    /// callback, after the icon has loaded.
    /// </summary>
    private void SetPic(string pPicID, bool bShow)
    {
        bCanShowItemTip = bShow;
        if(bShow)
        {
            m_Pic.LoadAndSetIconEx(pPicID, "item_icon", "ResDATA/ICON/");
        }
        else
        {
            WWWResLoader.LoadResBack Callback = SetGray;
            m_Pic.LoadAndSetIconEx(pPicID, "item_icon", "ResDATA/ICON/", Callback, (object)m_Pic);
        }
    }

    /// <summary>
    /// The argument is not read; both the picture and the background sprite are grayed.
    /// </summary>
    private void SetGray(object obj)
    {
        m_Pic.ChangeGray();
        m_Bg.ChangeGray();
    }
}
