/*
 * Edits the player's three saved parties through six slot views, where indices 0–3 are main slots
 * and 4–5 are sub slots. Clicking a slot opens a hero picker whose result comes back in
 * GetSelectHero. That method checks the cost limit, fills the slot, and swaps a hero that already
 * sits elsewhere in the party. After each change ReCalAndSavePartyCost redraws the total cost and
 * places a marker on an empty main slot. SaveParty sends the six unique IDs to the server only
 * when they differ from the stored party; it runs before switching parties and when the window is
 * destroyed.
 */
using UnityEngine;
using Oblefen;
using Oblefen.Tasks;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.Network.Protocols.GameDB;
using TELRELIN.NetworkTasks;
using System.Collections;
using System.Collections.Generic;
using TELRELIN.Network;

public class EditTeamWnd : GeneralWnd<EditTeamWnd>
{
	public GameObject m_SaveBtn;
	public GameObject m_ResetBtn;
    /// <summary>
    /// Needs at least six entries, because Start and ChangeTeam index 0 to 5 directly.
    /// </summary>
    public EditTeamObj[] m_EditTemObjs;
    public GameObject m_TitleLeftBtn ;
    public GameObject m_TitleRightBtn;
	public UILabel m_TotalCost;
	public UILabel m_LabelTeam;

	/// <summary>
	/// Total cost from the last recalculation that stayed within the limit; an over-limit total
	/// leaves it unchanged.
	/// </summary>
	private int m_nNowCost;
	private byte m_cPosNum;
    private byte m_cPartyNum;
    public AlertHeroSelectWnd m_AlertHeroSelectWnd;
    /// <summary>
    /// UIDs of the slots that had valid hero data at the last within-limit recalculation.
    /// </summary>
    private List<long> GetHeroUID = new List<long>();
	void Start () 
	{
		UIEventListener.Get(m_SaveBtn).onClick += SaveParty;
		UIEventListener.Get(m_ResetBtn).onClick += ResetParty;		
        UIEventListener.Get(m_TitleLeftBtn.gameObject).onClick += OnClickTitleL;
        UIEventListener.Get(m_TitleRightBtn.gameObject).onClick += OnClickTitleR;
        UIEventListener.Get(m_EditTemObjs[0].gameObject).onClick += OnClickEditObj00;
        UIEventListener.Get(m_EditTemObjs[1].gameObject).onClick += OnClickEditObj01;
        UIEventListener.Get(m_EditTemObjs[2].gameObject).onClick += OnClickEditObj02;
        UIEventListener.Get(m_EditTemObjs[3].gameObject).onClick += OnClickEditObj03;
        UIEventListener.Get(m_EditTemObjs[4].gameObject).onClick += OnClickEditObj04;
        UIEventListener.Get(m_EditTemObjs[5].gameObject).onClick += OnClickEditObj05;

       

        // The save and reset buttons are removed right after wiring; saving then happens through
        // SaveParty calls from the title arrows, NewHandUseSaveParty and OnDestroy.
        DestroyImmediate(m_SaveBtn.gameObject);
        DestroyImmediate(m_ResetBtn.gameObject);

	}
	
	public static EditTeamWnd Create(Transform parentTrans, Vector3 localPos)
	{
		// Relies on m_Self referring to the window once the base Create has run; Init then shows
		// party 0.
		EditTeamWnd.Create("EditTeamWnd", "ResGUI/MapWnd/");

        NGUITools.SetActive(m_Self.gameObject, true);
		m_Self.transform.parent = parentTrans;
		m_Self.transform.localPosition = localPos;
        
		m_Self.Init();

		return m_Self;
	}

