/*
 * Holds the server address, port and timeout that are posted with a connect request, bundling them
 * into one message object.
 */
namespace TELRELIN.NetworkTasks
{
    /*消息数据结构体*/
    public class MessageObject_ConnectServer
    {
        public string ipaddress;
        public ushort port;
        public float timeout; //单位: 秒
        public MessageObject_ConnectServer(string ip, ushort port, float timeout)
        {
            this.ipaddress = ip;
            this.port = port;
            this.timeout = timeout;
        }
    }
}
