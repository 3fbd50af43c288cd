namespace TELRELIN.NetworkTasks
{
    /*断开连接命令: 作为消息 1 发给 NetworkTask, 关闭当前连接*/
    public class CMD_Disconnect
    {
    }
}
