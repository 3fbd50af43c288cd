/// <summary>
/// 郵件窗字串表編號 (_STRINGDATA_.GetString)
/// </summary>
public enum UISTRING : uint
{
    /// <summary>
    /// The ids run consecutively from 9101 to 9117 with no gaps or repeats, and each name selects
    /// one row of the string table.
    /// </summary>
    _WND_MAIL_TITLE                 = 9101,
    _WND_MAIL_TITLE_TEXT            = 9102,
    _WND_MAIL_CONTENT_TEXT          = 9103,
    _WND_MAIL_RECEIVER_TEXT         = 9104,
    _WND_MAIL_DIAMOND_COST          = 9105,
    _WND_MAIL_MAIL_CNT_             = 9106,
    _WND_MAIL_SEND_FAIL_            = 9107,
    _WND_MAIL_SEND_SUC_             = 9108,
    _WND_MAIL_SEND_NONEXIST_        = 9109,
    _WND_MAIL_PLEASE_WRITE_TITLE    = 9110,
    _WND_MAIL_PLEASE_WRITE_CONTENT  = 9111,
    _WND_MAIL_MONEY_NOTENOUGH       = 9112,
    _WND_MAIL_SEND_TEXT_FIRST_      = 9113,
    _WND_MAIL_SEND_TEXT_SECOND_     = 9114,
    _WND_MAIL_SEND_INPUT_RECEIVER   = 9115,
    _WND_MAIL_SEND_INPUT_TITLE      = 9116,
    _WND_MAIL_SEND_INPUT_CONTENT    = 9117,
}
