/*
 * Drives one purchase button in the top-up list. UpdateData fills its labels from an _IAB_ entry,
 * and a click leads, through optional prompts, to BuyPointWnd.OnBuyPoint with that entry. Start
 * picks the currency label, sprites and click handler by country. The Japanese regions route
 * clicks through an age check that asks for a birth year and month when none is stored, saves it
 * locally and on the server, and asks for confirmation when the computed age is outside 20 to 100.
 * Outside the Japanese regions, players with zero total points then confirm a first-charge prompt
 * before buying.
 */
using UnityEngine;
using TELRELIN.GameData;

public class BuyPointBtn : MonoBehaviour {
	public BuyPointWnd m_BuyPointWnd;
	public UIDragPanelContents m_DragPanelContent;
	public GameObject m_Ad;
	public UILabel m_LabelTitle;
	public UILabel m_LabelTradeUnit;
	public UILabel m_LabelTradeNum;
	public UILabel m_LabelTradeComment;
	public UIImageButton m_BuyPic;
	/// <summary>
	/// Entry shown and purchased by this button. UpdateData sets it, so it must be set before any
	/// click.
	/// </summary>
	public _IAB_ m_IabData;

	// Use this for initialization
	void Start () {
		// Country values not listed leave the unit label and sprites unchanged and attach no click
		// handler, so the button does nothing.
		switch(GData.GetCountry())
		{
		case GameMainObject.Country.FY:
		case GameMainObject.Country.TW:
		case GameMainObject.Country.TWT:
		{
			m_LabelTradeUnit.text = "NT";
			m_BuyPic.target.SetIconEx("buybtn", "ui06", "ResDATA/ATLAS/", true);
			m_BuyPic.normalSprite = "buybtn";
			m_BuyPic.hoverSprite = "buybtn";
			m_BuyPic.pressedSprite = "buybtn_shine";
			UIEventListener.Get(gameObject).onClick += OnClickBtn;
		}
			break;
		case GameMainObject.Country.CH:
		case GameMainObject.Country.CHT:
		case GameMainObject.Country.CHL:
		{
			m_LabelTradeUnit.text = "RMB";
			m_BuyPic.target.SetIconEx("buy_ch", "uiWordForCH", "ResDATA/ATLAS/", true);
            m_BuyPic.normalSprite = "buy_ch";
            m_BuyPic.hoverSprite = "buy_ch";
            m_BuyPic.pressedSprite = "Buying_ch";
             UIEventListener.Get(gameObject).onClick += OnClickBtn;
		}
			break;
		case GameMainObject.Country.JP:
        case GameMainObject.Country.JPT:
        {
            m_LabelTradeUnit.text = "¥";
            m_BuyPic.target.SetIconEx("buy_JP", "uiWordForJP", "ResDATA/ATLAS/", true);
            m_BuyPic.normalSprite = "buy_JP";
            m_BuyPic.hoverSprite = "buy_JP";
            m_BuyPic.pressedSprite = "Buying_JP";
            // Only these regions pass through EnterAgeCheck before CheckFirstCharge.
            UIEventListener.Get(gameObject).onClick += EnterAgeCheck;
        }
            break;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    private void EnterAgeCheck(GameObject obj)
    {
		// Age is read as the Year of a DateTime built from server time minus the stored birthday
		// ticks. It is computed before the zero check but used only when a birthday exists.
		System.DateTime dtz = new System.DateTime(GData.PlayerParams.GetServerTimeTicks() - GData.PlayerParams.m_SelfData.lBirthdayTicks);
        // Zero means no birthday has been saved yet. The player is asked for one, and
        // CheckAndSaveAge continues the flow.
        if (GData.PlayerParams.m_SelfData.lBirthdayTicks == 0)
        {
            InputWnd.Create_AgeCheck(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), /*OnCallBack*/CheckAndSaveAge, /*CancelCallBack*/null, 4);
        }
        else if (dtz.Year >= 20 && dtz.Year <= 100)
        {
            CheckFirstCharge();
        }
        else
        {
            // Outside the range, a yes/no prompt formatted with the item title lets the player
            // continue to CheckFirstCharge or receive the CantBuyPoint notice.
            AlertYesNo.Create(MainScreen.self.transform, new Vector3(0, 0, -1500),
            string.Format(_STRINGDATA_.GetString(2010), m_LabelTitle.text), CheckFirstCharge, CantBuyPoint, _STRINGDATA_.GetString(75), _STRINGDATA_.GetString(76));
        }
    }

	private void OnClickBtn(object obj)
	{
		CheckFirstCharge();
    }

    /// <summary>
    /// For non-Japanese regions with zero total points, the two prompts differ only in text, chosen
    /// by nFirstAccCharge being 1 or 0, and both buy on confirm. Nonzero points, the Japanese
    /// regions or any other nFirstAccCharge value buy at once.
    /// </summary>
    private void CheckFirstCharge()
    {
        if (GData.PlayerParams.m_SelfData.nTotalPoints == 0 && m_IabData.nFirstAccCharge == 1 && GData.GetCountry() != GameMainObject.Country.JP && GData.GetCountry() != GameMainObject.Country.JPT)
        {
            AlertYesNo.Create(MainScreen.self.transform, new Vector3(0, 0, -1500), _STRINGDATA_.GetString(7707), BuyPoint, null);
        }
        else if (GData.PlayerParams.m_SelfData.nTotalPoints == 0 && m_IabData.nFirstAccCharge == 0 && GData.GetCountry() != GameMainObject.Country.JP && GData.GetCountry() != GameMainObject.Country.JPT)
        {
            AlertYesNo.Create(MainScreen.self.transform, new Vector3(0, 0, -1500), _STRINGDATA_.GetString(7708), BuyPoint, null);
        }
        else
        {
            BuyPoint();
        }
    }

	private void BuyPoint()
	{
        m_BuyPointWnd.OnBuyPoint(m_IabData);
 	}

    /// <summary>
    /// str[0] is the year and str[1] the month. Every rejection shows message 2012 and returns
    /// without saving anything.
    /// </summary>
    private void CheckAndSaveAge(string[] str)
    {
        int nYear = 0;
        int nMonth = 0;
        if (str[0] == string.Empty || str[1] == string.Empty)
        {
            AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500),
            _STRINGDATA_.GetString(2012), null, false);
            return;
        }
        // These bounds match what the DateTime constructor accepts, so building the birthday below
        // cannot throw for these values.
        if (!System.Int32.TryParse(str[0], out nYear) || !System.Int32.TryParse(str[1], out nMonth) ||  nMonth > 12 || nMonth < 1 || nYear < 1 || nYear > 9999)
        {
            AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500),
            _STRINGDATA_.GetString(2012), null, false);
            return;
        }
        // The birthday is taken as the first day of the given month.
        System.DateTime dtyear = new System.DateTime(nYear, nMonth, 1);
        // A future date is refused, since its negative tick difference could not build the age
        // DateTime below.
        if (GData.PlayerParams.GetServerTimeTicks() < dtyear.Ticks)
        {
            AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500),
            _STRINGDATA_.GetString(2012), null, false);
            return;
        }
        System.DateTime dtz = new System.DateTime(GData.PlayerParams.GetServerTimeTicks() - dtyear.Ticks);
        if (dtz.Year > 100)
        {
            AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500),
            _STRINGDATA_.GetString(2012), null, false);
            return;
        }

        // Same age gate as EnterAgeCheck, applied to the date just entered.
        if (dtz.Year >= 20 && dtz.Year <= 100)
        {
            CheckFirstCharge();
        }
        else
        {
            AlertYesNo.Create(MainScreen.self.transform, new Vector3(0, 0, -1500),
            string.Format(_STRINGDATA_.GetString(2010), m_LabelTitle.text), CheckFirstCharge, CantBuyPoint, _STRINGDATA_.GetString(75), _STRINGDATA_.GetString(76));
        }

        // Runs for every accepted date after the prompt is opened. The birthday is stored locally
        // and posted to the server, so later clicks skip the input.
        GData.PlayerParams.m_SelfData.lBirthdayTicks = dtyear.Ticks;
        TELRELIN.NetworkTasks.NetworkTask.PostPacket(new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_SaveBirthDayTicks() { lBirthDayTicks = GData.PlayerParams.m_SelfData.lBirthdayTicks });
        return;
    }

    public void UpdateData(_IAB_ iabData)
    {
        if (iabData == null)
        {
            return;
        }
        m_IabData = iabData;
        // For a first-charge entry while the player has no points, the title shows string 102 in
        // green NGUI colour markup with double the points; for example, nPoint 300 shows 600.
        // Otherwise the title shows the entry name.
        m_LabelTitle.text = m_IabData.nFirstAccCharge == 1 && GData.PlayerParams.m_SelfData.nTotalPoints == 0 ? "[00FF00]" + _STRINGDATA_.GetString(102) + ":" + (m_IabData.nPoint * 2).ToString() : m_IabData.pName;
        m_LabelTradeNum.text = m_IabData.nPrice.ToString();
        if (m_Ad != null)
        {
            // The optional ad badge uses the same first-charge condition as the title.
            if (m_IabData.nFirstAccCharge == 1 && GData.PlayerParams.m_SelfData.nTotalPoints == 0)
            {
                m_Ad.SetActive(true);
            }
            else
            {
                m_Ad.SetActive(false);
            }
        }

        if (m_LabelTradeComment != null)
        {
			// Shows entry 1294 with the points, followed by 1295 with the free points when there
			// are any.
			m_LabelTradeComment.text = (m_IabData.nFreePoint != 0) ? string.Format(_STRINGDATA_.GetString(1294), m_IabData.nPoint) + string.Format(_STRINGDATA_.GetString(1295), m_IabData.nFreePoint) : string.Format(_STRINGDATA_.GetString(1294), m_IabData.nPoint);
        }
    }

    public void UpdateBtnPurchaseState(bool bPaymentClear)
    {
        // false shows string 7102 in place of the name; true restores pName from the entry last
        // given to UpdateData.
        m_LabelTitle.text = (!bPaymentClear) ? _STRINGDATA_.GetString(7102) : m_IabData.pName;
    }

    public void CantBuyPoint()
    {
        AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500),
        string.Format(_STRINGDATA_.GetString(2011), m_LabelTitle.text), null, false);
    }
}
