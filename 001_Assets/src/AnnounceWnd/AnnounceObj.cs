/*
 * Lays out one announcement entry: it fills the title and content labels, may download a picture,
 * sizes the frame and black background to fit the content, and places the link button. SetData
 * adds the entry's height to the static g_TotalHeight, and the list builder reads that value
 * before placing the next entry, so entries stack downward in call order and the total must be
 * reset before a new list is built. Clicking the link button routes by the announcement's URL
 * keyword to an in-game window, or opens the value as an external address.
 */
using UnityEngine;
using System.Collections;

public class AnnounceObj : MonoBehaviour
{
	public UITexture m_TexTitle;
	public GameObject m_TextArea;
	public GameObject[] m_TextCheckerParent;
	public UISprite[] m_TextChecker;
	public UILabel m_LabelTitle;
	public UILabel m_LabelContent;
	public UIButton m_LinkBtn;
	public UISprite m_LinkBtnSprite;
	public UILabel m_LabelLinkName;
	public UISprite m_BgBlack;
	private string m_PicURL;
	public TELRELIN.Network.Protocols.GameClient.GameServer.DB_Announces_DATA m_AnnounceData;
	/// <summary>
	/// Running sum of the heights of all entries laid out since the last reset, shared by every
	/// instance; its negative is the y position for the next entry.
	/// </summary>
	public static float g_TotalHeight = 0;
	void Start ()
	{
		// The click handler is registered when the component starts, so the button acts on
		// whatever announcement SetData stored.
		UIEventListener.Get(m_LinkBtn.gameObject).onClick += onClickLinkBtn;
	}
	public void SetData( TELRELIN.Network.Protocols.GameClient.GameServer.DB_Announces_DATA announceData )
	{
		// A null announcement leaves the entry as it was and does not advance g_TotalHeight.
		if ( announceData == null )
			return;

		m_AnnounceData = announceData;

		SetLinkBtnLabel();

		float fPicHeight = 0;
		float fItemHeight = 0;

		// A picture index of zero or more selects a picture, which reserves 130 units above the
		// text; a negative index uses no picture and keeps the text at the top.
		if ( m_AnnounceData.wPicture >= 0)
		{
			m_PicURL = GData.wwwResLoader.URL + "AnnouncePic/" + m_AnnounceData.wPicture.ToString() + ".jpg";
			// The download runs as a coroutine, so the texture arrives after the layout below is
			// already done.
			StartCoroutine("GetPic");
			fPicHeight += 130;
			fItemHeight += 130;
		}
		else
		{
			fPicHeight = 0;
		}

		m_TextArea.transform.localPosition = new Vector3(0,-fPicHeight,0);
		m_LabelTitle.text = m_AnnounceData.pTitle;
		m_LabelContent.text = m_AnnounceData.pContent;

		// These defaults apply when the content is empty.
		float fTextCheckerHeight = 244;
		float fBlackHeight = 178;

		if ( !string.IsNullOrEmpty(m_LabelContent.text) )
		{
			// Frame height is 132 plus the label's scaled height plus 85; for example,
			// relativeSize.y 3 with scale y 24 gives 132+72+85 = 289, and a background of 152+72 =
			// 224.
			fTextCheckerHeight = 132 + m_LabelContent.relativeSize.y * m_LabelContent.transform.localScale.y + 85;
			fBlackHeight = 152 + m_LabelContent.relativeSize.y * m_LabelContent.transform.localScale.y;
		}

		// Only parents 1 and 3 move down to the frame's bottom edge; parents 0 and 2 keep their
		// positions.
		m_TextCheckerParent[1].transform.localPosition = new Vector3(m_TextCheckerParent[1].transform.localPosition.x, -fTextCheckerHeight, m_TextCheckerParent[1].transform.localPosition.z);
		m_TextCheckerParent[3].transform.localPosition = new Vector3(m_TextCheckerParent[3].transform.localPosition.x, -fTextCheckerHeight, m_TextCheckerParent[3].transform.localPosition.z);

		// The four checker sprites are scaled to half the frame height.
		m_TextChecker[0].transform.localScale	= new Vector3(m_TextChecker[0].transform.localScale.x, fTextCheckerHeight / 2, 1);
		m_TextChecker[1].transform.localScale	= new Vector3(m_TextChecker[1].transform.localScale.x, fTextCheckerHeight / 2, 1);
		m_TextChecker[2].transform.localScale	= new Vector3(m_TextChecker[2].transform.localScale.x, fTextCheckerHeight / 2, 1);
		m_TextChecker[3].transform.localScale	= new Vector3(m_TextChecker[3].transform.localScale.x, fTextCheckerHeight / 2, 1);

		m_BgBlack.transform.localScale	= new Vector3(m_BgBlack.transform.localScale.x, fBlackHeight, 1);

		// The frame plus 11 units of spacing are added below any picture height.
		fItemHeight += fTextCheckerHeight + 11;

		// Worked example with no picture and empty content: the item height is 244+11 = 255, so
		// the total grows by 280 without a link, or by 405 with the button at y -255.
		if ( string.Empty == m_AnnounceData.pUrl )
		{
			m_LinkBtn.gameObject.SetActive(false);
		    g_TotalHeight += (fItemHeight + 25);
		}
		else
		{
			m_LinkBtn.transform.localPosition = new Vector3( 0, -fItemHeight, 0 );
			g_TotalHeight += (fItemHeight + 150);
		}
	}
	/// <summary>
	/// Maps the six known keywords to their own string entries; any other value, empty included,
	/// gets the default entry.
	/// </summary>
	private void SetLinkBtnLabel()
	{
		if ( null == m_AnnounceData )
			return;

		switch(m_AnnounceData.pUrl)
		{
		case "MAPLIST":
			m_LabelLinkName.text = TELRELIN.GameData._STRINGDATA_.GetString(5521);
			break;
		case "HERO":
			m_LabelLinkName.text = TELRELIN.GameData._STRINGDATA_.GetString(5522);
			break;
		case "SHOP":
			m_LabelLinkName.text = TELRELIN.GameData._STRINGDATA_.GetString(5523);
			break;
		case "DRAW":
			m_LabelLinkName.text = TELRELIN.GameData._STRINGDATA_.GetString(5524);
			break;
		case "SOCIAL":
			m_LabelLinkName.text = TELRELIN.GameData._STRINGDATA_.GetString(5525);
			break;
		case "SETTING":
			m_LabelLinkName.text = TELRELIN.GameData._STRINGDATA_.GetString(5526);
			break;
		default:
			m_LabelLinkName.text = TELRELIN.GameData._STRINGDATA_.GetString(5527);
			break;
		}
	}
	public void onClickLinkBtn(GameObject go)
	{
		if ( null == m_AnnounceData )
			return;

		// Uses the same keywords as SetLinkBtnLabel, so the label matches the action taken.
		switch(m_AnnounceData.pUrl)
		{
		case "MAPLIST":
			MapWnd.m_NowMapType = MapWnd.MapType.SPEvent;
			MapWnd.m_NowPage = 2;
			MainScreen.self.OpenMapWndInner();
			break;
		case "HERO":
			MainScreen.self.OpenHeroWnd(null);
			break;
		case "SHOP":
            // For these countries, point shop data is requested and a back-key entry added only
            // when the buy-shop window is not already open; other countries open the regular shop
            // window.
            if ((GData.GetCountry() == GameMainObject.Country.CH) || (GData.GetCountry() == GameMainObject.Country.CHT) || (GData.GetCountry() == GameMainObject.Country.CHL))
            {
                if (MainScreen.self.m_BuyShopWnd == null)
                {
                    MainScreen.self.GetPointShopData(null);
                    MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.MAIN_WND, BackKeys.BackBtnType.BUY_SHOP_WND);
                }
            }
            else
            {
                MainScreen.self.OpenShopWnd(null);
            }
            
			break;
		case "DRAW":
			// The current window closes first, then the draw window opens with a back-key entry
			// from the shop window.
			MainScreen.self.CloseWnd(false, false);
			MainScreen.self.OpenDrawCardWnd(true);
			MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.SHOP_WND, BackKeys.BackBtnType.DRAW_CARD_WND);
			break;
		case "SOCIAL":
			MainScreen.self.OpenSocialWnd(null);
			break;
		case "SETTING":
			MainScreen.self.OpenSettingList(null);
			break;
		default:
			// Any unrecognised non-empty value is opened as an external address.
			if ( !string.IsNullOrEmpty(m_AnnounceData.pUrl) )
				Application.OpenURL(m_AnnounceData.pUrl);
			break;
		}
	}
	IEnumerator GetPic()
	{
		WWW www = new WWW(m_PicURL);
	    yield return www;
		
		// On a download error the title texture stays as it was.
		if (www.error != null)
	    {
	    }
		else
		{
			m_TexTitle.mainTexture = www.texture;
		}
	}
}
