/*
 * Battle-screen button for one bubble. SetData picks an icon and an optional particle effect from
 * the bubble's type, and decides whether a tutorial blocker covers the button. A touch sends a
 * TOUCH_BUBBLE team command for the bubble, plays a summon sound and particle, then destroys the
 * button. Touches arrive through an NGUI click listener while the tutorial window exists.
 * Otherwise Update polls touch or mouse input and raycasts the collider. The static g_LastPick is
 * refreshed in LateUpdate and shared by every bubble, so a pointer held still triggers at most
 * once.
 */
using UnityEngine;
using TELRELIN.Battle;
public class BubbleBtn : MonoBehaviour
{
    public UISprite m_Hero_Job_Icon;
    public BoxCollider m_Collider;

    private BattleWnd m_BattleWnd;
    private CBubble m_Bubble;
    [HideInInspector]
    public GameObject m_Effect;
    public GameObject m_Block;

    void Start()
    {
        // Click events are wired only in tutorial mode, and Update returns early in that same
        // case, so while the tutorial window exists only the click path runs.
        if(NewHandWnd.m_Self != null)
        {
            UIEventListener.Get(m_Hero_Job_Icon.gameObject).onClick += TouchBubble;
        }
    }

    /// <summary>
    /// Pointer position from the end of the previous frame, or float.MaxValue in every component
    /// when nothing was pressed; no screen position equals that value, so the first frame of a
    /// press always passes the check in Update.
    /// </summary>
    private static Vector3 g_LastPick = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
    void Update()
    {
        if (NewHandWnd.m_Self != null) return;

        Vector3 pos;
        {
            // The first touch wins over the mouse; with no touch and none of the three mouse
            // buttons held, there is nothing to test.
            if(Input.touchCount > 0)
            {
                pos = Input.GetTouch(0).position;
            }
            else if(Input.GetMouseButton(0) || Input.GetMouseButton(1) || 
                    Input.GetMouseButton(2))
            {
                pos = Input.mousePosition;
            }
            else
            {
                return;
            }
        }

        // A position equal to last frame's means the pointer is held still, so skip; dragging to a
        // new point can trigger again over another bubble.
        if (g_LastPick == pos) return;

        Ray ray = GData.m_MainGUICamera.camera.ScreenPointToRay(pos);
        RaycastHit hit;
        if (m_Collider.Raycast(ray, out hit, float.MaxValue))
        {
            // Recording the position immediately makes any bubble whose Update runs later this
            // frame see a match and skip, so one press hits one bubble.
            g_LastPick = pos;
            TouchBubble(m_Collider.gameObject);
        }
    }

    void LateUpdate()
    {
        if (Input.touchCount > 0)
        {
            g_LastPick = Input.GetTouch(0).position;
        }
        else if (Input.GetMouseButton(0) || Input.GetMouseButton(1) ||
                 Input.GetMouseButton(2))
        {
            g_LastPick = Input.mousePosition;
        }
        else
        {
            g_LastPick = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
        }
    }

