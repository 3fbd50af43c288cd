namespace TELRELIN.Tasks.Base
{
    public delegate void delegateMethod();

    /// <summary>
    /// A part of the game run by the TaskScheduler: called each frame while added, and handed its messages.
    /// </summary>
    public abstract class Task
    {
        protected Task(TaskType taskType, int priority)
        {
            TaskType = taskType;
            Priority = priority;
        }

        public TaskType TaskType { get; private set; }

        // tasks of lower priority run first in a frame
        public int Priority { get; private set; }

        // given by the scheduler when added, 0 before
        public uint TaskId { get; internal set; }

        public virtual void OnAddTask()
        {
        }

        public virtual void Update()
        {
        }

        public virtual void LateUpdate()
        {
        }

        public virtual void OnRelease()
        {
        }

        public virtual object HandleMessage(Message msg)
        {
            return null;
        }
    }
}
