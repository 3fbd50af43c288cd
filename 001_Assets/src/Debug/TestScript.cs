/*
 * Logs sizes and distributions for inspection. On start it packs a map-login message and logs its
 * ID and byte length. Private helpers tally 1000 random draws per value, or log the byte sizes of
 * primitive values and UTF-8 strings.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

using TELRELIN;

public class TestScript : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		// SelfData gets a fresh object instead of staying null before the message is packed.
		ShowProtocolSize(new M2C_MapLogin() { SelfData = new M2C_SelfData() });
	}
	
	// Update is called once per frame
	void Update () {
	}

	private void TestRandomBound()
	{
		Dictionary<int, int> TestDict = new Dictionary<int, int>();
		int index = 0;
		for (int i = 0; i < 1000; i++)
		{
			index = Utility.GetRandomInt(1, 3);
			// The first draw of a value adds it with count 1 and later draws increment it, so the
			// counts of all entries sum to 1000.
			if (TestDict.ContainsKey(index))
			{
				TestDict[index]++;
			}
			else
			{
				TestDict.Add(index, 1);
			}
		}
		
		foreach (var pair in TestDict)
		{
			Debug.Log("key:" + pair.Key + " count:" + pair.Value);
		}		
	}
	
	private void TestRandomMod()
	{		
		Dictionary<int, int> TestDict = new Dictionary<int, int>();
		int index = 0;
		for (int i = 0; i < 1000; i++)
		{
			// Reduces the raw draw modulo 3 to compare its spread with the bounded call above.
			index = Utility.GetRandomInt() % 3;
			if (TestDict.ContainsKey(index))
			{
				TestDict[index]++;
			}
			else
			{
				TestDict.Add(index, 1);
			}
		}
		
		foreach (var pair in TestDict)
		{
			Debug.Log("key:" + pair.Key + " count:" + pair.Value);
		}		
	}

    public static void ShowProtocolSize(TELRELIN.Network.ProtocolBase protocol)
    {
        // Pack runs before Data is read, so the logged length is that of the packed message.
        protocol.Pack();
        Debug.Log(protocol.ID.ToString() + ":" + protocol.Data.Length);
    }

	
	private void ShowSize()
	{
		bool t_bool = new bool();
		byte t_byte = new byte();
		short t_short = new short();
		int t_int = new int();
		long t_long = new long();
		float t_float = new float();
		double t_double = new double();
		string t_string0 = string.Empty;
		string t_string1 = "1";
		string t_string2 = "22";
		
		UnityEngine.Debug.Log("bool:" + System.BitConverter.GetBytes(t_bool).Length.ToString());
		// The byte is widened to short before conversion, so this line logs 2, the size of a
		// short.
		UnityEngine.Debug.Log("byte:" + System.BitConverter.GetBytes((short)t_byte).Length.ToString());
		UnityEngine.Debug.Log("short:" + System.BitConverter.GetBytes(t_short).Length.ToString());
		UnityEngine.Debug.Log("int:" + System.BitConverter.GetBytes(t_int).Length.ToString());
		UnityEngine.Debug.Log("long:" + System.BitConverter.GetBytes(t_long).Length.ToString());
		UnityEngine.Debug.Log("float:" + System.BitConverter.GetBytes(t_float).Length.ToString());
		UnityEngine.Debug.Log("double:" + System.BitConverter.GetBytes(t_double).Length.ToString());
		UnityEngine.Debug.Log("t_string0:" + System.Text.Encoding.UTF8.GetBytes(t_string0).Length.ToString());
		UnityEngine.Debug.Log("t_string1:" + System.Text.Encoding.UTF8.GetBytes(t_string1).Length.ToString());
		UnityEngine.Debug.Log("t_string2:" + System.Text.Encoding.UTF8.GetBytes(t_string2).Length.ToString());
	}

}
