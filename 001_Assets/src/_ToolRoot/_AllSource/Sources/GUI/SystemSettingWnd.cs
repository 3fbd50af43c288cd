/*
 * Builds the system settings window: Create loads a prefab, parents and positions it, records it
 * in m_Self and leaves it hidden, and ObjShow toggles its active state afterwards.
 */
using UnityEngine;
using TELRELIN.GameData;

public class SystemSettingWnd : MonoBehaviour {

    /// <summary>
    /// Holds the most recently created window; each Create call replaces it.
    /// </summary>
    public static SystemSettingWnd m_Self;

	// ---------------------------------------------------------------
	//       ____                _                   _     
	//      / ___|_ __ ___  __ _| |_ ___  __      _(_)_ __
	//     | |   | '__/ _ \/ _` | __/ _ \ \ \ /\ / / | '_ \
	//     | |___| | |  __/ (_| | ||  __/  \ V  V /| | | | |
	//      \____|_|  \___|\__,_|\__\___|   \_/\_/ |_|_| |_|
	// 創建視窗
	// ---------------------------------------------------------------

	public static SystemSettingWnd Create(Transform Parent, Vector3 Pos)
	{
		SystemSettingWnd Tmp;

        // Only the CH, CHT and CHL countries with the PLAYSHAKE switch flag set get the
        // SystemSettingWnd_CH prefab; every other case loads SystemSettingWnd.
        if(GData.GetCountry() == GameMainObject.Country.CH
        || GData.GetCountry() == GameMainObject.Country.CHT
        || GData.GetCountry() == GameMainObject.Country.CHL) //新版的PlayShake開啟中...
        {
            if (GData.PlayerParams.CheckSystemSwitchFlag(TELRELIN.Network.Protocols.GameClient.GameServer.A2M_SNSwitch.SYSTEM_SWITCH_FLAG.SSF_PLAYSHAKE))
                Tmp = GData.dataLoadManager.LoadObject("SystemSettingWnd_CH", "ResGUI/SystemSettingWnd/").GetComponent<SystemSettingWnd>();
            else
                Tmp = GData.dataLoadManager.LoadObject("SystemSettingWnd", "ResGUI/SystemSettingWnd/").GetComponent<SystemSettingWnd>();
        }
        else
            Tmp = GData.dataLoadManager.LoadObject("SystemSettingWnd", "ResGUI/SystemSettingWnd/").GetComponent<SystemSettingWnd>();

        Tmp.transform.parent = Parent;
        Tmp.transform.localPosition = Pos;
		
		m_Self = Tmp;

        // If the prefab loads inactive, this activation lets its Awake run before ObjShow(false)
        // hides it again.
        Tmp.gameObject.SetActive(true);
        Tmp.ObjShow(false);

        return Tmp;
	}

	public void ObjShow(bool bShow)
	{
		if (bShow == true) {
			gameObject.SetActive(true);
		}
		else{
			gameObject.SetActive(false);
		}	
	}
}
