// Stands in for the game's device plug-in TELRELIN.Native (device facts and the UC-family channel SDK calls): nothing leaves this machine.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace TELRELIN
{
    public static partial class Native
    {
        #region Device.

        // Would wait for the push service's token and hand it to receiver.method: there is no push service, so no token comes.
        public static IEnumerator GetNotifyToken(MonoBehaviour receiver, string method)
        {
            yield break;
        }

        // Free bytes on the disk that holds the game's saved data.
        public static long GetTotalFreeDiskSpace()
        {
            string root = Path.GetPathRoot(Path.GetFullPath(Application.persistentDataPath));
            return new DriveInfo(root).TotalFreeSpace;
        }

        // The version of the running program.
        public static string GetVersionName()
        {
            Assembly entry = Assembly.GetEntryAssembly();
            if (entry == null || entry.GetName().Version == null)
            {
                return string.Empty;
            }
            return entry.GetName().Version.ToString();
        }

        #endregion Device.

        #region Channel SDK.

        // Would log in to a web service with a social account and answer the bound account: refused, answers no account.
        public static void ElnoVioInstantLogin(string objName, string method, string snsType, string accessToken, string url)
        {
            Answer(objName, method, string.Empty);
        }

        // The channel's reports of server, role and level: nothing is sent.
        public static void UCChooseServer(string channelID, string serverName)
        {
        }

        public static void UCEnterGame(string channelID, string serverName, string loginID, string roleName, string level, string points)
        {
        }

        public static void UCCreateRole(string loginID, string roleName)
        {
        }

        public static void UCLevelUp(string loginID, string roleName, string level, string points)
        {
        }

        // Would show the channel's exit dialog and call objName.method when the player confirms: there is no dialog, so no call comes.
        public static void UCExitGame(string objName, string method)
        {
        }

        #endregion Channel SDK.

        // A plug-in answers by the receiver's object name and method name, on a later frame, as Unity's native messages do.
        static void Answer(string objName, string method, string value)
        {
            GameObject receiver = GameObject.Find(objName);
            if (receiver == null)
            {
                return;
            }
            receiver.GetComponent<MonoBehaviour>().StartCoroutine(AnswerLater(receiver, method, value));
        }

        static IEnumerator AnswerLater(GameObject receiver, string method, string value)
        {
            yield return null;
            if (receiver != null)
            {
                receiver.SendMessage(method, value);
            }
        }
    }
}
