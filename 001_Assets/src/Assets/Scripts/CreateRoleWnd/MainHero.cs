/*
 * Base component for one selectable hero in the role-creation carousel. Create loads prefab
 * Hero<i>, parents it and activates it, SetData builds its ProtoHero, and the empty virtual hooks
 * let subclasses animate and tint its picture.
 */
using UnityEngine;

public class MainHero : MonoBehaviour 
{
	public UISprite m_HeroPic;
	public TELRELIN.GameData.ProtoHero m_PHero;

	void Start () 
	{
		
	}
	
	void Update () 
	{
	}

	public virtual void SetData(uint uID)
	{
		m_PHero = new TELRELIN.GameData.ProtoHero(uID,1,0);
	}

	public static MainHero Create(Transform Parent, int i)
	{
		MainHero Self = GData.dataLoadManager.LoadObject("Hero"+i,"ResGUI/CreateRoleWnd/").GetComponent<MainHero>();
		Self.transform.parent = Parent;
		NGUITools.SetActive(Self.gameObject,true);

		return Self;
	}

	public virtual void Init()
	{
	}

	public virtual void StartAnimate()
	{
	}

	public virtual void StopAnimate()
	{
	}

	public virtual void ChangePicColor(Color color)
	{
	}
}
