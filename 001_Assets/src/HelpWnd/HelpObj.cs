/*
 * Fills one help entry's title and content, estimates the content's line count, and sizes the
 * frame sprites and the black background from that count.
 */
using UnityEngine;

public class HelpObj : MonoBehaviour {
	
	public UILabel m_Title;
	public UILabel m_Content;
	public GameObject m_BgBlack;
	public GameObject[] m_TextCheckerParent;
	public UISprite[] m_TextChecker;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public void SetData(TELRELIN.GameData._HELPDATA_ helpData)
	{
		if (null == helpData)
			return;

		m_Title.text = helpData.pTitle;
		m_Content.text = helpData.pContent;
		
		float fTextCheckerHeight = 244;
		// Defaults for empty content: an item height of 180 and a frame of 244.
		float fItemHeight = fTextCheckerHeight - 64;
		if ( !string.IsNullOrEmpty(m_Content.text) )
		{
			// The line estimate scales relativeSize.y by charSize/(charSize+gap) and truncates;
			// for example, 5 × 20 / 25 gives 4 lines, and with scale y 24 and gap 5 the item
			// height is 4 × 29 + 60 = 176.
			int iRelativeLine = (int)(m_Content.relativeSize.y * m_Content.font.bmFont.charSize / (m_Content.font.bmFont.charSize + m_Content.m_Gap.y));
			fItemHeight = iRelativeLine * (m_Content.transform.localScale.y + m_Content.m_Gap.y) + 60;
		}
		// The frame is always 64 units taller than the item, so it is 240 in the example above.
		fTextCheckerHeight = fItemHeight + 64;

		m_TextCheckerParent[1].transform.localPosition = new Vector3(m_TextCheckerParent[1].transform.localPosition.x, -fTextCheckerHeight, m_TextCheckerParent[1].transform.localPosition.z);
		m_TextCheckerParent[3].transform.localPosition = new Vector3(m_TextCheckerParent[3].transform.localPosition.x, -fTextCheckerHeight, m_TextCheckerParent[3].transform.localPosition.z);

		m_TextChecker[0].transform.localScale	= new Vector3(m_TextChecker[0].transform.localScale.x, fTextCheckerHeight / 2, 1);
		m_TextChecker[1].transform.localScale	= new Vector3(m_TextChecker[1].transform.localScale.x, fTextCheckerHeight / 2, 1);
		m_TextChecker[2].transform.localScale	= new Vector3(m_TextChecker[2].transform.localScale.x, fTextCheckerHeight / 2, 1);
		m_TextChecker[3].transform.localScale	= new Vector3(m_TextChecker[3].transform.localScale.x, fTextCheckerHeight / 2, 1);

		// The background covers the item height, not the full frame.
		m_BgBlack.transform.localScale			= new Vector3(m_BgBlack.transform.localScale.x, fItemHeight, 1);
	}
}
