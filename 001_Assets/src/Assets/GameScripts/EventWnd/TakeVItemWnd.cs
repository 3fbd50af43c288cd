/*
 * Asks the player for a card number and sends it to the server. ObjShow(true) sets the title and
 * music, activates the window and calls Init. Init fills the prompt, sets the input's placeholder
 * and its 20-character limit, and points OnOkBack at AfterInputVItemNum. Pressing OK passes the
 * input text to that callback, which drops empty input, shows an alert for filtered SQL words, and
 * otherwise posts C2M_SendVitemCardno.
 */
using UnityEngine;
using System.Collections.Generic;
using TELRELIN;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;

public class TakeVItemWnd : GeneralWnd<TakeVItemWnd>
{
    public UILabel m_Text;
    public UIInput m_Input;
    public GameObject m_OK;

    /// <summary>
    /// Receives the input text on OK. It is null until Init runs, so OK does nothing before then.
    /// </summary>
    public OnCallBack OnOkBack = null;

    private void Start()
    {
        GData.soundManager.PlaySound("tip_confirm", "ResDATA/SOUND", false);
        UIEventListener.Get(m_OK).onClick += OnOK;
    }

    public void Init()
    {
        m_Text.text = TELRELIN.GameData._STRINGDATA_.GetString(7210);
        // For JP and JPT, the input label's x scale is set to 22, while y and z are copied from
        // m_Text's scale, not from the label's own.
        if (GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT)
        {
            m_Input.label.gameObject.transform.localScale = new Vector3(22f, m_Text.gameObject.transform.localScale.y, m_Text.gameObject.transform.localScale.z);
        }

        
        m_Input.defaultText = TELRELIN.GameData._STRINGDATA_.GetString(7211);
        m_Input.text = TELRELIN.GameData._STRINGDATA_.GetString(7211);

        OnOkBack = AfterInputVItemNum;
        m_Input.maxChars = 20;
    }

    private void AfterInputVItemNum(string pInputStr)
    {
        // Null or empty input ends here without any message.
        if (pInputStr == null || pInputStr == string.Empty)
            return;

        if (TELRELIN.Utility.IsSQLFilterWord(pInputStr) == true)
        {
            AlertWnd.Create(
                                GData.m_MainPanel.transform,
                                new Vector3(0, 0, -1550),
                                TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(52).pString,
                                null
                            );
            return;
        }

        C2M_SendVitemCardno posData = new C2M_SendVitemCardno();
        posData.pCardno = pInputStr;
        NetworkTask.PostPacket(posData);
    }

    private void OnOK(GameObject obj)
    {
        // strs holds at most one entry. The callback gets the input text, or an empty string when
        // m_Input is null, and AfterInputVItemNum ignores an empty string.
        List<string> strs = new List<string>();

        if (m_Input != null)
        {
            strs.Add(m_Input.text);
        }
        GData.soundManager.PlaySound("click_next", "ResDATA/SOUND", false);

        if (OnOkBack != null)
            OnOkBack(strs.Count == 1 ? strs[0] : string.Empty);
    }

    public void ObjShow(bool bShow)
    {
        if (bShow)
        {
            MainScreen.self.ChangeTitleAndBg
                (
                    7209,
                    "mainscreen_title",
                    "mainscreen_bg",
                    "ui01"
                );

            GData.soundManager.PlayBgm("05_lvup_take01", "ResDATA/BGM", false);

            if (!gameObject.activeSelf)
                gameObject.SetActive(true);

            Init();
        }
        else
        {
            if (gameObject.activeSelf)
                gameObject.SetActive(false);
        }
    }

    public delegate void OnCallBack(string pString);
}
