/*
 * Makes legacy ParticleEmitter effects follow their transform's lossy scale. Start enables the
 * PARTICLE_SCALER keyword on the renderer materials. Update stores world-space particle positions
 * divided by the current scale around the transform. OnWillRenderObject passes the centre, scale
 * and camera matrices to those materials, which use them at render time. The static helpers add
 * the component to, or toggle emission on, a root and its direct children.
 */
using UnityEngine;

public class ParticleScaler : MonoBehaviour
{
    private Vector3 m_LastPos;
    private Vector3 m_LastScale;
    void Start()
    {
        m_LastPos = transform.position;
        m_LastScale = Vector3.one;
        ParticleRenderer pr = GetComponent<ParticleRenderer>();
        if (pr != null)
        {
            foreach (Material mat in pr.materials)
            {
                mat.EnableKeyword("PARTICLE_SCALER");
            }
        }
    }

    void Update()
    {
        ParticleEmitter pe = GetComponent<ParticleEmitter>();
        // Local-space emitters are skipped, and so is any frame with a zero scale axis, which
        // would otherwise divide by zero.
        if (pe.useWorldSpace && transform.lossyScale.x != 0 && transform.lossyScale.y != 0 && transform.lossyScale.z != 0 )
        {
            Particle[] pes = pe.particles;
            for (int p = 0; p < pes.Length; p++)
            {
                // A particle whose energy still equals startEnergy was emitted after the last pass
                // and was never divided, so only older particles are first restored with the last
                // scale and centre. Example: scale 2, centre at the origin, a particle at (4,0,0)
                // is stored as (2,0,0), restored to (4,0,0) next frame, then divided again.
                if (pes[p].energy < pes[p].startEnergy)
                {
                    pes[p].position = m_LastPos + Vector3.Scale(pes[p].position - m_LastPos, new Vector3(m_LastScale.x, m_LastScale.y, m_LastScale.z));
                }
                pes[p].position = transform.position + Vector3.Scale(pes[p].position - transform.position, new Vector3(1 / transform.lossyScale.x, 1 / transform.lossyScale.y, 1 / transform.lossyScale.z));
            }
            pe.particles = pes;
            m_LastPos = transform.position;
            m_LastScale = transform.lossyScale;
        }
    }

    private void OnWillRenderObject()
    {
        ParticleRenderer pr = GetComponent<ParticleRenderer>();
        foreach (Material mat in pr.materials)
        {
            mat.SetVector("_Center", transform.position);
            mat.SetVector("_Scaling", transform.lossyScale);
            mat.SetMatrix("_Camera", Camera.current.worldToCameraMatrix);
            mat.SetMatrix("_CameraInv", Camera.current.worldToCameraMatrix.inverse);
        }
    }

    /// <summary>
    /// Only the root and its direct children are checked, and a scaler is never added twice to the
    /// same object.
    /// </summary>
    public static void AddParticleScaler(GameObject res)
    {
        if (res.particleEmitter != null &&
            res.GetComponent<ParticleScaler>() == null)
        {
            res.AddComponent<ParticleScaler>();
        }
        int childCount = res.transform.GetChildCount();
        for (int i = 0; i < childCount; i++)
        {
            Transform t = res.transform.GetChild(i);
            if (t.particleEmitter != null &&
                t.gameObject.GetComponent<ParticleScaler>() == null)
            {
                t.gameObject.AddComponent<ParticleScaler>();
            }
        }
    }

    /// <summary>
    /// A null res is ignored; like AddParticleScaler, only the root and direct children are
    /// reached.
    /// </summary>
    public static void SetParticleEmit(GameObject res, bool bEmit)
    {
        if (res != null)
        {
            if (res.particleEmitter != null)
            {
                res.particleEmitter.emit = bEmit;
            }
            int childCount = res.transform.GetChildCount();
            for (int i = 0; i < childCount; i++)
            {
                Transform t = res.transform.GetChild(i);
                if (t.particleEmitter != null)
                {
                    t.particleEmitter.emit = bEmit;
                }
            }
        }
    }
}
