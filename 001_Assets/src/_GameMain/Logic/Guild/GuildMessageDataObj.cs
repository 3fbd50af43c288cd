/*
 * A date separator row for the guild message list. It shows the month and day with two digits
 * each, e.g. "03/05". For the last entry it adds a second line, string 5476 or 5477 depending on
 * bNoMoreMsg. The long overload reads its value as DateTime ticks.
 */
using UnityEngine;


public class GuildMessageDateObj : MonoBehaviour {
	
	public UILabel m_LabelDate;
	public BoxCollider m_MsgBC;
	public UIDragPanelContents m_DragPanelContent;
	
	void Start () {
		
	}
	
	void Update () {
		
	}
	
	public void UpdateData(long lDateTime, bool bTheLastOne, bool bNoMoreMsg)
	{
		UpdateData(new System.DateTime(lDateTime), bTheLastOne, bNoMoreMsg);
	}
	
	public void UpdateData(System.DateTime nowTime, bool bTheLastOne, bool bNoMoreMsg)
	{
		string labelText = string.Format("{0:00}", nowTime.Month) + "/" + string.Format("{0:00}", nowTime.Day);
		if(bTheLastOne)
		{
			labelText += ("\n" + TELRELIN.GameData._STRINGDATA_.GetString(bNoMoreMsg? 5476u : 5477u) );
		}
		m_LabelDate.text = labelText;
	}
}
