/*
 * Holds two labels and a server number for a server option entry; Start and Update are empty, so
 * the component does nothing on its own and its fields are set or read only by other code.
 */
using UnityEngine;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;
using Oblefen.Tasks;

public class OptionServer : MonoBehaviour
{
    public UILabel m_Static;
    public UILabel m_State;

    /// <summary>
    /// Defaults to 0 until another component assigns it.
    /// </summary>
    public uint m_ServerNO = 0;
	
	// ---------------------------------------------------------------
	//      ____ _            _   
	//     / ___| |_ __ _ _ __| |_ 
	//     \___ \ __/ _` | '__| __|
	//      ___) | || (_| | |  | |_ 
	//     |____/ \__\__,_|_|   \__|
	// 進入函式
	// ---------------------------------------------------------------
	void Start ()
	{
		
	}
	
	//---------------------------------------------------------------
	//    _   _           _       _
	//   | | | |_ __   __| | __ _| |_ ___
	//   | | | | '_ \ / _` |/ _` | __/ _ \
	//   | |_| | |_) | (_| | (_| | ||  __/
	//    \___/| .__/ \__,_|\__,_|\__\___|
	//         |_|
	// 更新
	//---------------------------------------------------------------
	void Update ()
	{
		
	}

}
