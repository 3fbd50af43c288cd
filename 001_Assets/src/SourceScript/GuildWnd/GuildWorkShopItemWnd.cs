/*
 * Drives a panel for choosing how many units of item 251 to invest in one guild workshop tech.
 * UpdateData caps the count and resets the slider and labels. OnSliderChange turns the slider
 * position into a count. Confirm opens a yes/no dialog, and its yes callback, SendItem, posts the
 * research packet. PlayAnim slides the front panel and fades two backdrops, and its reverse run
 * deactivates the object after a short wait.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;
using TELRELIN;

public class GuildWorkShopItemWnd : MonoBehaviour 
{
    public UISlider m_Slider;
	public UILabel m_InvestNumLabel;
	public UILabel m_ItemName;
	public UILabel m_Comment;
	public UISprite m_Icon;
	public UILabel m_ItemNum;
	public GameObject m_CancelBtn;
	public GameObject m_ConfirmBtn;
	public UISprite m_ConfirmBtnSprite;
	public GameObject m_Bg;
	public GameObject m_Front;
	public TweenPosition m_FrontTP;
	public UISprite m_BackBlack;
	public TweenAlpha m_BackBlackTA;
    public UISprite m_BackBlack2;
    public TweenAlpha m_BackBlackTA2;

    /// <summary>
    /// Both stay null until UpdateData first receives a record. OnSliderChange, SendItem and
    /// UpdateSelf return early while they are null.
    /// </summary>
    private _ITEMDATA_ m_ItemData = null;
    private _WORKSHOPDATA_ m_WorkShopData = null;

    /// <summary>
    /// m_nInvestNum is the chosen count, from 0 to m_nMaxInvestNum. The maximum is the smaller of
    /// the items held and the points the tech still needs.
    /// </summary>
    private int m_nInvestNum = 0;
    private int m_nMaxInvestNum = 0;

    private void Start()
    {
        UIEventListener.Get(m_CancelBtn).onClick += OnClickCancel;
        UIEventListener.Get(m_ConfirmBtn).onClick += OnClickConfirm;
        UIEventListener.Get(m_Bg).onClick += OnClickCancel;
    }

    /// <summary>
    /// The step is the slider value from 0 to 1, scaled by the maximum and rounded. With a maximum
    /// of 10 and a step of 0.34, 3.4 rounds to 3.
    /// </summary>
    public void OnSliderChange(object Step)
    {
        if (m_ItemData == null || m_nMaxInvestNum <= 0)
            return;

        float fStep = (float)Step;

        int iCurInvestNum = Mathf.RoundToInt(m_nMaxInvestNum * fStep);

        // Returning when the count is unchanged skips rebuilding the text for moves that round to
        // the same value.
        if (m_nInvestNum == iCurInvestNum)
            return;

        m_nInvestNum = iCurInvestNum;

        m_InvestNumLabel.text = m_nInvestNum.ToString();

        SetCommentText();

        ChangeConfirmBtn();
    }

    public void UpdateData(_WORKSHOPDATA_ workShopData)
    {
        if (workShopData == null)
            return;

        m_WorkShopData = workShopData;
        // Example: holding 30, with the tech needing 100 and 80 already invested, leaves 20
        // remaining, so the maximum becomes 20.
        m_nMaxInvestNum = (int)GData.PlayerParams.GetItemNum(251);
        int guildInvestTitem = GData.PlayerParams.GetInvestedTechItem(m_WorkShopData.id);
        if (m_WorkShopData.uNeedTechPoint - guildInvestTitem < m_nMaxInvestNum)
            m_nMaxInvestNum = (int)(m_WorkShopData.uNeedTechPoint - guildInvestTitem);
        m_ItemData = _GAMEDATA_<uint, _ITEMDATA_>.GetData(251);

        // The slider starts full, so the default count is the whole maximum.
        m_Slider.sliderValue = 1f;
        m_nInvestNum = m_nMaxInvestNum;
        m_InvestNumLabel.text = m_nInvestNum.ToString();

        m_ItemNum.text = string.Format(_STRINGDATA_.GetString(7016), GData.PlayerParams.GetItemNum(251)); 

        // One step per whole count. A maximum of 4 gives 5 steps at 0, 0.25, 0.5, 0.75 and 1,
        // which OnSliderChange rounds to 0 through 4.
        m_Slider.numberOfSteps = m_nMaxInvestNum+1;

        m_Icon.LoadAndSetIconEx(m_ItemData.pIcon, "item_icon", "ResDATA/ICON/");
        m_ItemName.text = m_ItemData.pName;
        SetCommentText();
        ChangeConfirmBtn();
    }

    private void ChangeConfirmBtn()
    {
        // A zero count hides the confirm button, so OnClickConfirm's zero alert is a second guard.
        m_ConfirmBtn.SetActive(m_nInvestNum > 0);
    }

    private void OnClickCancel(GameObject go)
    {
        PlayAnim(false);
    }

    private void SetCommentText()
    {
        m_Comment.text = string.Format(_STRINGDATA_.GetString(7007), GData.PlayerParams.GetInvestedTechItem(m_WorkShopData.id), m_WorkShopData.uNeedTechPoint) + "\n" + string.Format(_STRINGDATA_.GetString(7008), m_nInvestNum) + "\n" + m_ItemData.pComment;
    }

    private void OnClickConfirm(GameObject go)
    {
        if (m_nInvestNum <= 0)
        {
            AlertWnd kWnd = AlertWnd.Create(MainScreen.self.transform, new Vector3(0,0,-1500), _STRINGDATA_.GetString(7005));
            return;
        }

        if (m_WorkShopData == null)
            return;

        AlertYesNo kWnd1 = AlertYesNo.Create(MainScreen.self.transform, new Vector3(0, 0, -1500), string.Format(_STRINGDATA_.GetString(7006), m_nInvestNum, m_ItemData.pName), SendItem);
    }

    private void SendItem()
    {
        // Checked again because the dialog calls this later, after the count or data may have
        // changed.
        if (m_nInvestNum <= 0 || m_WorkShopData == null)
            return;

        C2M_GuildTechResearch packet = new C2M_GuildTechResearch() { nItemCount = m_nInvestNum, uTechID=m_WorkShopData.id };
        NetworkTask.PostPacket(packet);
    }

    public void UpdateSelf()
    {
        if (m_WorkShopData == null)
            return;
        // Takes the highest-level tech ID in this record's tech group and looks up the record at
        // that ID plus one. If no such record exists, it refreshes with the current record.
        uint uMaxLvTechID = GData.PlayerParams.GetMaxLevelTechID(m_WorkShopData.uTech);
        _WORKSHOPDATA_ workShopData = _GAMEDATA_<uint, _WORKSHOPDATA_>.GetData(uMaxLvTechID + 1);

        UpdateData(workShopData == null ? m_WorkShopData : workShopData);
    }

    /// <summary>
    /// Tween components missing from the inspector are added on first use. Forward slides the front
    /// panel from x 720 to 0 in 0.3 s and raises the backdrop alphas. Backward reverses both and
    /// starts the close coroutine.
    /// </summary>
    public void PlayAnim(bool bForward)
    {
        if (m_FrontTP == null)
            m_FrontTP = m_Front.AddComponent<TweenPosition>();
        if (m_BackBlackTA == null)
            m_BackBlackTA = m_BackBlack.gameObject.AddComponent<TweenAlpha>();
        if (m_BackBlackTA2 == null)
            m_BackBlackTA2 = m_BackBlack2.gameObject.AddComponent<TweenAlpha>();

        if (bForward)
        {
            m_FrontTP.from = new Vector3(720, 40, -2);
            m_FrontTP.to = new Vector3(0, 40, -2);
            m_FrontTP.duration = 0.3f;
            m_FrontTP.eventReceiver = null;
            m_BackBlackTA.from = 0.0f;
            m_BackBlackTA.to = 0.5f;
            m_BackBlackTA.duration = 0.2f;
            m_BackBlackTA2.from = 0.5f;
            m_BackBlackTA2.to = 1.0f;
            m_BackBlackTA2.duration = 0.2f;
        }
        else
        {
            m_FrontTP.from = new Vector3(0, 40, -2);
            m_FrontTP.to = new Vector3(720, 40, -2);
            m_FrontTP.duration = 0.3f;
            m_BackBlackTA.from = 0.5f;
            m_BackBlackTA.to = 0.0f;
            m_BackBlackTA.duration = 0.2f;
            m_BackBlackTA2.from = 1.0f;
            m_BackBlackTA2.to = 0.5f;
            m_BackBlackTA2.duration = 0.2f;
            StartCoroutine("WaitForCloseWnd");
        }

        // Reset comes before Play so each tween restarts from its new from value, not from where
        // it last stopped.
        m_FrontTP.Reset();
        m_BackBlackTA.Reset();
        m_BackBlackTA2.Reset();

        m_FrontTP.Play(true);
        m_BackBlackTA.Play(true);
        m_BackBlackTA2.Play(true);
    }

    /// <summary>
    /// Waits 0.2 s, the length of the alpha fades, then deactivates the panel. The position tween
    /// is set to 0.3 s.
    /// </summary>
    IEnumerator WaitForCloseWnd()
    {
        yield return new WaitForSeconds(0.2f);
        CloseWnd();
        yield break;
    }

    private void CloseWnd()
    {
        this.gameObject.SetActive(false);
    }
}
