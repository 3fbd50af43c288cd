using UnityEngine;

/// <summary>
/// Holds only a flag set from the Inspector. Start and Update do nothing.
/// </summary>
public class DebugWnd: MonoBehaviour {
	public  bool			BattleUnitAttrib = false;
	// Use this for initialization
	void Start () {		
	}
	
	// Update is called once per frame
	void Update () {		
	}
}
