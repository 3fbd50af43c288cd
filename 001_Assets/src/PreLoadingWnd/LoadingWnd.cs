/*
 * Shows or hides the loading window and keeps m_bShow in step with its active state.
 */
using UnityEngine;

public class LoadingWnd : MonoBehaviour
{
    public bool m_bShow;
    public UILabel m_label;

	void Start () 
	{

	}

	void Update () 
	{
	}

    public void ObjShow(bool bShow)
    {
        if (bShow)
        {
            gameObject.SetActive(true);
            m_bShow = true;
        }
        else
        {
            gameObject.SetActive(false);
            m_bShow = false;
        }
    }
}
