/*
 * Gives each window type V one static instance. Awake records the first instance, Create loads the
 * prefab only when none is recorded, and DestroyWnd removes that instance's object immediately.
 */
using UnityEngine;

public class GeneralWnd<V> : MonoBehaviour where V : Component, new()
{
    public static V m_Self = null;
    // Use this for initialization
    protected virtual void Awake()
    {
		if(m_Self == null)
		{
			m_Self = this.GetComponent<V>();
		}

    }
	public static V Create(string pPrefabName, string pPath, bool bAddComponent = false)
	{
		if(m_Self == null)
		{
			if(!bAddComponent)
			{
				m_Self = GData.dataLoadManager.LoadObject(pPrefabName, pPath).GetComponent<V>();
			}
			else
			{
				m_Self = GData.dataLoadManager.LoadObject(pPrefabName, pPath).AddComponent<V>();
			}
		}
		
		return m_Self;
	}
	
	public static void DestroyWnd()
	{
		// Unity compares destroyed objects equal to null, so after this, Create loads a fresh
		// prefab.
		if(m_Self != null)
		{
			DestroyImmediate(m_Self.gameObject);
		}
	}
}
