/// <summary>
/// 任務種類 (_QUESTDATA_.cType)
/// </summary>
public enum QuestType : byte
{
    ONCETARGET = (byte)TELRELIN.GameData._QUESTDATA_.QuestType.INVITE_REWARD,   // 邀請獎勵任務
}
