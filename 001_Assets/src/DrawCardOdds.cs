/*
 * Loads one odds row from its prefab, parents and places it, and fills the rank sprite and the
 * percentage text.
 */
using TELRELIN.GameData;
using UnityEngine;

public class DrawCardOdds : MonoBehaviour
{
	public UISprite m_Rank;

	public UILabel m_Odds;

	public static DrawCardOdds Create(Transform parentTrans, Vector3 localPos, int nRank, double dOdds)
	{
		DrawCardOdds component = GData.dataLoadManager.LoadObject("DrawCardOdds", "ResGUI/HeroWnd/").GetComponent<DrawCardOdds>();
		component.transform.parent = parentTrans;
		component.transform.localPosition = localPos;
		// Higher ranks get smaller names: rank 1 gives "4294967294", rank 2 gives "4294967293".
		component.name = unchecked((uint)(-1 - nRank)).ToString();
		component.m_Rank.spriteName = _HERODATA_.GetPicName((byte)nRank, GData.GetCountry().ToString());
		component.m_Odds.text = dOdds + "%";
		NGUITools.SetActive(component.gameObject, state: true);
		return component;
	}
}