    /// <summary>
    /// Must be called after instantiation, because TouchBubble uses both stored references.
    /// </summary>
    public void SetData(BattleWnd t_BattleWnd, CBubble bubble)
    {
        m_BattleWnd = t_BattleWnd;
        m_Bubble = bubble;
        m_Hero_Job_Icon.pivot = UIWidget.Pivot.Center;
        // Effects are on unless the saved setting is 0 or below; with nothing saved, the default
        // of 1 turns them on.
        bool eff = PlayerPrefs.GetFloat(OnOffBtn.SET_WHAT.BATTLE_EFFECT_VALUE.ToString(), 1f) > 0f;
        // SPECIAL types also multiply the icon's current scale by 0.8; Y uses the heal icon and D
        // the damage icon.
        switch (m_Bubble.type)
        {
            case CBubble.BubbleType.SPECIAL_MAINFORCE_R:
                m_Effect = eff ? GData.dataLoadManager.LoadObject("6r_s", "ResDATA/SKILL/PIC/6r_s/") : null;
                m_Hero_Job_Icon.SetIconEx("BattleIcon_R", "ui04", "ResDATA/ATLAS/", true);
                m_Hero_Job_Icon.transform.localScale *= 0.8f;
                break;
            case CBubble.BubbleType.SPECIAL_MAINFORCE_G:
                m_Effect = eff ? GData.dataLoadManager.LoadObject("6g_s", "ResDATA/SKILL/PIC/6g_s/") : null;
                m_Hero_Job_Icon.SetIconEx("BattleIcon_G", "ui04", "ResDATA/ATLAS/", true);
                m_Hero_Job_Icon.transform.localScale *= 0.8f;
                break;
            case CBubble.BubbleType.SPECIAL_MAINFORCE_B:
                m_Effect = eff ? GData.dataLoadManager.LoadObject("6b_s", "ResDATA/SKILL/PIC/6b_s/") : null;
                m_Hero_Job_Icon.SetIconEx("BattleIcon_B", "ui04", "ResDATA/ATLAS/", true);
                m_Hero_Job_Icon.transform.localScale *= 0.8f;
                break;
            case CBubble.BubbleType.SPECIAL_MAINFORCE_Y:
                m_Effect = eff ? GData.dataLoadManager.LoadObject("6y_s", "ResDATA/SKILL/PIC/6y_s/") : null;
                m_Hero_Job_Icon.SetIconEx("BattleIcon_Heal", "ui04", "ResDATA/ATLAS/", true);
                m_Hero_Job_Icon.transform.localScale *= 0.8f;
                break;
            case CBubble.BubbleType.SPECIAL_MAINFORCE_D:
                m_Effect = eff ? GData.dataLoadManager.LoadObject("6d_s", "ResDATA/SKILL/PIC/6r_d/") : null;
                m_Hero_Job_Icon.SetIconEx("BattleIcon_Damage", "ui04", "ResDATA/ATLAS/", true);
                m_Hero_Job_Icon.transform.localScale *= 0.8f;
                break;
            case CBubble.BubbleType.NORMAL_MAINFORCE_R:
                m_Effect = eff ? GData.dataLoadManager.LoadObject("6r", "ResDATA/SKILL/PIC/6r/") : null;
                m_Hero_Job_Icon.SetIconEx("BattleIcon_R", "ui04", "ResDATA/ATLAS/", true);
                break;
            case CBubble.BubbleType.NORMAL_MAINFORCE_G:
                m_Effect = eff ? GData.dataLoadManager.LoadObject("6g", "ResDATA/SKILL/PIC/6g/") : null;
                m_Hero_Job_Icon.SetIconEx("BattleIcon_G", "ui04", "ResDATA/ATLAS/", true);
                break;
            case CBubble.BubbleType.NORMAL_MAINFORCE_B:
                m_Effect = eff ? GData.dataLoadManager.LoadObject("6b", "ResDATA/SKILL/PIC/6b/") : null;
                m_Hero_Job_Icon.SetIconEx("BattleIcon_B", "ui04", "ResDATA/ATLAS/", true);
                break;
            case CBubble.BubbleType.NORMAL_MAINFORCE_Y:
                m_Effect = eff ? GData.dataLoadManager.LoadObject("6y", "ResDATA/SKILL/PIC/6y/") : null;
                m_Hero_Job_Icon.SetIconEx("BattleIcon_Heal", "ui04", "ResDATA/ATLAS/", true);
                break;
            case CBubble.BubbleType.NORMAL_MAINFORCE_D:
                m_Effect = eff ? GData.dataLoadManager.LoadObject("6d", "ResDATA/SKILL/PIC/6d/") : null;
                m_Hero_Job_Icon.SetIconEx("BattleIcon_Damage", "ui04", "ResDATA/ATLAS/", true);
                break;
            default:
                Object.DestroyImmediate(gameObject);
                break;
        }

        if(m_Effect != null)
        {
            // Parented to the button, so it goes away with it in TouchBubble; it sits at the
            // button's centre, offset -12 on local z.
            m_Effect.transform.parent = transform;
            m_Effect.transform.localPosition = Vector3.zero;
            m_Effect.transform.localPosition += new Vector3(0, 0, -120 / 10.0f);
            m_Effect.SetActive(true);
            ParticleScaler.AddParticleScaler(m_Effect);
        }

        // Example: wave ID 1203 gives 1203 % 100 = 3, below 5, so a player who has not passed the
        // change-unit tutorial step sees the block; otherwise the block object is removed.
        if (!GData.PlayerParams.CheckNewHandFlag(TELRELIN.Network.Protocols.GameClient.GameServer.PlayerDBData.NEW_HAND_FLAG.S_BATTLE_CHANGEUNIT)
            && MainScreen.self.m_BattleWnd.m_BattleAction.m_uWaveID % 100 < 5)
        {
            m_Block.SetActive(true); // 把变身按钮给覆盖掉
        }
        else
        {
            Object.DestroyImmediate(m_Block);
        }
    }

    void TouchBubble(GameObject obj)
    {
        // Touches are ignored while the tutorial step is unfinished, the tutorial window exists,
        // its battle-only part is hidden and time is paused.
        if(!GData.PlayerParams.CheckNewHandFlag(TELRELIN.Network.Protocols.GameClient.GameServer.PlayerDBData.NEW_HAND_FLAG.S_BATTLE_CHANGEUNIT)
           && NewHandWnd.m_Self != null && !NewHandWnd.m_Self.m_OnlyForBattle.gameObject.activeInHierarchy && Time.timeScale == 0)
        {
            return;
        }
        TeamCmd cmd = new TeamCmd(BattleCmd.TOUCH_BUBBLE, m_Bubble.id);
        m_BattleWnd.m_BattleAction.TeamAction(cmd);

        GData.soundManager.PlaySound("unit_sommon", "ResDATA/SOUND");
        // The particle is parented to the button's parent rather than the button, so it outlives
        // the DestroyImmediate below; it is placed at the button's position, shifted -10 on z.
        GameObject particle = GData.dataLoadManager.LoadObject("5", "ResDATA/SKILL/PIC/5/");
        particle.transform.parent = transform.parent;
        particle.transform.localPosition = transform.localPosition;
        particle.transform.localPosition += new Vector3(0, 0, -100 / 10.0f);
        particle.SetActive(true);
        ParticleScaler.AddParticleScaler(particle);

        // During the unfinished tutorial step, this touch releases the battle window's tutorial
        // stop flag.
        if (!GData.PlayerParams.CheckNewHandFlag(TELRELIN.Network.Protocols.GameClient.GameServer.PlayerDBData.NEW_HAND_FLAG.S_BATTLE_CHANGEUNIT))
        {
            m_BattleWnd.m_bNewHandStop = false;
        }
        Object.DestroyImmediate(gameObject);
    }
}
