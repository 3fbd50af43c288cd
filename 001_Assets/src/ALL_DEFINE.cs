namespace TELRELIN.Network.Protocols
{
    public class ALL_DEFINE
    {
        /// <summary>
        /// 版本國別 (與 GameMainObject.Country 同序), 用於資源包名
        /// </summary>
        public enum COUNTRY_VERSION
        {
            FY,
            TW,
            TWT,
            CH,
            CHT,
            CHL,
            JP,
            JPT,
        }
    }
}
