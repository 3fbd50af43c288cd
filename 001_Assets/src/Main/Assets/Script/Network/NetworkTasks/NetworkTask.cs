/*
 * NetworkTask: the client's TCP connection to the account server and to the map server.
 *
 * Framing, both ways: every protocol is one frame
 *     [length: int32, 4 bytes, little-endian][data: length bytes]
 * where data is what ProtocolBase.Pack() leaves in ProtocolBase.Data: the protocol ID first
 * (uint32, little-endian), then the members as BinaryPacker writes them.
 *
 * Task messages it takes: 1 = send a protocol (CMD_Disconnect: drop the connection),
 * 20001 = connect (MessageObject_ConnectServer), 20002 = drop the connection.
 * The socket never blocks the frame: the connect is looked at and the arrived bytes are read in Update,
 * on the main thread, where each received protocol is handed over as a ProtocolBase with ID and Data
 * set: to TitleTask (message 20000) while it runs, else to MainTask (message 23000).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using TELRELIN.Network;
using TELRELIN.Tasks.Base;
using Oblefen.Tasks;

namespace TELRELIN.NetworkTasks
{
    /*连接状态*/
    public enum ConnectStatus
    {
        IDLE,
        Connecting,
        Connected,
        /// <summary>
        /// Set by Connect or CheckConnect when resolving, opening or finishing the connect fails,
        /// or when the connect runs past its timeout.
        /// </summary>
        FailedConnect,
        /// <summary>
        /// Set by ReadFrames when the peer closes or a read throws, and by Send when a write
        /// throws.
        /// </summary>
        DisConnected,
    }

    public class NetworkTask : Task
    {
        /// <summary>
        /// Message 1 carries either a ProtocolBase to send or a CMD_Disconnect; HandleMessage tells
        /// them apart by type.
        /// </summary>
        public const int Message_Send = 1;
        public const int Message_Connect = 20001;
        public const int Message_Disconnect = 20002;

        /*发包回调: bState 为 true 时已收到回复, false 时连接已断开或超时*/
        public delegate void PostPacketCallBack(bool bState, object param);

        /*等待发送的消息 (MainTask 每帧发送一条)*/
        public static Queue<ProtocolBase> m_C2M_Queue = new Queue<ProtocolBase>();
        /*已发送但还没有回复的消息, 重连后重发*/
        public static List<ProtocolBase> m_C2M_BackupList = new List<ProtocolBase>();
        /// <summary>
        /// The only Connecting window. ShowConnectingObject creates it only while this is null,
        /// DestroyConnectingObject clears it, and ConnectingPostPacket stops waiting once it
        /// becomes null.
        /// </summary>
        public static Connecting m_Connecting = null;

        /// <summary>
        /// Pairs a sent packet with the callback waiting for its reply. An entry leaves the list
        /// either in Replied, with true, or in Drop, with false, so each callback is called once.
        /// </summary>
        private class PostPacketData
        {
            public ProtocolBase packet;
            public PostPacketCallBack callBack;
            public object param;
        }
        private static List<PostPacketData> m_PostPacketList = new List<PostPacketData>();

        private ConnectStatus m_ConnectStatus = ConnectStatus.IDLE;
        private Socket m_Socket = null;
        private float m_ConnectStart = 0.0f;
        private float m_ConnectTimeout = 0.0f;
        /// <summary>
        /// Bytes read but not yet cut into frames. A partial frame can stay here across frames;
        /// Drop empties it so a new connection never sees leftover bytes.
        /// </summary>
        private List<byte> m_Received = new List<byte>();

        public NetworkTask(int priority) : base(TaskType.NetworkTask, priority)
        {
        }

        public ConnectStatus ConnectStatus
        {
            get { return m_ConnectStatus; }
        }

        /// <summary>
        /// Closing on release also calls every waiting callback with false.
        /// </summary>
        public override void OnRelease()
        {
            Drop(ConnectStatus.IDLE);
        }

        public override object HandleMessage(Message msg)
        {
            switch (msg.ID)
            {
                case Message_Send:
                    {
                        // CMD_Disconnect is checked first because any other parameter is cast
                        // straight to ProtocolBase.
                        if (msg.Param is CMD_Disconnect)
                        {
                            Drop(ConnectStatus.IDLE);
                        }
                        else
                        {
                            Send((ProtocolBase)msg.Param);
                        }
                    }
                    break;
                case Message_Connect:
                    {
                        Connect((MessageObject_ConnectServer)msg.Param);
                    }
                    break;
                case Message_Disconnect:
                    {
                        Drop(ConnectStatus.IDLE);
                    }
                    break;
            }
            return null;
        }

        public override void Update()
        {
            // The two checks are separate ifs, so a connect that completes in CheckConnect is read
            // from in the same Update.
            if (m_ConnectStatus == ConnectStatus.Connecting)
            {
                CheckConnect();
            }
            if (m_ConnectStatus == ConnectStatus.Connected)
            {
                ReadFrames();
            }
        }

        #region Connection.

        private void Connect(MessageObject_ConnectServer server)
        {
            // Any earlier socket is closed first, which also calls every waiting callback with
            // false before the new attempt starts.
            Drop(ConnectStatus.IDLE);
            m_ConnectStatus = ConnectStatus.Connecting;
            // Real time is used so the timeout runs independently of Time.timeScale.
            m_ConnectStart = Time.realtimeSinceStartup;
            m_ConnectTimeout = server.timeout;
            try
            {
                // Only the first IPv4 address of the host is used. If there is none, address is
                // null, the IPEndPoint constructor throws, and the general catch sets
                // FailedConnect.
                IPAddress address = Array.Find(Dns.GetHostAddresses(server.ipaddress), delegate(IPAddress a) { return a.AddressFamily == AddressFamily.InterNetwork; });
                m_Socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                // In non-blocking mode Connect returns at once with WouldBlock or InProgress,
                // which the catch below treats as a connect still under way.
                m_Socket.Blocking = false;
                m_Socket.NoDelay = true;       // each request leaves at once, answered or not
                m_Socket.Connect(new IPEndPoint(address, server.port));
            }
            catch (SocketException e)
            {
                // A pending connect leaves the state at Connecting, and CheckConnect finishes it
                // on later frames; any other socket error ends the attempt.
                if (e.SocketErrorCode != SocketError.WouldBlock && e.SocketErrorCode != SocketError.InProgress)
                {
                    Drop(ConnectStatus.FailedConnect);
                }
            }
            catch (Exception)
            {
                Drop(ConnectStatus.FailedConnect);
            }
        }

        // the connect goes on without blocking; it is looked at once a frame
        private void CheckConnect()
        {
            try
            {
                // Writable means the connect finished, error means it failed, and SO_ERROR below
                // decides between them. If neither is reported yet, control falls through to the
                // timeout test.
                if (m_Socket.Poll(0, SelectMode.SelectWrite) || m_Socket.Poll(0, SelectMode.SelectError))
                {
                    if ((int)m_Socket.GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Error) != 0)
                    {
                        Drop(ConnectStatus.FailedConnect);
                        return;
                    }
                    // Blocking is turned back on once connected. ReadFrames asks only for bytes
                    // already Available, so reads still do not wait, while Send may block until
                    // the frame is handed to the socket.
                    m_Socket.Blocking = true;
                    m_ConnectStatus = ConnectStatus.Connected;
                    return;
                }
            }
            catch (Exception)
            {
                Drop(ConnectStatus.FailedConnect);
                return;
            }
            // Example: with a timeout of 5 and a start at 100.0 s of real time, the first check
            // after 105.0 s drops the attempt as FailedConnect.
            if (Time.realtimeSinceStartup - m_ConnectStart > m_ConnectTimeout)
            {
                Drop(ConnectStatus.FailedConnect);
            }
        }

        /// <summary>
        /// Callbacks run on a copy made after the shared list is cleared. A callback that posts a
        /// new packet therefore adds to the fresh list and does not disturb this loop.
        /// </summary>
        private void Drop(ConnectStatus status)
        {
            if (null != m_Socket)
            {
                m_Socket.Close();
                m_Socket = null;
            }
            m_Received.Clear();
            m_ConnectStatus = status;

            List<PostPacketData> list = new List<PostPacketData>(m_PostPacketList);
            m_PostPacketList.Clear();
            foreach (PostPacketData data in list)
            {
                data.callBack(false, data.param);
            }
        }

        // reads what has arrived without waiting and hands over every whole frame
        private void ReadFrames()
        {
            Socket socket = m_Socket;
            bool bClosed = false;
            try
            {
                byte[] buffer = new byte[8192];
                // Drains what the system has buffered. Each Receive asks for at most the buffer
                // size or the Available count, so it returns without waiting.
                while (socket.Available > 0)
                {
                    int count = socket.Receive(buffer, Math.Min(buffer.Length, socket.Available), SocketFlags.None);
                    for (int i = 0; i < count; ++i)
                    {
                        m_Received.Add(buffer[i]);
                    }
                }
                // Readable with nothing available is how the socket shows that the peer closed.
                // The close is handled only after the frames already read have been delivered.
                bClosed = socket.Poll(0, SelectMode.SelectRead) && socket.Available == 0;
            }
            catch (Exception)
            {
                bClosed = true;
            }

            while (m_Received.Count >= 4)
            {
                // The length prefix is little-endian: the bytes 10 00 00 00 give 16, so that frame
                // is cut only once m_Received holds 20 bytes.
                int length = m_Received[0] | (m_Received[1] << 8) | (m_Received[2] << 16) | (m_Received[3] << 24);
                // An incomplete frame stays in m_Received until a later Update brings the rest.
                if (m_Received.Count < 4 + length)
                {
                    break;
                }
                byte[] data = m_Received.GetRange(4, length).ToArray();
                m_Received.RemoveRange(0, 4 + length);
                Receive(data);
                // Receive hands the protocol to a task that may drop or reopen the connection.
                // m_Socket then differs from the local copy, the remaining bytes belong to the old
                // connection, and reading stops.
                if (socket != m_Socket)
                {
                    return;     // a task dropped or changed the connection
                }
            }

            if (bClosed)
            {
                Drop(ConnectStatus.DisConnected);
            }
        }

        private void Send(ProtocolBase protocol)
        {
            // Nothing is queued here: when not connected, the protocol is only logged and not
            // sent.
            if (m_ConnectStatus != ConnectStatus.Connected)
            {
                UnityEngine.Debug.Log("NetworkTask: not connected, " + protocol.ID + " not sent");
                return;
            }

            protocol.Pack();
            int length = protocol.Data.Length;
            byte[] frame = new byte[4 + length];
            // The header is written the same way ReadFrames reads it: a length of 300 gives 2C 01
            // 00 00.
            frame[0] = (byte)length;
            frame[1] = (byte)(length >> 8);
            frame[2] = (byte)(length >> 16);
            frame[3] = (byte)(length >> 24);
            Buffer.BlockCopy(protocol.Data, 0, frame, 4, length);
            try
            {
                m_Socket.Send(frame);
            }
            catch (Exception)
            {
                Drop(ConnectStatus.DisConnected);
            }
        }

        private void Receive(byte[] data)
        {
            ProtocolBase protocol = new ProtocolBase();
            // The first four bytes of data are the protocol ID, little-endian. Data keeps them,
            // matching what Pack left on the sending side.
            protocol.ID = (ProtocolID)(data[0] | (data[1] << 8) | (data[2] << 16) | (data[3] << 24));
            protocol.Data = data;

            // TitleTask takes every protocol while it exists, and MainTask receives them only once
            // it is gone.
            if (GData.TryGetTask(TaskType.TitleTask))
            {
                GData.PostMessage(TaskType.TitleTask, TitleTask.Message_Protocol, protocol);
            }
            else
            {
                GData.PostMessage(TaskType.MainTask, MainTask.Message_Protocol, protocol);
            }

            // Waiting callbacks are told of the reply only after the protocol has been posted to
            // its task.
            Replied(protocol.ID);
        }

        // a reply (M2C_X to C2M_X) answers its request and every request sent before it
        private static void Replied(ProtocolID id)
        {
            // Only names shaped like X2Y_ take part. For M2C_GetMailGift, name[1] is '2' and
            // name[3] is '_', and the request built below is C2M_GetMailGift.
            string name = Enum.GetName(typeof(ProtocolID), id);
            if (null == name || name.Length < 5 || name[1] != '2' || name[3] != '_')
            {
                return;
            }
            string request = name[2] + "2" + name[0] + name.Substring(3);

            // The backup list is kept in send order, so a reply that matches index 2 removes
            // indexes 0, 1 and 2, and every earlier request counts as answered. When one request
            // was sent twice, the first copy matches.
            int index = m_C2M_BackupList.FindIndex(delegate(ProtocolBase p) { return Enum.GetName(typeof(ProtocolID), p.ID) == request; });
            if (index < 0)
            {
                return;
            }
            List<ProtocolBase> answered = m_C2M_BackupList.GetRange(0, index + 1);
            m_C2M_BackupList.RemoveRange(0, index + 1);

            // Entries are collected before removal and called afterwards, so a callback that posts
            // again does not change the list being filtered.
            List<PostPacketData> list = m_PostPacketList.FindAll(delegate(PostPacketData d) { return answered.Contains(d.packet); });
            m_PostPacketList.RemoveAll(delegate(PostPacketData d) { return answered.Contains(d.packet); });
            foreach (PostPacketData data in list)
            {
                data.callBack(true, data.param);
            }
        }

        #endregion Connection.

        #region Post.

        public static void PostPacket(ProtocolBase packet, PostPacketCallBack callBack = null, object param = null)
        {
            // The packet is added before the connection check, so a packet posted while offline is
            // already in the list when the reconnect resends it.
            m_C2M_BackupList.Add(packet);

            NetworkTask t = (NetworkTask)GData.GetTask(TaskType.NetworkTask);
            if (null == t || t.ConnectStatus != ConnectStatus.Connected)
            {
                ShowConnectingObject(5.0f);     //ends in Connecting.D_Disconnected: reconnect, then the backup list is resent
                if (null != callBack)
                {
                    // Offline, the callback gets false at once and is not stored, so a later reply
                    // will not call it again.
                    callBack(false, param);
                }
                return;
            }

            if (null != callBack)
            {
                PostPacketData data = new PostPacketData();
                data.packet = packet;
                data.callBack = callBack;
                data.param = param;
                m_PostPacketList.Add(data);
            }
            // The entry is added before Send, so a write that throws makes Drop call this packet's
            // callback with false at once.
            t.Send(packet);
        }

        // sends under the Connecting window; the callback gets false when the window ends before the reply
        public static IEnumerator ConnectingPostPacket(ProtocolBase packet, PostPacketCallBack callBack = null, object param = null)
        {
            // An iterator: nothing below runs until the caller starts it as a coroutine, and it
            // then steps once per frame.
            bool bDone = false;
            bool bState = false;
            ShowConnectingObject(10.0f);    //the window's time is the wait for the reply
            PostPacket(packet, delegate(bool state, object p) { bDone = true; bState = state; }, null);
            // PostPacket calls its callback synchronously only when not connected, so bDone
            // already being true means the packet never went out.
            bool bNotSent = bDone;          //not connected: the window stays for the reconnect

            // The wait ends on a reply, on a drop, or when the Connecting window is destroyed and
            // m_Connecting becomes null. In that last case bState stays false.
            while (!bDone && null != m_Connecting)
            {
                yield return null;
            }
            // If the window closed before the reply, this packet's entry is removed, so a late
            // reply no longer calls the inner delegate.
            m_PostPacketList.RemoveAll(delegate(PostPacketData d) { return d.packet == packet; });

            if (!bNotSent)
            {
                DestroyConnectingObject();
            }
            if (null != callBack)
            {
                callBack(bState, param);
            }
        }

        #endregion Post.

        #region Connecting.

        /// <summary>
        /// An existing window is reused, and calling again only resets its max time and coroutine
        /// name. If the prefab or the main panel is missing, nothing is shown and m_Connecting
        /// stays null, so ConnectingPostPacket stops waiting on its first check.
        /// </summary>
        public static void ShowConnectingObject(float fMaxTime)
        {
            if (null == m_Connecting)
            {
                GameObject obj = GData.dataLoadManager.LoadObject("Connecting", "ResGUI/CommonWnd/");
                if (null == GData.m_MainPanel || null == obj)
                {
                    return;
                }
                obj.transform.parent = GData.m_MainPanel.transform;
                obj.transform.localPosition = new Vector3(0.0f, 0.0f, -1500.0f);
                NGUITools.SetActive(obj, true);
                m_Connecting = obj.GetComponent<Connecting>();
            }
            m_Connecting.m_nMaxTime = fMaxTime;
            m_Connecting.m_Coroutine = "D_Disconnected";
        }

        public static void DestroyConnectingObject()
        {
            if (null != m_Connecting)
            {
                // Clearing the field lets the next ShowConnectingObject build a fresh window.
                GameObject.Destroy(m_Connecting.gameObject);
                m_Connecting = null;
            }
        }

        #endregion Connecting.
    }
}