	public void Init()
	{
        MainScreen.self.ChangeTitleAndBg(4626u, "mainscreen_title_red", "mainscreen_bg", "ui01");        
        ChangeTeam(0);
    }
    void ChangeTeam(byte cPartyNum)
    {
        // Party numbers 3 and above are ignored.
        if(cPartyNum >= 3)
        {
            return;
        }

        // Slots are reset first, so a UID missing from the hero table falls back to null and shows
        // as empty instead of keeping the previous party's hero.
        foreach (EditTeamObj etObj in m_EditTemObjs)
        {
            etObj.Reset();
        }
        m_cPartyNum = cPartyNum;
        m_LabelTeam.text = _STRINGDATA_.GetString(4601u + m_cPartyNum);
        m_EditTemObjs[0].UpdateData(GData.PlayerParams.m_Party[m_cPartyNum].lMain1);
        m_EditTemObjs[1].UpdateData(GData.PlayerParams.m_Party[m_cPartyNum].lMain2);
        m_EditTemObjs[2].UpdateData(GData.PlayerParams.m_Party[m_cPartyNum].lMain3);
        m_EditTemObjs[3].UpdateData(GData.PlayerParams.m_Party[m_cPartyNum].lMain4);
        m_EditTemObjs[4].UpdateData(GData.PlayerParams.m_Party[m_cPartyNum].lSub1);
        m_EditTemObjs[5].UpdateData(GData.PlayerParams.m_Party[m_cPartyNum].lSub2);

        ReCalAndSavePartyCost();
        // The swap sound plays only after three end-of-frame waits in SlowSound.
        StartCoroutine(SlowSound("click_swap", (byte)3));
    }

    public void NewHandUseClickPos1Obj()
    {
        OnClickEditObj(0);
    }

    void OnClickEditObj00(GameObject go)
    {
        OnClickEditObj(0);
    }

    void OnClickEditObj01(GameObject go)
    {
        OnClickEditObj(1);
    }

    void OnClickEditObj02(GameObject go)
    {
        OnClickEditObj(2);
    }

    void OnClickEditObj03(GameObject go)
    {
        OnClickEditObj(3);
    }

    void OnClickEditObj04(GameObject go)
    {
        OnClickEditObj(4);
    }

    void OnClickEditObj05(GameObject go)
    {
        OnClickEditObj(5);
    }

	void OnClickEditObj(byte cPosNum)
	{
		if(cPosNum >= m_EditTemObjs.Length)
        {
            return;
        }
        int nMainNum = 0;
        // Only an empty main slot is limited: if three of the four main slots already hold heroes,
        // note 4628 is shown and no picker opens. Sub slots and occupied slots are never blocked.
        if (cPosNum != 4 && cPosNum != 5 && m_EditTemObjs[cPosNum].GetHeroUID() == 0)
        {
            for (int i = 0; i < 4; ++i)
            {
                if (m_EditTemObjs[i].GetHeroXID() != 0)
                    nMainNum++;
            }
            if (nMainNum >= 3)
            {
                MainTask.m_MainTask.SendNote(4628u, null);
                return;
            }
        }

        // Stored so that GetSelectHero knows which slot to fill.
        m_cPosNum = cPosNum;

        if (m_AlertHeroSelectWnd != null)
            DestroyImmediate(m_AlertHeroSelectWnd.gameObject);

        BackKeys.self.AddWnd(BackKeys.BackBtnType.NULL, BackKeys.BackBtnType.ALERT_HERO_SELECT);
        
        m_AlertHeroSelectWnd =
        AlertHeroSelectWnd.Create(transform, new Vector3(0, 0, -100),HeroSelectWnd.WndSize.ROWS_4, 1,
            HeroSelectWnd.HeroNumType.TYPE_D, GetSelectHero, HeroSelectWnd.FilterType.EDIT_TEAM);  
	}

