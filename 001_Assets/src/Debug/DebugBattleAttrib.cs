/*
 * Shows a hero's level, max HP, buffed attack and buffed defence in debug labels, along with two
 * numbers derived from them. It then activates the object through NGUITools.
 */
using UnityEngine;
using TELRELIN.Battle;

public class DebugBattleAttrib : MonoBehaviour {
	public UILabel          debugLV;
	public UILabel          debugMaxHP;
	public UILabel          debugATK;
	public UILabel          debugOutput;
	public UILabel          debugDEF;
	public UILabel          debugOffset;
	
	// Use this for initialization
	void Start () {	
	}
	
	// Update is called once per frame
	void Update () {		
	}
	
	public void UpdateData(CHero aHero)
	{
		debugLV.text="LV:" + aHero.nLevel;
		debugMaxHP.text="MaxHP:" + aHero.nHPMax;
		
		debugATK.text="ATK:" + (aHero.nATK + aHero.m_BuffAttr.nATKAdd);
		debugOutput.text = "output:" + (int)((aHero.nATK + aHero.m_BuffAttr.nATKAdd) * System.Math.Sqrt(aHero.nLevel));

		double fDefenceMin = ((double)(aHero.nDEF+aHero.m_BuffAttr.nDEFAdd)*(aHero.nDEF+aHero.m_BuffAttr.nDEFAdd)
		                      + (double)(aHero.nDEF+aHero.m_BuffAttr.nDEFAdd)* aHero.nLevel)/5;
		debugDEF.text="DEF:" + (aHero.nDEF+aHero.m_BuffAttr.nDEFAdd);
		// Worked example: buffed DEF 10 at level 5 gives (100+50)/5 = 30. Then sqrt(30)*30+30 ≈
		// 194.3, its root ≈ 13.94, and /30 ≈ 0.465, so (1-0.465)*0.75*100 logs 40.
		debugOffset.text="offset:" + (int)((1-System.Math.Sqrt(System.Math.Sqrt(fDefenceMin)*fDefenceMin+fDefenceMin)/fDefenceMin)*0.75*100);
		
		NGUITools.SetActive(gameObject, true);
	}
}
