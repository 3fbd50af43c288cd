/// <summary>
/// 字串表編號 (_STRINGDATA_.GetString)
/// </summary>
public enum StringTable : uint
{
    /// <summary>
    /// These ids form one consecutive block in the string table, 9301 through 9308.
    /// </summary>
    LOADING                 = 9301,
    DEPLOY_DOWNLOADING      = 9302,
    MAIL_REPLY              = 9303,
    MAIL_FROM_BLOGGER       = 9304,
    MAIL_FROM_BLOGGER_NAME  = 9305,
    MAIL_FROM_FRIEND        = 9306,
    MAIL_TIME_DESC          = 9307,
    BUTTON_RECEIVE          = 9308,
}
