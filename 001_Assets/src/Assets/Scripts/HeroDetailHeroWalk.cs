/*
 * Animates a hero sprite in a detail view as a state machine run by Update. After OPEN, the sprite
 * loops through THINK, which randomly picks walking or idling and comes back once that timed step
 * ends. Walking moves the hero at 100 units per second and bounces it off x = ±320 by mirroring
 * its position. SetBackType, SetOpen and SetClose each only set the next state, and Update acts on
 * it from the following frame. The back sequence slides the hero to x = 320, restores its default
 * look and parks in CLOSE, where nothing moves.
 */
using UnityEngine;
using TELRELIN.GameData;

public class HeroDetailHeroWalk : MonoBehaviour
{
    /// <summary>
    /// Each SET_ state runs for a single frame to prepare timers, start position and sprite prefix,
    /// then hands over to its running counterpart.
    /// </summary>
    public enum ActType : int
    {
        OPEN = 0,
        SET_IDLE,
        IDLE,
        SET_WALK,
        WALK,
        SET_BACK,
        BACK,
        SET_CLOSE,
        CLOSE,
        THINK,
    };

    public GameObject   m_Hero;
    public UISprite     m_HeroSprite;
    public UISpriteAnimation m_HeroSpriteAnim;
    public float        m_fWalkStartTime;
    public float        m_fWalkTime;
    public float        m_fIdleStartTime;
    public float        m_fIdleTime;
    /// <summary>
    /// Walk speed along x in local units per second; WALK multiplies it by elapsed seconds, so the
    /// offset is 100 times the time walked.
    /// </summary>
    private Vector3     m_PxPS = new Vector3(100, 0, 0);
    public Vector3      m_StartPos;

    public _HEROGROUPDATA_ m_HeroGroupData;

