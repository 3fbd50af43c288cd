/*
 * Describes one server setup row: server type, addresses and ports, database and push-notification
 * settings, account and set numbers, and country. Each value is read from its named column while
 * the row is built.
 */
namespace TELRELIN.GameData
{
    /// <summary>
	/// GAMEDATA_KEY : KEY_ID
	/// </summary>
    public class _SETDATA_:_GAMEDATA_<_SETDATA_>
    {
        public byte cServerType = GetByte("type");
        public string pIP = GetString("ip");
        public string pDbHost = GetString("DbHost");
        public string pDbLogHost = GetString("DbLogHost");
        public string pDbUser = GetString("DbUser");
        /// <summary>
        /// 3306, the usual MySQL port, is passed as the second argument of GetUInt.
        /// </summary>
        public uint uDbPort = GetUInt("DbPort",3306);
        public ushort wC2MPort = GetUShort("c2mPort");
        public ushort wC2APort = GetUShort("c2aPort");
        public ushort wM2APort = GetUShort("m2aPort");
        public byte cAccountID = GetByte("accountID");
        public byte cSet = GetByte("set");
        public byte cSubset = GetByte("subset");
        /// <summary>
        /// Any nonzero byte counts as true.
        /// </summary>
        public bool bSandbox = GetByte("sandbox")!=0;
        public string pGCM_API_Key = GetString("gcm_api_key");
        public string pAPNS_P12 = GetString("apns_p12");
        public string pAPNS_Passwd = GetString("apns_passwd");
        public string pAccountUrl = GetString("accounturl");
        public string pbkDbHost = GetString("bkDbHost");
        public string pbkDbName = GetString("bkDbName");
        public string pDbPasswd = GetString("DbPasswd");
        public string pDbName = GetString("DbName");
        public string pCountry = GetString("country");
    }
}
