namespace TELRELIN.Tasks.Base
{
    /// <summary>
    /// The kinds of task the scheduler runs; one task of a kind is found by its kind.
    /// </summary>
    public enum TaskType
    {
        NetworkTask,
        TitleTask,
        MainTask,
        FieldTask,
    }
}
