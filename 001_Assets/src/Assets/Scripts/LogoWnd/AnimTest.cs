/*
 * Spawns prefab 14a from the skill picture folder once, at Start, as a child of this object. It
 * resets the prefab's local transform, attaches a ParticleScaler, enables any Animator on it and
 * activates it.
 */
using UnityEngine;

public class AnimTest : MonoBehaviour {
    public AnimTest()
    {
        
    }
	// Use this for initialization
	void Start () 
	{
		test();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void test()
	{
		GameObject tempObj = GData.dataLoadManager.LoadObjectEx("14a", "ResDATA/SKILL/PIC/", false);

		if(tempObj!=null)
		{
			tempObj.transform.parent = this.transform;
			tempObj.transform.localPosition = Vector3.zero;
			tempObj.transform.eulerAngles = Vector3.zero;
			tempObj.transform.localScale = Vector3.one;

			ParticleScaler.AddParticleScaler(tempObj);

			Animator ItemPiL =  tempObj.GetComponent<Animator>();
			if( ItemPiL != null )
			{
				ItemPiL.enabled = true;
			}

			tempObj.gameObject.SetActive(true);
		}
	}
}
