/*
 * Turns the object from m_StartAngle to m_EndAngle by linear Euler interpolation over m_fPlayTime
 * seconds of real time, unaffected by Time.timeScale, then snaps once to the end angle.
 */
using UnityEngine;

public class AutoRotate : MonoBehaviour
{ 
    public Vector3 m_StartAngle;
    public Vector3 m_EndAngle;
    public float m_fPlayTime;

    public float m_StartTime;

    private bool bLastEdit = true;

    void Start()
    {
        m_StartTime = Time.realtimeSinceStartup;
        transform.rotation = Quaternion.Euler(m_StartAngle);
    }

    void Update()
    {
        if (m_StartTime + m_fPlayTime >= Time.realtimeSinceStartup)
        {
            Vector3 Detif = m_EndAngle - m_StartAngle;
            // Fraction of play time elapsed: with a 2 s play time, at 0.5 s it is 0.25, so a 0 to
            // 90 degree turn stands at 22.5.
            float fBasePow = (Time.realtimeSinceStartup - m_StartTime) / m_fPlayTime;
            transform.rotation = Quaternion.Euler(m_StartAngle + Detif * fBasePow); 
        }
        else if (bLastEdit)
        {
            transform.rotation = Quaternion.Euler(m_EndAngle);
            bLastEdit = false;
        }
    }
}
