/*
 * Loads one HelpObj for every help record from key 0 up to the maximum key, fills it, and names it
 * by id padded to at least three digits (id 7 becomes "007"). Each entry is parented to the table
 * with a collider added, and the table is repositioned.
 */
using System.Collections.Generic;
using UnityEngine;

using TELRELIN.GameData;

/// <summary>
/// 說明選單
/// </summary>
public class HelpWnd : GeneralWnd<HelpWnd>
{
	public UITable m_Table;
	public List<GameObject> m_HelpObjs;
	void Start()
	{
	}
	void Update()
	{
	}
	public void Init()
	{
		List<_HELPDATA_> dataobjs = _GAMEDATA_<uint, _HELPDATA_>.RangeData(0, _GAMEDATA_<uint, _HELPDATA_>.GetMaxKey());	// 撈資料庫
		HelpObj obj;
	
		foreach (_HELPDATA_ dataobj in dataobjs)
		{

			obj = GData.dataLoadManager.LoadObject("HelpObj", "ResGUI/SystemSettingWnd/").GetComponent<HelpObj>();
			obj.SetData(dataobj);
			obj.name = dataobj.id.ToString("00#");
			obj.transform.parent = m_Table.transform;
			obj.transform.localPosition	= new Vector3(0, 0, -1);
			obj.gameObject.SetActive(true);
			NGUITools.AddWidgetCollider(obj.gameObject);
			m_HelpObjs.Add(obj.gameObject);
		}
		m_Table.Reposition();
	}
}