    void GetSelectHero(List<DB_HERO_DATA> heroList)
    {
        // A null or empty selection clears the slot.
        if(heroList==null || heroList.Count == 0)
        {
            m_EditTemObjs[m_cPosNum].UpdateData(null);
            ReCalAndSavePartyCost();
            return;
        }

        DB_HERO_DATA tmpHeroDBData = new DB_HERO_DATA();
        int tmpNum = -1;
        uint costNum = 0;
        long costLimit = GData.PlayerParams.GetCostLimit(); 
        // Sums the cost as if the picked hero were in the chosen slot. A different slot already
        // holding that same hero, matched by unique ID, is left out of the sum and remembered in
        // tmpNum, along with the chosen slot's current hero, for a swap.
        for (int i = 0; i < m_EditTemObjs.Length; i++)
        {
            DB_HERO_DATA heroDBData = i != m_cPosNum ? m_EditTemObjs[i].m_HeroDBData : heroList[0];
            if (i != m_cPosNum && heroDBData != null && heroDBData.lUniqID == heroList[0].lUniqID)
            {
                tmpHeroDBData = m_EditTemObjs[m_cPosNum].m_HeroDBData;
                tmpNum = i;
            }
            if (heroDBData != null)
            {
                _HERODATA_ tmpHeroData = _GAMEDATA_<uint, _HERODATA_>.GetData(heroDBData.uXID);
                if (tmpHeroData != null && (i == m_cPosNum || heroDBData.lUniqID != heroList[0].lUniqID))
                    costNum += tmpHeroData.uCost;
            }
        }

        // Over the limit, alert 4627 is shown and no slot changes.
        if( costNum > costLimit )
        {
            AlertWnd wnd = AlertWnd.Create(transform, new Vector3(0, 0, -100), _STRINGDATA_.GetString(4627));
            return;
        }
        

        ProtoHero heroData = new ProtoHero(heroList[0]);
        if (heroData.XmlData != null)
        {
            GData.soundManager.PlayVoice("edit01", heroData.XmlData.uPicid.ToString());
        }

        m_EditTemObjs[m_cPosNum].UpdateData(heroList[0]);
        // Completes the swap: the slot that held the picked hero receives the chosen slot's
        // previous hero, or null if that slot was empty.
        if (tmpNum != -1)
        {
            m_EditTemObjs[tmpNum].UpdateData(tmpHeroDBData);
        }

        ReCalAndSavePartyCost();
    }

    void OnClickTitleR(GameObject go)
    {
        SaveParty(null);
        // The current party is saved before moving on; (n + 1) % 3 wraps party 2 back to 0.
        ChangeTeam((byte)((m_cPartyNum + 1) % 3));
        m_LabelTeam.text = _STRINGDATA_.GetString(4601u + m_cPartyNum);
    }

    void OnClickTitleL(GameObject go)
    {
        SaveParty(null);
        // (n + 2) % 3 is one step back; for example, party 0 goes to 2.
        ChangeTeam((byte)((m_cPartyNum + 2) % 3));
        m_LabelTeam.text = _STRINGDATA_.GetString(4601u + m_cPartyNum);
    }

