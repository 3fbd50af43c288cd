namespace TELRELIN.GameData
{
    /// <summary>
    /// GAMEDATA_KEY : KEY_ID
    /// </summary>
    public class _HELPDATA_:_GAMEDATA_<_HELPDATA_>
    {
        /// <summary>
        /// KEY_ID 
        /// </summary>
        public string pTitle = GetString("title");
        /// <summary>
        /// Plain title and content text per id, with no lookup logic.
        /// </summary>
        public string pContent = GetString("content");
    }
}
