namespace TELRELIN.Network.Protocols
{
    public class ALL_DEFINE
    {
        /// <summary>
        /// 版本國別 (與 GameMainObject.Country 同值), 用於資源包名 (WWWResLoader.GetPackName 取 1)
        /// </summary>
        public enum COUNTRY_VERSION
        {
            TW = 1,
        }
    }
}