    private ActType     m_type = ActType.OPEN;
    /// <summary>
    /// Direction of the current walk; it flips only when a walk ends while the hero is past the
    /// ±320 edge.
    /// </summary>
    private bool        bFaceLeft = true;
	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
        switch (m_type)
        { 
            case ActType.OPEN:
                m_Hero.transform.localScale = new Vector3(1, 1, 1);
                bFaceLeft = true;
                m_type = ActType.THINK;
                break;
            case ActType.THINK:
                // Random.Range with int bounds excludes the upper bound, so this is a 50/50 choice
                // between walking and idling.
                if(Random.Range(0, 2) == 0)
                    m_type = ActType.SET_WALK;
                else
                    m_type = ActType.SET_IDLE;
                break;
            case ActType.SET_WALK:
                m_type = ActType.WALK;
                m_fWalkStartTime = Time.time;
                m_fWalkTime      = Random.Range(1f, 5f);
                // Each walk's position is computed from this start point and elapsed time, not
                // incrementally per frame.
                m_StartPos = m_Hero.transform.localPosition;
                // Without group data the animation keeps whatever frame prefix it had before.
                if(m_HeroGroupData != null)
                    m_HeroSpriteAnim.namePrefix = m_HeroGroupData.uSDPicID + "r-0";
                break;
            case ActType.WALK:
                // Fraction of the walk done, clamped to 1; multiplied by m_fWalkTime below it
                // gives the seconds walked.
                float fPar = (Time.time - m_fWalkStartTime) / m_fWalkTime;
                if(fPar >= 1)
                {
                    fPar = 1;
                    m_type = ActType.THINK;
                }
                    
                if(bFaceLeft)
                {
                    if(Mathf.Abs(m_StartPos.x - m_PxPS.x * fPar * m_fWalkTime) <= 320)
                    {
                        m_Hero.transform.localPosition = m_StartPos - m_PxPS * fPar * m_fWalkTime;
                    }
                    else
                    {
                        // Past the left edge the position is mirrored about x = -320: a raw x of
                        // -350 becomes -640 - (-350) = -290, and the -1 scale flips the sprite.
                        m_Hero.transform.localPosition = new Vector3(-640 - (m_StartPos.x - m_PxPS.x * fPar * m_fWalkTime), m_StartPos.y, m_StartPos.z);
                        m_Hero.transform.localScale = new Vector3(bFaceLeft?-1:1, 1, 1);
                        // Only a walk that finishes on the mirrored side reverses direction, so
                        // the next walk heads back from where the hero stands.
                        if(m_type == ActType.THINK)
                        bFaceLeft = !bFaceLeft;
                    }
                }
                else
                {
                    if(Mathf.Abs(m_StartPos.x + m_PxPS.x * fPar * m_fWalkTime) <= 320)
                    {
                        m_Hero.transform.localPosition = m_StartPos + m_PxPS * fPar * m_fWalkTime;
                    }
                    else
                    {
                        // Right-edge counterpart, mirrored about x = 320: a raw x of 350 becomes
                        // 640 - 350 = 290.
                        m_Hero.transform.localPosition = new Vector3(640 - (m_StartPos.x + m_PxPS.x * fPar * m_fWalkTime), m_StartPos.y, m_StartPos.z);
                        m_Hero.transform.localScale = new Vector3(bFaceLeft ? -1 : 1, 1, 1);
                        if (m_type == ActType.THINK)
                        bFaceLeft = !bFaceLeft;
                    }
                }
                break;
            case ActType.SET_IDLE:
                m_type = ActType.IDLE;
                m_fIdleStartTime = Time.time;
                m_fIdleTime = Random.Range(1f, 2.5f);
                if (m_HeroGroupData != null)
                    m_HeroSpriteAnim.namePrefix = m_HeroGroupData.uSDPicID + "w-0";
                break;
            case ActType.IDLE:
                // The idle state only waits; the prefix chosen in SET_IDLE keeps animating until
                // the time is up.
                if(m_fIdleStartTime + m_fIdleTime <= Time.time)
                    m_type = ActType.THINK;
                else
                { }
                break;
            case ActType.SET_BACK:
                m_type = ActType.BACK;
                m_fWalkStartTime = Time.time;
                // The slide back always lasts half a second whatever the distance.
                m_fWalkTime = 0.5f;
                m_StartPos = m_Hero.transform.localPosition;
                if (m_HeroGroupData != null)
                    m_HeroSpriteAnim.namePrefix = m_HeroGroupData.uSDPicID + "h-0";
                m_HeroSprite.MakePixelPerfect();
                m_Hero.transform.localScale = new Vector3(-1, 1, 1);
                break;
            case ActType.BACK:
                float fPar2 = (Time.time - m_fWalkStartTime) / m_fWalkTime;
                if (fPar2 >= 1)
                {
                    fPar2 = 1;
                    m_type = ActType.SET_CLOSE;
                }
                // Linear slide from wherever the hero stood to x = 320; after 0.25 s fPar2 is 0.5
                // and the hero is halfway.
                m_Hero.transform.localPosition = Vector3.Lerp(m_StartPos, new Vector3(320, 0, 0), fPar2);
                break;
            case ActType.SET_CLOSE:
                // Undoes the -1 scale from SET_BACK and resets the walk direction to left.
                m_Hero.transform.localScale = new Vector3(1, 1, 1);
                bFaceLeft = true;
                if (m_HeroGroupData != null)
                    m_HeroSpriteAnim.namePrefix = m_HeroGroupData.uSDPicID + "w-0";
                m_HeroSprite.MakePixelPerfect();
                m_type = ActType.CLOSE;
                break;
            // Terminal state: nothing happens until one of the public setters changes m_type.
            case ActType.CLOSE:
                break;
            default:
                break;
        }
	}

    public void SetBackType()
    {
        m_type = ActType.SET_BACK; 
    }

    public void SetOpen()
    {
        m_type = ActType.OPEN;
    }

    public void SetClose()
    {
        m_type = ActType.SET_CLOSE;
    }
    
}
