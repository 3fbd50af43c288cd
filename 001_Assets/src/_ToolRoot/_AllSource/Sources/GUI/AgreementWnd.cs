//------------------------------------------------------------------------------
//  同意会網路連線窗切面
//------------------------------------------------------------------------------

using TELRELIN;
using TELRELIN.GameData;
using Oblefen.Tasks;
using System;
using System.Collections.Generic;
using UnityEngine;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;

/// <summary>
/// 同意会網路連線窗切面
/// </summary>
public class AgreementWnd : MonoBehaviour
{
    /// <summary>
    /// Must be set by the caller; EntryWorld connects through it and ExitGame returns to the title
    /// through it.
    /// </summary>
    public TitleTask m_TitleTask;

    public UISprite m_Check;
    public UIPanel m_Panel;

    /// <summary>
    /// Hidden row template: SetData copies it for each wrapped line and leaves the full text on its
    /// label for OnOK to hash.
    /// </summary>
    public TextWrapper m_CachedWrapper;
    public BoxCollider m_OKCollider;
    public UILabel m_OKText;
    public BoxCollider m_CancelCollider;

    /// <summary>
    /// cServerID and pAccount go unchanged into the connect request in EntryWorld.
    /// </summary>
    public uint cServerID;
    public string pAccount = string.Empty;

    private List<TextWrapper> m_Wrappers = new List<TextWrapper>();

    protected void Start()
    {
        UIEventListener.Get(this.m_OKCollider.gameObject).onClick = delegate { this.OnOK(); };
        UIEventListener.Get(this.m_CancelCollider.gameObject).onClick = delegate { this.OnCancel(); };
    }

    protected void LateUpdate()
    {
        if (this.m_Panel.CheckVisibility)
            this.UpdateWrappers();
    }

    protected void UpdateWrappers()
    {
        // Visible band is the clip centre plus or minus half the clip height, with one more
        // 32-unit row at the top; clip y 0 and height 400 give -200 to 232.
        float ymin = this.m_Panel.clipRange.y - this.m_Panel.clipRange.w / 2f;
        float ymax = this.m_Panel.clipRange.y + this.m_Panel.clipRange.w / 2f + 32;

        foreach (TextWrapper style in m_Wrappers)
        {
            style.enabled = (style.m_LocalPosition.y >= ymin && style.m_LocalPosition.y <= ymax);
            if (style.enabled)
            {
                style.m_Text.text = style.m_Line;
                style.transform.localPosition = style.m_LocalPosition;
            }
        }
    }

    public void SetData(string agreement_text)
    {
        this.m_CachedWrapper.gameObject.SetActive(false);
        // Wrap width is the label width divided by its x scale, and the wrapped text is then split
        // into one string per row.
        string[] lines = this.m_CachedWrapper.m_Text.font.WrapText(agreement_text, this.m_CachedWrapper.m_Text.lineWidth / this.m_CachedWrapper.m_Text.cachedTransform.localScale.x, 0, true, UIFont.SymbolStyle.None, this.m_CachedWrapper.m_Text.m_Gap).Split('\n');

        // Rows are walked in 26 columns: column idx takes rows idx, idx+26, idx+52 and so on, so
        // with 60 rows column 3 takes 3, 29 and 55.
        for (int idx = 0; idx < 26; ++idx)
        {
            TextWrapper wrapper = null;
            for (int jdx = 0; true; ++jdx)
            {
                int new_pos = jdx * 26 + idx;
                if (new_pos >= lines.Length) break;

                // A column's first row, the last row and the row after row 0 are new template
                // copies; every other row is cloned from the previous one.
                if (new_pos == lines.Length - 1) { wrapper = null; }
                if (wrapper == null)
                {
                    wrapper = (UnityEngine.Object.Instantiate(this.m_CachedWrapper) as TextWrapper);
                    wrapper.gameObject.SetActive(true);
                    wrapper.transform.parent = this.m_CachedWrapper.transform.parent;
                }
                else
                    wrapper = wrapper.Clone();

                wrapper.m_Line = lines[new_pos];
                // Rows sit 32 units apart below the template, so row 5 is 160 below it.
                wrapper.m_LocalPosition = this.m_CachedWrapper.transform.localPosition + new Vector3(0, new_pos * -32, 0);

                this.m_Wrappers.Add(wrapper);

                if (new_pos == 0) { wrapper = null; }
            }
        }

        this.m_CachedWrapper.m_Text.text = agreement_text;

        this.UpdateWrappers();
    }

    // 同意
    private void OnOK()
    {
        // Stores the MD5 of the full text that SetData left on the template, under ESTSAgreement.
        PlayerPrefs.SetString("ESTSAgreement", Utility.GetMD5Hash(this.m_CachedWrapper.m_Text.text));

        // Text string 73 is shown with EntryWorld as the alert callback; cancel uses string 74
        // with ExitGame.
        AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1550), _STRINGDATA_.GetString(73), this.EntryWorld, false);
        UnityEngine.Object.Destroy(base.gameObject);
    }

    // 拒絶
    private void OnCancel()
    {
        AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1550), _STRINGDATA_.GetString(74), this.ExitGame, false);
        UnityEngine.Object.Destroy(base.gameObject);
    }

    /// <summary>
    /// 進入遊戲世界
    /// </summary>
    public void EntryWorld()
    {
        m_TitleTask.C2A_RequestConnect(cServerID, pAccount, string.Empty, string.Empty, 0, string.Empty);
    }

    /// <summary>
    /// 回到標題
    /// </summary>
    public void ExitGame()
    {
        m_TitleTask.ShowTitleWnd(1);
    }
}
