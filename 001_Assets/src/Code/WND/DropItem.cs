/*
 * A dropped item icon in battle. Create spawns it under a parent with the tween turned off, and
 * the TweenToPos coroutine then drops it and moves it to a target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleItem : MonoBehaviour
{
	public static Vector3 vShakeOffset = new Vector3(0, 60, 0);

	public uint m_uItemID;
	public UISprite m_ItemSP;

	public TweenPosition m_TweenPos;

	void Start () {
		
	}
	
	void Update () {
	}

	/// <summary>
	/// Two phases: a bounce down by vShakeOffset over fDurShake, then an ease to vTarPos over
	/// fDurMove. For example, from (0,100,0) it bounces to (0,40,0) before heading to the target.
	/// The second phase starts from wherever the icon is after the wait.
	/// </summary>
	public IEnumerator TweenToPos(Vector3 vTarPos, float fDurShake, float fDurMove)
	{
		m_TweenPos.ignoreTimeScale = false;
		m_TweenPos.delay = 0;
		m_TweenPos.duration = fDurShake;
		m_TweenPos.from = transform.localPosition;
		m_TweenPos.to = transform.localPosition - vShakeOffset;
		m_TweenPos.method = UITweener.Method.BounceIn;
		m_TweenPos.style = UITweener.Style.Once;
		m_TweenPos.enabled = true;
		m_TweenPos.Reset();
		m_TweenPos.Play(true);
		
		yield return new WaitForSeconds(fDurShake);

		m_TweenPos.ignoreTimeScale = false;
		m_TweenPos.delay = 0;
		m_TweenPos.duration = fDurMove;
		m_TweenPos.from = transform.localPosition;
		m_TweenPos.to = vTarPos;
		m_TweenPos.method = UITweener.Method.EaseInOut;
		m_TweenPos.style = UITweener.Style.Once;
		m_TweenPos.enabled = true;
		m_TweenPos.Reset();
		m_TweenPos.Play(true);
	}

	/// <summary>
	/// The sprite is hidden first; the fixed BattleItem_1 icon is loaded and a sound played only
	/// when item data exists for uItemID.
	/// </summary>
	public static BattleItem Create (uint uItemID, Transform ParentTrans, Vector3 LocalPos)
	{
		BattleItem temp = GData.dataLoadManager.LoadObject("BattleItem", "ResGUI/BattleWnd/").GetComponent<BattleItem>();
		temp.transform.parent = ParentTrans;
		temp.transform.localPosition = LocalPos;
		temp.transform.eulerAngles = Vector3.zero;
		temp.transform.localScale = Vector3.one;
		NGUITools.SetActive (temp.gameObject, true);
		temp.m_uItemID = uItemID;
		temp.m_TweenPos.enabled = false;

		TELRELIN.GameData._ITEMDATA_ data = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._ITEMDATA_>.GetData(uItemID);
		temp.m_ItemSP.gameObject.SetActive (false);
		if(data != null)
		{
			temp.m_ItemSP.LoadAndSetIconEx("BattleItem_1", "ui04", "ResDATA/ATLAS/", true, true); 
			GData.soundManager.PlaySound("click_item","ResDATA/SOUND", false);
		}
		
		return temp;
	}
}
