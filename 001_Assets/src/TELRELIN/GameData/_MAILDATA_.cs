namespace TELRELIN.GameData
{
    /// <summary>
    /// 郵件種類 (DB_MAIL_TITLE.cType)
    /// </summary>
    public class _MAILDATA_
    {
        /// <summary>
        /// Byte-backed so it casts directly to and from the one-byte cType.
        /// </summary>
        public enum MAIL_TYPE : byte
        {
            MAILTYPE_FRIEND  = 1,   // 好友來信
            MAILTYPE_BLOGGER = 2,   // 官方來信
        }
    }
}
