/*
 * Builds one equipment panel for a hero. It shows either the item in uWeapon (type 1) or uArmor
 * (type 2) with its name, rank, icon and attribute icon, plus four rows of slot lights, one row
 * per stat. Create loads the prefab, fills it and adds a StatusLight for each slot. The two
 * buttons wired in Start go through OnClickBtn, which hands the chosen SubsetType to
 * MainScreen.ShowMenu. Its callback OpenCallBack hides EquipWnd and opens the upgrade or change
 * window for the stored hero and equipment type.
 */
using System.Linq;
using System.Text;
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class EquipWndObj : MonoBehaviour 
{
  
    /// <summary>
    /// The order matches the m_StatusArea indices used in Create: 0 attack, 1 defence, 2 health, 3
    /// critical.
    /// </summary>
    public enum StatusType : byte
    {
        ATTACK,     //攻撃力
        DEFENCE,    //防御力
        HEALTH,     //生命力
        CRITICAL,    //暴击率
    }
    /// <summary>
    /// Chosen by the two buttons: index 0 of m_EquipBtns maps to UPGRADE and index 1 to CHANGE.
    /// </summary>
    public enum SubsetType : byte
    {
        UPGRADE ,     //升级
        CHANGE, //转换
    }
    public UILabel m_EquipTile;
    public UILabel m_EquipName;
    public UILabel m_EquipRank;
    public UISprite m_EquipPic;
    public UISprite m_EquipType;
    public Transform[] m_StatusArea;
    public UIGrid[] m_StatusAreaGrid;
    public UIButton[] m_EquipBtns;
    public DB_HERO_DATA m_HeroDBData = new DB_HERO_DATA();
    /// <summary>
    /// Kept from Create so OpenCallBack can pass the sub-window the same equipment type, 1 or 2.
    /// </summary>
    byte cEquipType;
    private EquipWnd m_EquipWnd;
    void Start() 
    {
        UIEventListener.Get(m_EquipBtns[0].gameObject).onClick = OnClickUpgrade;
        UIEventListener.Get(m_EquipBtns[1].gameObject).onClick = OnClickChange;
    }
    /// <summary>
    /// Returns null for a null hero; otherwise the returned panel is already parented, placed at
    /// local z -10 and active.
    /// </summary>
    public static EquipWndObj Create(Transform parent,DB_HERO_DATA heroDBData, byte equipType )
    {
        if (heroDBData == null)
            return null;
        // Any equipType other than 1 or 2 leaves this default-constructed record in place, and the
        // reinforcement values below then come from the armor fields.
        _EQUIPDATA_ equipData = new _EQUIPDATA_();
        EquipWndObj equipWndObj = GData.dataLoadManager.LoadObject("EquipWndObj", "ResGUI/EquipWnd/").GetComponent<EquipWndObj>();
        equipWndObj.m_HeroDBData = heroDBData;
        equipWndObj.cEquipType = equipType;
        equipWndObj.transform.parent = parent;
        equipWndObj.transform.localPosition = new Vector3(0f, 0f, -10f);
        NGUITools.SetActive(equipWndObj.gameObject, true);
        if (equipType == 1)
        {
            equipWndObj.name = "EquipWndObj1";
            equipWndObj.m_EquipTile.text = _STRINGDATA_.GetString(1241);
            equipData = _GAMEDATA_<uint, _EQUIPDATA_>.GetData(heroDBData.uWeapon);
        }
        else if (equipType == 2)
        {
            equipWndObj.name = "EquipWndObj2";
            equipWndObj.m_EquipTile.text = _STRINGDATA_.GetString(1274);
            equipData = _GAMEDATA_<uint, _EQUIPDATA_>.GetData(heroDBData.uArmor);
        }
        // Each stat's reinforcement count comes from the weapon fields for type 1 and from the
        // armor fields otherwise; it decides how many lights of that row are lit.
        uint attackRein = equipType == 1 ? heroDBData.uWReinATK:heroDBData.uAReinATK ;
        uint defenceRein = equipType == 1 ? heroDBData.uWReinDEF:heroDBData.uAReinDEF;
        uint healthRein = equipType == 1 ? heroDBData.uWReinHP:heroDBData.uAReinHP;
        uint criticalRein = equipType == 1 ? heroDBData.uWReinCRIT:heroDBData.uAReinCRIT;
        equipWndObj.m_EquipName.text = equipData.pName;
        equipWndObj.m_EquipRank.text = equipData.cRank.ToString();
        equipWndObj.m_EquipPic.LoadAndSetIconEx(equipData.pIcon, "item_icon", "ResDATA/ICON/");
        // Attribute 1, 2 or 3 picks the R, G or B job icon; any other value leaves the sprite as
        // the prefab set it.
        switch (equipData.cAttrib)
        {
            case 1:
                equipWndObj.m_EquipType.SetIconEx("jobicon_R", "ui_common01", "ResDATA/ATLAS/");
                break;
            case 2:
                equipWndObj.m_EquipType.SetIconEx("jobicon_G", "ui_common01", "ResDATA/ATLAS/");
                break;
            case 3:
                equipWndObj.m_EquipType.SetIconEx("jobicon_B", "ui_common01", "ResDATA/ATLAS/");
                break;
        }
        // Row i gets one StatusLight per capacity point, each passed its slot index j. For
        // example, uATKCap 5 with attackRein 3 gives three lit lights and two empty ones. Areas
        // past index 3 stay empty.
        for(int i = 0;i < equipWndObj.m_StatusArea.Length;i++)
        {
            switch(i)
            {
                case 0:
                    for(uint j = 0;j < equipData.uATKCap;j++)
                    {
                        StatusLight.Create(equipWndObj.m_StatusArea[i],attackRein,j);
                    }
                    break;
                case 1:
                     for(uint j = 0;j < equipData.uDEFCap;j++)
                     {
                         StatusLight.Create(equipWndObj.m_StatusArea[i],defenceRein,j);
                     }
                    break;
                case 2:
                     for(uint j = 0;j < equipData.uHPCap;j++)
                     {
                         StatusLight.Create(equipWndObj.m_StatusArea[i],healthRein,j);
                     }
                    break;
                case 3:
                     for(uint j = 0;j < equipData.uCRITCap;j++)
                     {
                         StatusLight.Create(equipWndObj.m_StatusArea[i],criticalRein,j);
                     }
                    break;
            }
        }
        return equipWndObj;
    }
    private void OnClickUpgrade(GameObject go)
    {
        OnClickBtn(SubsetType.UPGRADE);
    }
    private void OnClickChange(GameObject go)
    {
        OnClickBtn(SubsetType.CHANGE);
    }
    private void OnClickBtn(SubsetType type)
    {
        // The single target position (-800, 0, 0) pairs with EquipWnd's transform, and the type
        // travels boxed in the object array to OpenCallBack.
        MainScreen.self.ShowMenu(GeneralWnd<EquipWnd>.m_Self.gameObject,
            new Transform[] { GeneralWnd<EquipWnd>.m_Self.transform },
            Enumerable.Repeat<Vector3>(new Vector3(-800, 0f, 0f),1).ToArray(),false,false,OpenCallBack,new object[]{type});
    }
    /// <summary>
    /// Ignores a call with no arguments; otherwise the boxed SubsetType is unboxed through its byte
    /// underlying type.
    /// </summary>
    void OpenCallBack(object[] objs)
    {
        if (objs == null || objs.Length == 0)
            return;
        GeneralWnd<EquipWnd>.m_Self.gameObject.SetActive(false);
        OpenWndCallBack((SubsetType)(byte)objs[0], cEquipType);
    }
    /// <summary>
    /// Opens the matching window and registers a back-key step from EQUIP_WND to it. A SubsetType
    /// outside the two cases does nothing.
    /// </summary>
    public void OpenWndCallBack(SubsetType type,byte equipType)
    {
        switch (type)
        {
            case SubsetType.UPGRADE:
                MainScreen.self.OpenEquipUpgradeWnd(m_HeroDBData,equipType);
                MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.EQUIP_WND, BackKeys.BackBtnType.EQUIP_UPGRADE_WND);
                break;
            case SubsetType.CHANGE:
                MainScreen.self.OpenEquipChangeWnd(m_HeroDBData, equipType);
                MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.EQUIP_WND, BackKeys.BackBtnType.EQUIP_CHANGE_WND);
                break;
        }
    }
}
