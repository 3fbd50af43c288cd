/*
 * Configures one shortcut button from a numeric type code. UpdateBtn maps the code to a sprite
 * name, a string-table title ID and the name of a method on MainScreen's object, and OnUpdateBtn
 * applies them. Clicks go through an NGUI UIButtonMessage on the same GameObject, so pressing the
 * button sends the named message to the target rather than calling code directly. Every update
 * hides the mail counter, and the new marker follows the state flag.
 */
using UnityEngine;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;

public class HotKey : MonoBehaviour
{
    public enum BtnType
    {
        HERO = 1,
        TEAMEDIT = 2,
        STAGE = 3,
        DRAWCARD = 4,
        SHOP = 5,
        INTENSIFY = 6,
        ACHIEVEMENT = 7,
        WORKSHOP = 8,
        BAG = 9,
        FRIEND = 10,
        VOICE = 11,
        ADVENTURE = 12,
        PVP = 13,
        EVENTBOOK = 14,
        MAIL = 15,
        GRIDRANK = 16,
    };

    /// <summary>
    /// Set by UpdateBtn to the last handled type; when the code has no case, it keeps its previous
    /// value.
    /// </summary>
    public BtnType m_BtnType;  // 类型
    public UISprite m_BtnPic;  // 图片
    public UILabel m_BtnName;  // 名字
    public GameObject m_New;
    public GameObject m_MailNumber;
    public UILabel m_Number;
    void Start()
    {

    }
    void Update()
    {

    }

    /// <summary>
    /// The cast has no range check and only codes 1 to 10 have cases. For VOICE through GRIDRANK,
    /// or any other value, only the mail counter is hidden, and the picture, label and click action
    /// stay as they were.
    /// </summary>
    public void UpdateBtn(int Type)
    {
        m_MailNumber.SetActive(false);
        // Never changed before use, so every handled case hides the m_New marker.
        bool bState = false;
        switch ((BtnType)Type)
	    {
            case BtnType.HERO:
                {
                    m_BtnType = BtnType.HERO;
                    OnUpdateBtn("HeroWndPic", 118, "OpenSelectHeroWnd", bState, MainScreen.self.gameObject);
                }
                break;
            case BtnType.TEAMEDIT:
                {
                    m_BtnType = BtnType.TEAMEDIT;
                    OnUpdateBtn("TeamEditWndPic", 133, "OpenTeamEditWnd", bState, MainScreen.self.gameObject);
                }
                break;
            case BtnType.STAGE:
                {
                    m_BtnType = BtnType.STAGE;
                    OnUpdateBtn("StageWndPic", 120, "OpenMapWnd", bState, MainScreen.self.gameObject);
                }
                break;
            case BtnType.DRAWCARD:
                {
                    m_BtnType = BtnType.DRAWCARD;
                    OnUpdateBtn("DrawCardWndPic", 119, "OpenDrawCardWnd", bState, MainScreen.self.gameObject);
                }
                break;
            case BtnType.SHOP:
                {
                    m_BtnType = BtnType.SHOP;
                    OnUpdateBtn("ShopWndPic", 122, "OpenShopWnd", bState, MainScreen.self.gameObject);
                }
                break;
            case BtnType.INTENSIFY:
                {
                    m_BtnType = BtnType.INTENSIFY;
                    OnUpdateBtn("IntensifyWndPic", 124, "OpenIntensifyWnd", bState, MainScreen.self.gameObject);
                }
                break;
            case BtnType.ACHIEVEMENT:
                {
                    m_BtnType = BtnType.ACHIEVEMENT;
                    OnUpdateBtn("AchievementWndPic", 123, "OpenAchievementWnd", bState, MainScreen.self.gameObject);
                }
                break;
            case BtnType.WORKSHOP:
                {
                    m_BtnType = BtnType.WORKSHOP;
                    OnUpdateBtn("WorkShopWndPic", 121, "OpenWorkShopWnd", bState, MainScreen.self.gameObject);
                }
                break;
            case BtnType.BAG:
                {
                    m_BtnType = BtnType.BAG;
                    OnUpdateBtn("ItemWndPic", 134, "OpenBagWnd", bState, MainScreen.self.gameObject);
                }
                break;
            case BtnType.FRIEND:
                {
                    m_BtnType = BtnType.FRIEND;
                    OnUpdateBtn("FriendWndPic", 132, "OpenFriendWnd", bState, MainScreen.self.gameObject);
                }
                break;
		}
    }

    // 更新快捷按钮
    void OnUpdateBtn(string BtnPic, uint uTitleID, string pOpenFunc, bool bState, GameObject Obj)
    {
        m_BtnPic.SetIconEx(BtnPic, "main_ui", "ESTDATA/MAIN/", false);
        m_BtnName.text = _STRINGDATA_.GetString(uTitleID);
        // An existing UIButtonMessage is reused, so repeated updates retarget one component
        // instead of adding another that would also fire on click.
        UIButtonMessage msg = base.gameObject.GetComponent<UIButtonMessage>();
        if (msg == null)
        {
            msg = base.gameObject.AddComponent<UIButtonMessage>();
        }
        // Target and method name together set the click action: for example HERO sends
        // OpenSelectHeroWnd to the MainScreen object. With includeChildren false, the message goes
        // to the target alone and not to its children.
        msg.target = Obj;
        msg.functionName = pOpenFunc;
        msg.trigger = UIButtonMessage.Trigger.OnClick;
        msg.includeChildren = false;
        m_New.SetActive(bState);
    }
}
