using System.Collections.Generic;
using UnityEngine;

namespace TELRELIN.Tasks.Base
{
    /// <summary>
    /// Runs the added tasks from the frame calls of its owner, in order of priority,
    /// and hands them their messages.
    /// </summary>
    public class TaskScheduler
    {
        private List<Task> m_Tasks = new List<Task>();
        private Queue<Message> m_SentMessages = new Queue<Message>();
        private uint m_LastTaskId = 0;

        // the owner's Update, LateUpdate and FixedUpdate drive the scheduler; it needs nothing more of it
        public TaskScheduler(MonoBehaviour owner)
        {
        }

        #region Frame.

        /// <summary>
        /// Drops all tasks and queued messages without calling OnRelease on them.
        /// </summary>
        public void Awake()
        {
            m_Tasks.Clear();
            m_SentMessages.Clear();
        }

        // nothing to prepare beyond Awake: tasks start when added
        public void Start()
        {
        }

        public void Update()
        {
            // messages sent since the last frame are handed over first, in the order they were sent
            for (int count = m_SentMessages.Count; count > 0; count--)
            {
                // The count is read once. Messages sent while these are handled wait for the next
                // Update.
                PostMessage(m_SentMessages.Dequeue());
            }

            // Loops over a copy, so tasks may add or release tasks during the pass. Contains skips
            // any task released earlier in the same pass, and tasks added during the pass first
            // run next frame.
            foreach (Task task in m_Tasks.ToArray())
            {
                if (m_Tasks.Contains(task))
                {
                    task.Update();
                }
            }
        }

        public void LateUpdate()
        {
            foreach (Task task in m_Tasks.ToArray())
            {
                if (m_Tasks.Contains(task))
                {
                    task.LateUpdate();
                }
            }
        }

        // no task acts in the fixed step
        public void FixedUpdate()
        {
        }

        #endregion Frame.

        #region Task.

        public uint AddTask(Task task)
        {
            // Ids start at 1 and are never reused. 0 stays free because PostMessage reads a zero
            // target id as a match by type.
            task.TaskId = ++m_LastTaskId;

            // after every task of the same or lower priority
            int index = m_Tasks.FindLastIndex(t => t.Priority <= task.Priority) + 1;
            m_Tasks.Insert(index, task);

            task.OnAddTask();
            return task.TaskId;
        }

        public void ReleaseTask(TaskType taskType)
        {
            // FindAll builds a separate list, so removing from m_Tasks inside the loop does not
            // disturb it.
            foreach (Task task in m_Tasks.FindAll(t => t.TaskType == taskType))
            {
                ReleaseTask(task);
            }
        }

        public void ReleaseTask(Task task)
        {
            // OnRelease runs only for a task still in the list, so a second release does nothing.
            if (m_Tasks.Remove(task))
            {
                task.OnRelease();
            }
        }

        public void ReleaseTask(uint taskId)
        {
            Task task = m_Tasks.Find(t => t.TaskId == taskId);
            if (task != null)
            {
                ReleaseTask(task);
            }
        }

        public void ReleaseAllTask()
        {
            foreach (Task task in m_Tasks.ToArray())
            {
                ReleaseTask(task);
            }
        }

        public bool TryGetTask(TaskType taskType)
        {
            return GetTask(taskType) != null;
        }

        public Task GetTask(TaskType taskType)
        {
            // With several tasks of one type, the first in priority order is returned.
            return m_Tasks.Find(t => t.TaskType == taskType);
        }

        #endregion Task.

        #region Message.

        // handed to the task at the next Update
        public void SendMessage(TaskType targetTaskType, int messageID, object param)
        {
            m_SentMessages.Enqueue(new Message(targetTaskType, messageID, param));
        }

        public void SendMessage(uint targetTaskId, int messageID, object param)
        {
            m_SentMessages.Enqueue(new Message(targetTaskId, messageID, param));
        }

        // handed to the task at once; returns what the task answers (null when there is no such task)
        public object PostMessage(TaskType targetTaskType, int messageID, object param)
        {
            return PostMessage(new Message(targetTaskType, messageID, param));
        }

        public object PostMessage(uint targetTaskId, int messageID, object param)
        {
            return PostMessage(new Message(targetTaskId, messageID, param));
        }

        public object PostMessage(Message msg)
        {
            Task task = msg.TargetTaskId != 0
                ? m_Tasks.Find(t => t.TaskId == msg.TargetTaskId)
                : GetTask(msg.TargetTaskType);
            if (task == null)
            {
                return null;
            }
            return task.HandleMessage(msg);
        }

        #endregion Message.
    }
}