	void ReCalAndSavePartyCost()
	{
        List<long> nHeroUID = new List<long>();
		uint nCost = 0;
		long lCostLimit = GData.PlayerParams.GetCostLimit();
		foreach (EditTeamObj etObj in m_EditTemObjs)
		{
			_HERODATA_ pHero = _GAMEDATA_<uint, _HERODATA_>.GetData(etObj.GetHeroXID());
			if (pHero != null)
			{
				nCost += pHero.uCost;
                nHeroUID.Add(etObj.GetHeroUID());
			}
		}
		m_TotalCost.text = nCost.ToString()+"/"+lCostLimit.ToString();
		// Over the limit the label turns red and the method returns early, leaving the cached
		// cost, the UID list and the marker as they were.
		if(nCost > lCostLimit)
		{
			m_TotalCost.color = Color.red;
			return;
		}
		else
		{
			m_TotalCost.color = Color.white;
            m_nNowCost = (int)nCost;
		}
        GetHeroUID = nHeroUID;
        
        // Counts the filled main slots and records the first and second empty ones among 0–3.
        int tmpCount = 0;
        int tmpNoHero = -1;
        int tmpNoHero2 = -1;
        for(int i = 0; i < 4; ++i)
        {
            if(m_EditTemObjs[i].GetHeroXID() != 0)
            {
                tmpCount++;
            }
            else if(tmpNoHero == -1)
            {
                tmpNoHero = i;
            }
            else if(tmpNoHero2 == -1)
            {
                tmpNoHero2 = i;
            }
        }
        // Clears the marker from wherever it was placed last, recognised by its AttribBallY case
        // sprite.
        for (int i = 0; i < 4; ++i)
        {
            if (m_EditTemObjs[i].m_HeroCase.spriteName == "AttribBallY")
            {
                m_EditTemObjs[i].m_HeroFace.atlas = null;
                m_EditTemObjs[i].m_HeroCase.spriteName = string.Empty;
                m_EditTemObjs[i].m_Bg.spriteName = "BattleUnitBg";
            }
        }

        // With at least one main hero, the marker goes on the second empty main slot while the
        // tutorial window exists, and on the first otherwise. Example: if slots 0 and 3 are
        // filled, the empty slots are 1 and 2, so the tutorial marks 2 and normal play marks 1.
        if (tmpCount >= 1 && tmpNoHero2 != -1 && tmpNoHero2 < m_EditTemObjs.Length && NewHandWnd.m_Self != null)
		{
			m_EditTemObjs[tmpNoHero2].m_HeroFace.SetIconEx("friend_mark2", "ui05");
			m_EditTemObjs[tmpNoHero2].m_HeroCase.spriteName = "AttribBallY";
            m_EditTemObjs[tmpNoHero2].m_Bg.spriteName = "BattleUnitBg2";
        }
        else if (tmpCount >= 1 && tmpNoHero != -1 && tmpNoHero < m_EditTemObjs.Length)
        {
            m_EditTemObjs[tmpNoHero].m_HeroFace.SetIconEx("friend_mark2", "ui05");
            m_EditTemObjs[tmpNoHero].m_HeroCase.spriteName = "AttribBallY";
            m_EditTemObjs[tmpNoHero].m_Bg.spriteName = "BattleUnitBg2";
        }
	}

	void ResetParty(GameObject go)
	{
		ChangeTeam(m_cPartyNum);
	}

    public void NewHandUseSaveParty()
    {
        SaveParty(null);
    }

	void SaveParty(GameObject go)
	{
        List<long> heroUIDs = new List<long>();
        for(int i = 0; i < m_EditTemObjs.Length; ++i)
        {
            heroUIDs.Add(m_EditTemObjs[i].GetHeroUID());
        }

        DB_PARTY party = GData.PlayerParams.m_Party[m_cPartyNum];
        // No packet is sent when all six UIDs match the stored party.
        if(party.lMain1 == heroUIDs[0] && party.lMain2 == heroUIDs[1] &&
            party.lMain3 == heroUIDs[2] && party.lMain4 == heroUIDs[3] &&
            party.lSub1 == heroUIDs[4] && party.lSub2 == heroUIDs[5])
        {
            return;
        }

        NetworkTask.PostPacket(new C2M_SaveParty()
        {
            HeroUniqIDs = heroUIDs.ToArray(),
            cPartyNum = m_cPartyNum
        });
	}
    public int GetNowCost()
    {
        return m_nNowCost;
    }

    public byte GetPosNum()
    {
        return m_cPosNum;
    }

    public byte GetPartyNum()
    {
        return m_cPartyNum;
    }

    public List<long> GetSelectedHeroUID()
    {
        // Empty slots contribute 0, so the list has one entry per slot.
        List<long> heroUIDs = new List<long>();
        for (int i = 0; i < m_EditTemObjs.Length; ++i)
        {
            heroUIDs.Add(m_EditTemObjs[i].GetHeroUID());
        }
        return heroUIDs;
    }
    IEnumerator SlowSound(string soundname, byte delayframe)
    {
        for (byte i = 0; i < delayframe; i++)
        {
            yield return new WaitForEndOfFrame();
        }
        GData.soundManager.PlaySound(soundname, "ResDATA/SOUND");
    }
    void OnDestroy()
    {
        // Any unsaved edit is sent when the window goes away.
        SaveParty(null);
    }
}
