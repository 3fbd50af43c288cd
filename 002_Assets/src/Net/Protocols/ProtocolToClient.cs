namespace TELRELIN.Network
{
    /// <summary>
    /// 经由其他服务器转送给客户端的协议 (A2M_...) 的基类
    /// </summary>
    public class ProtocolToClient : ProtocolBase
    {
    }
}
