namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	// LOGCMD_MALL 商城日志命令的基类;
	public class LOGCMD_MALL : ProtocolBase
	{
	}
}
