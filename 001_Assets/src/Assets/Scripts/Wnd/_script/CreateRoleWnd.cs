/*
 * Drives role creation in two steps. Start hooks the hero picker and the name input to this
 * window; picking a hero stores it and opens the name input. A returned name opens a yes/no
 * confirmation, and CreateRole, handed to that dialog, posts a create-role packet with the entered
 * name and a sex taken from the chosen hero. Showing the window always resets it to the
 * hero-picking step.
 */
using UnityEngine;
using Oblefen;
using TELRELIN.NetworkTasks;
using TELRELIN.GameData;
using TELRELIN.GameLogic;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class CreateRoleWnd : MonoBehaviour
{
    public SelectMainHeroWnd m_SelectMainHeroWnd;
    public InputNameWnd m_InputNameWnd;

    private string m_pName;
    private bool m_bInit;
    private bool m_bShow;

    private ProtoHero m_PHero;

    // Use this for initialization
    void Start()
    {
        m_SelectMainHeroWnd.m_SelectMainHero = SelectMainHero;
        m_InputNameWnd.m_ReturnName = IsCreateRole;
    }

    // Update is called once per frame
    void Update()
    {

    }

    void SelectMainHero(ProtoHero PHero)
    {
        m_PHero = PHero;
        m_InputNameWnd.ObjShow(true);
    }

    public void ReSelect(GameObject Obj)
    {
        // Returns to hero picking and hides the name input; the earlier choice stays in m_PHero
        // until another hero is picked.
        m_SelectMainHeroWnd.ReEnter();
        m_InputNameWnd.ObjShow(false);
    }

    void Init()
    {
        if (!m_bInit)
        {
            m_bInit = true;
        }
    }

    /// <summary>
    /// Toggles on m_bShow, not on the GameObject's own active state, so the two can differ if the
    /// object is activated elsewhere.
    /// </summary>
    public void ObjShow()
    {
        if (m_bShow)
            ObjShow(false);
        else
            ObjShow(true);
    }

    public void ObjShow(bool bShow)
    {
        m_bShow = bShow;

        if (bShow)
        {
            if (!gameObject.activeSelf)
                gameObject.SetActive(true);

            Init();

            // Each show restarts at hero selection with the name input hidden.
            UpdateDate();
        }
        else
        {
            if (gameObject.activeSelf)
                gameObject.SetActive(false);
        }
    }

    void UpdateDate()
    {
        m_SelectMainHeroWnd.ObjShow(true);
        m_InputNameWnd.ObjShow(false);
    }

    void IsCreateRole(string pName)
    {
        m_pName = pName;
        // String entry 16 is a format string that receives the name as {0}; entries 46 and 47 are
        // passed as the two button labels.
        AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0.0f, 0.0f, -1500.0f),
                string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(16).pString, pName)
                        , CreateRole,
                        null,
                        _GAMEDATA_<uint, _STRINGDATA_>.GetData(46).pString,
                        _GAMEDATA_<uint, _STRINGDATA_>.GetData(47).pString,
                        false
                        );
    }

    void CreateRole()
    {
        // If no hero has been picked, nothing is sent.
        if (m_PHero != null)
        {
            C2M_CreateRole C2M = new C2M_CreateRole();
            C2M.pName = m_pName;
            // Hero XIDs 1001, 1002 and 1003 map to sex values; any other id leaves cSex at its
            // default.
            if (m_PHero.uXID == 1003)
                C2M.cSex = (byte)_FY_SEX_.FS_WOMAN;
            else if (m_PHero.uXID == 1001)
                C2M.cSex = (byte)_FY_SEX_.FS_MAN;
            else if (m_PHero.uXID == 1002)
                C2M.cSex = (byte)_FY_SEX_.FS_FEMAN;

            NetworkTask.PostPacket(C2M);
        }
    }
}
