/*
 * Builds a six-slot party display from the player's stored party and slides it into view with a
 * position tween. Create instantiates the prefab, stores the tip and page callbacks and fills the
 * grid through SetData. It then sets the side the tween starts from and plays it in. The first
 * party position with no known hero is filled with the friend's hero, and any later ones are shown
 * as blank slots.
 */
using UnityEngine;
using TELRELIN;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.GameClient;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.Network.Protocols.GameDB;
using TELRELIN.GameData;

public class PartyObj : MonoBehaviour {
    public UIGrid m_Grid;
    public TweenPosition m_Tween;


    public Vector3 m_RightPos;
    public Vector3 m_CenterPos;
    public Vector3 m_LeftPos;

    /// <summary>
    /// Slots are indexed by their name in the grid, not by the order in which they are created.
    /// </summary>
    public PartyHeroObj[] m_PartyHeroObjs = new PartyHeroObj[6];

    public GameObject m_eventReceiver;

    public DB_PARTY m_PartyWithFriend;

    PartyHeroObj.ShowHeroTip m_ShowHeroTip;
    
    UIEventListener.VectorDelegate m_ChangePage;


	// Use this for initialization
	void Start () 
    {
	}

	// Update is called once per frame
	void Update () {
	}

    public void SetInFromPos(bool bFromLeft)
    {
        m_Tween.from = bFromLeft ? m_LeftPos : m_RightPos;
        m_Tween.to = m_CenterPos;
    }

    public void SetOutToPos(bool bToLeft)
    {
        m_Tween.to = bToLeft ? m_LeftPos : m_RightPos;
        m_Tween.from = m_CenterPos;
    }

    public void PlayIn(float fTime = 0.5f)
    {
        m_Tween.eventReceiver = m_eventReceiver;
        // When the tween finishes it sends an EndPlay message to m_eventReceiver.
        m_Tween.callWhenFinished = "EndPlay";
        m_Tween.duration = fTime;
        m_Tween.Play(true);
    }

    public void PlayLeftOut()
    {
        m_Tween.duration = 0.5f;
        // Clearing the receiver keeps the outward slide from sending EndPlay. The endpoints come
        // from the last SetInFromPos or SetOutToPos call.
        m_Tween.eventReceiver = null;
        m_Tween.callWhenFinished = string.Empty;
        m_Tween.Reset();
        m_Tween.Play(true);
    }

    public void SetData(byte cParty, CLIENT_FRIEND_DATA FriendData)
    {
        // With sorting on, the grid orders children by name, so the slot names decide the
        // displayed order.
        m_Grid.sorted = true;

        bool bAddFriend = false;
        DB_PARTY PartyData = GData.PlayerParams.GetPartyByNum(cParty);
        // Main2 and Main3 sit in swapped positions here, and the loop swaps indices 1 and 2 back.
        // Heroes are therefore visited as Main1, Main2, Main3, Main4, Sub1, Sub2, while slot "1"
        // holds Main3 and slot "2" holds Main2.
        long[] PartyHeros = new long[6] {PartyData.lMain1,PartyData.lMain3,PartyData.lMain2,PartyData.lMain4,PartyData.lSub1,PartyData.lSub2 };


        for (int i = 0; i < 6; ++i)
        {
            int nIndex = i;
            if (nIndex == 1) nIndex = 2;
            else if (nIndex == 2) nIndex = 1;

            // An id not found among the player's heroes counts as an empty position. Only the
            // first such position in visiting order gets the friend's hero and friend mark; after
            // that, bAddFriend makes every later one an Empty slot.
            if (!GData.PlayerParams.m_HeroDatas.ContainsKey(PartyHeros[nIndex]))
            {
                if (bAddFriend)
                {
                    m_PartyHeroObjs[nIndex] = PartyHeroObj.Empty(m_Grid.transform, new Vector3(0, 0, -5), nIndex.ToString());
                }
                else
                {
                    m_PartyHeroObjs[nIndex] = PartyHeroObj.Create(m_Grid.transform, new Vector3(0, 0, -5), nIndex.ToString(), FriendData.friendDbHeroData, m_ShowHeroTip,m_ChangePage, true);
                    bAddFriend = true;
                }
            }
            else
            {

                m_PartyHeroObjs[nIndex] = PartyHeroObj.Create(m_Grid.transform, new Vector3(0, 0, -5), nIndex.ToString(), GData.PlayerParams.m_HeroDatas[PartyHeros[nIndex]], m_ShowHeroTip, m_ChangePage,false);
            }
        }
    }

    public static PartyObj Create(Transform Parent, GameObject eventReceiver,byte cParty, CLIENT_FRIEND_DATA FriendData, PartyHeroObj.ShowHeroTip ShowHeroTip, UIEventListener.VectorDelegate ChangePage, bool bFromLeft, bool bPlayIn = false)
    {
        PartyObj tmpObj = GData.dataLoadManager.LoadObject("PartyObj", "ResGUI/BattleWnd/").GetComponent<PartyObj>();
        tmpObj.transform.parent = Parent;
        NGUITools.SetActive(tmpObj.gameObject, true);
        tmpObj.m_ShowHeroTip = ShowHeroTip;
        tmpObj.m_ChangePage = ChangePage;
        tmpObj.m_eventReceiver = eventReceiver;
        tmpObj.SetData(cParty, FriendData);

        tmpObj.SetInFromPos(bFromLeft);
        if (bPlayIn)
        {
            tmpObj.PlayIn(0.5f);
        }
        else
        {
            // Without the animation the tween still runs, for 0.01 seconds, so the party lands at
            // the center almost at once and EndPlay is still sent.
            tmpObj.PlayIn(0.01f);
        }
        return tmpObj;
    }
}
