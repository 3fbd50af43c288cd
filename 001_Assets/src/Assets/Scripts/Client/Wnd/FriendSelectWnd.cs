/*
 * Lists friends in a scrollable panel so the player can pick one. UpdateData rebuilds one
 * FriendObj per friend whose status is 3, each 150 units below the previous one. LateUpdate keeps
 * enabled only the rows near the panel's clip area and fills in a row's data when it becomes
 * visible. Picking a row passes its friend data to m_EndCallBack and then closes the window
 * through the back-key stack.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TELRELIN;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class FriendSelectWnd : GeneralWnd<FriendSelectWnd>
{
    public delegate void EndCallBack(CLIENT_FRIEND_DATA friendData);

	public GameObject m_FriendListArea;
	public UIDraggablePanel m_Reset;
    
	List<FriendObj> m_FriendObjList = new List<FriendObj>();

	public EndCallBack m_EndCallBack;

	void Start() 
	{
		MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.NULL,BackKeys.BackBtnType.FRIEND_SELECT);		
	}

	void Update() 
	{
	}

	void UpdateWidges()
	{       
		float minY = m_Reset.panel.clipRange.x - m_Reset.panel.clipRange.z / 2f;
		float maxY = m_Reset.panel.clipRange.x + m_Reset.panel.clipRange.z / 2f;
		// The vertical bounds are shifted into the list area's space and widened by 75 units on
		// each side, so rows just outside the view are already prepared.
		float minZ = m_Reset.panel.clipRange.y - m_Reset.panel.clipRange.w / 2f - m_FriendListArea.transform.localPosition.y - 75f;
		float maxZ = m_Reset.panel.clipRange.y + m_Reset.panel.clipRange.w / 2f - m_FriendListArea.transform.localPosition.y + 75f;
        foreach (var itor in m_FriendObjList)
		{
			bool isFirst = itor.enabled;
			itor.enabled = itor.m_Center.x >= minY && itor.m_Center.x <= maxY && itor.m_Center.y >= minZ && itor.m_Center.y <= maxZ; 
			// Data is loaded only on a row's change from hidden to visible, not every frame.
			if(!isFirst && itor.enabled)
			{
				itor.SetData();
				itor.m_HeroBall.UpdateDataForFriend(itor.m_FriendData.friendDbHeroData);
			}
			if(itor.enabled)
			{
				itor.transform.localPosition = itor.m_Center;
			}
		}
		m_Reset.panel.Refresh();
	}

	void LateUpdate()
	{
		if (m_Reset.panel.CheckVisibility)
		{
			UpdateWidges();
		}
	}

	public void UpdateData()
	{
		if(m_FriendObjList.Count() > 0)
		{
			foreach (var itor in m_FriendObjList)
			{
				Object.DestroyObject(itor.gameObject);
			}
		}
		m_FriendObjList.Clear();

		List<CLIENT_FRIEND_DATA> activeFriendData = new List<CLIENT_FRIEND_DATA>();
        foreach (var itor in GData.PlayerParams.m_FriendDatas.Values)
        {
            if (itor.dbFriendData.uStatus == 3)
            {
				activeFriendData.Add(itor);
            }
        }

		for(int i = 0; i < 6; ++i)
		{
			FriendObj temp = null;
			// Builds six chains of rows with index = j * 6 + i. With 8 friends, i = 0 makes rows 0
			// and 6, and i = 1 makes rows 1 and 7. The first row of each chain comes from Create,
			// and the rest are cloned from the row before.
			for(int j = 0; ; ++j)
			{
				int index = j * 6 + i;
				if(index >= activeFriendData.Count)
					break;

				Vector3 pos = new Vector3(0, 0 - 150 * index, -5);

                if (temp == null)
                {
				    FriendObj friendObj = FriendObj.Create(m_FriendListArea.transform, pos, activeFriendData[index], new FriendObj.ShowFriendDataTip(SelectFriend));
				    m_FriendObjList.Add(friendObj);
                    temp = friendObj;
                }
                else
                {
                    temp = FriendObj.Clone(temp, pos, activeFriendData[index], new FriendObj.ShowFriendDataTip(SelectFriend));
                    m_FriendObjList.Add(temp);
                }
				// Rows start disabled so that the UpdateWidges call below treats every visible row
				// as newly shown and fills it.
				temp.enabled = false;
			}
		}

		UpdateWidges();
	}

	void SelectFriend(CLIENT_FRIEND_DATA friendData)
	{
		if(m_EndCallBack != null)
			m_EndCallBack(friendData);
		BackKeys.self.PlayBack(null);
	}

}
