/// <summary>
/// 活動問卷任務 (任務編號 _QUESTDATA_.ACTIVITY_QUEST_START + 值)
/// </summary>
public enum QUESTION_TYPE : uint
{
    QUESTION_TYPE_1 = 0,
    /// <summary>
    /// Names run one above their value, so QUESTION_TYPE_4 is offset 3.
    /// </summary>
    QUESTION_TYPE_4 = 3,
}
