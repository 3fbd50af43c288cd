/*
 * Spawns a touch particle at each new touch while bPlay is true. Start loads the effect template
 * once, adds particle scalers and creates a container under the main panel. Every spawned copy is
 * parented to that container. Setting m_bClear makes the next Update destroy the container with
 * all copies and build a fresh one.
 */
using UnityEngine;

public class TouchEffect : MonoBehaviour
{
    public GameObject m_TouchParticle;
    public GameObject m_TouchEffectField;

    private float m_fLastTime;

    public bool m_bClear = false;
    public bool bPlay = true; 
    void Start()
    {
        // LoadObjectEx returns an inactive clone that serves as the template; if it returns null,
        // Start throws on the next line.
        m_TouchParticle = GData.dataLoadManager.LoadObjectEx("4","ResDATA/SKILL/PIC/", false); 
        ParticleScaler.AddParticleScaler(m_TouchParticle.gameObject);
        CreateEffectField();
    }

    void Update()
    {
        if (bPlay)
        {
            int TouchCount = -1;
            if ((TouchCount = Input.touchCount) > 0)
            {
                for (int i = 0; i < TouchCount; i++)
                {
                    Touch touch = Input.GetTouch(i);
                    if (touch.phase == TouchPhase.Began)
                    {
                        PlayClickEffect(UICamera.mainCamera.ScreenToWorldPoint(touch.position));
                    }
                }
            }
        }
        if (m_bClear)
        {
            ClearParticle();
            m_bClear = false;
        }
    }

    void PlayClickEffect(Vector3 pos)
    {
        // Copies stay alive until ClearParticle; x and y come from the UI camera's world point and
        // z is set to a fixed value.
        GameObject TouchEffect = (GameObject)Instantiate(m_TouchParticle.gameObject); 
        TouchEffect.SetActive(true);
        TouchEffect.transform.parent = m_TouchEffectField.transform;
        TouchEffect.transform.position = new Vector3(pos.x, pos.y, -1590f);
    } 

    public void ClearParticle()
    {
        if (m_TouchEffectField.transform.GetChildCount() > 0)
        {
            // Destroying the container removes every spawned copy at once; an empty container is
            // left in place.
            DestroyImmediate(m_TouchEffectField.gameObject); 
            CreateEffectField();
        }
    }

    void CreateEffectField()
    {
        m_TouchEffectField = new GameObject();
        m_TouchEffectField.name = "TouchEffectField";
        m_TouchEffectField.transform.parent = GData.m_MainPanel.transform;
    }
}
