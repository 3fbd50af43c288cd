namespace TELRELIN.Tasks.Base
{
    /// <summary>
    /// A message for one task: its number and what goes with it, addressed by task kind or by task id.
    /// </summary>
    public class Message
    {
        public Message(TaskType targetTaskType, int messageID, object param)
        {
            TargetTaskType = targetTaskType;
            TargetTaskId = 0;
            ID = messageID;
            Param = param;
        }

        public Message(uint targetTaskId, int messageID, object param)
        {
            TargetTaskId = targetTaskId;
            ID = messageID;
            Param = param;
        }

        public TaskType TargetTaskType { get; private set; }

        // 0: the message goes to the task of TargetTaskType
        public uint TargetTaskId { get; private set; }

        public int ID { get; private set; }

        public object Param { get; private set; }
    }
}
