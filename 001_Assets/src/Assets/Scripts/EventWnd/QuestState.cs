/// <summary>
/// 任務階段 (DB_QUEST_DATA.cStep: 0 進行中, 1 可提交, 2 已完成)
/// </summary>
public enum QuestState : byte
{
    EVENT_ACHIEVED_AND_GIFT = 2,  // 已完成並領獎
}
