namespace TELRELIN.GameLogic
{
    /// <summary>
    /// 主角性別 (C2M_CreateRole.cSex)
    /// </summary>
    public enum _FY_SEX_ : byte
    {
        FS_MAN   = 0,
        FS_WOMAN = 1,
        FS_FEMAN = 2,
    }

    /// <summary>
    /// 任務種類 (_QUESTDATA_.cType, 與 _QUESTDATA_.QuestType 同值)
    /// </summary>
    public enum _QUEST_TYPE_ : byte
    {
        QT_MAIN   = (byte)TELRELIN.GameData._QUESTDATA_.QuestType.MAIN,
        QT_SUB    = (byte)TELRELIN.GameData._QUESTDATA_.QuestType.SUB,
        QT_DAILY  = (byte)TELRELIN.GameData._QUESTDATA_.QuestType.DIARY_REGULAR,
        QT_FEVER  = (byte)TELRELIN.GameData._QUESTDATA_.QuestType.DIARY_RANDOM,
        QT_INVITE = (byte)TELRELIN.GameData._QUESTDATA_.QuestType.INVITE_REWARD,
        QT_SEVEN  = (byte)TELRELIN.GameData._QUESTDATA_.QuestType.ACTIVITY,
    }

    /// <summary>
    /// 任務階段 (DB_QUEST_DATA.cStep: 0 進行中, 1 可提交, 2 已完成)
    /// </summary>
    public enum _QUEST_STEP_ : byte
    {
        QS_DOING = 0,
    }

    /// <summary>
    /// 任務階段 (DB_QUEST_DATA.cStep)
    /// </summary>
    public enum enumQuestStep : byte
    {
        ONCONDITION = 0,    // 進行中
        AVAILABLE   = 1,    // 可提交
        FINISHED    = 2,    // 已完成
    }

    public static class GlobalU3DDefine
    {
        public const uint MAIN_STORY_ID = 1;    // 主線劇情 (_VIENTIANEBOOK_ id)
    }

    public static class _BASE_WORD_DEFINE_
    {
        public const uint _ALLHERO_COUNT = 9501;    // 已遇英雄數
    }
}
