using System;
using System.Collections;
using System.Collections.Generic;

namespace Evravel.ToDoList
{
    /// <summary>
    /// The subtasks of one task, in order. The calls that take a task work on the tree the task
    /// stands in, whichever TaskTree they are called on, so the root's tree can reach any task.
    /// </summary>
    public class TaskTree : IEnumerable
    {
        public List<Task> Tasks = new List<Task>();

        public int Count
        {
            get { return Tasks.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return Tasks.GetEnumerator();
        }

        /// <summary>
        /// Puts the task last under parent.
        /// </summary>
        public void Add(Task parent, Task task)
        {
            parent.SubTasks.Tasks.Add(task);
            SetParent(task, parent);
        }

        /// <summary>
        /// Puts the task just before its new sibling.
        /// </summary>
        public void Insert(Task before, Task task)
        {
            before.Parent.SubTasks.Tasks.Insert(before.Parent.SubTasks.Tasks.IndexOf(before), task);
            SetParent(task, before.Parent);
        }

        /// <summary>
        /// The task stays in the tree, marked deleted, so that UnRemove can bring it back.
        /// </summary>
        public void Remove(Task task)
        {
            task.DeleteTag = true;
        }

        public void UnRemove(Task task)
        {
            task.DeleteTag = false;
        }

        public void Done(Task task)
        {
            task.DoneStatus = Task.enuStatus.Done;
        }

        public void UnDone(Task task)
        {
            task.DoneStatus = Task.enuStatus.Todo;
        }

        /// <summary>
        /// newtask takes oldtask's place, parent and subtasks.
        /// </summary>
        public void Change(Task oldtask, Task newtask)
        {
            List<Task> siblings = oldtask.Parent.SubTasks.Tasks;
            siblings[siblings.IndexOf(oldtask)] = newtask;
            newtask.SubTasks = oldtask.SubTasks;
            SetParent(newtask, oldtask.Parent);
        }

        public void Clear()
        {
            Tasks.Clear();
        }

        /// <summary>
        /// Makes the task the last subtask of newParent. A task can't move under itself or under
        /// one of its own subtasks.
        /// </summary>
        public bool MoveTo(Task newParent, Task task)
        {
            if (newParent == null || IsInside(newParent, task))
                return false;
            task.Parent.SubTasks.Tasks.Remove(task);
            Add(newParent, task);
            return true;
        }

        /// <summary>
        /// Puts the task just before sibling, in sibling's list. A task can't move before itself
        /// or before one of its own subtasks.
        /// </summary>
        public bool MoveBefore(Task sibling, Task task)
        {
            if (sibling == null || sibling.Parent == null || IsInside(sibling, task))
                return false;
            task.Parent.SubTasks.Tasks.Remove(task);
            Insert(sibling, task);
            return true;
        }

        /// <summary>
        /// True when t is task or stands somewhere under it.
        /// </summary>
        private static bool IsInside(Task t, Task task)
        {
            for (; t != null; t = t.Parent)
            {
                if (t == task)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Sets the parent, and the levels of the task and its whole subtree, one below parent.
        /// </summary>
        private static void SetParent(Task task, Task parent)
        {
            task.Parent = parent;
            task.Level = parent.Level + 1;
            foreach (Task t in task.SubTasks)
            {
                SetParent(t, task);
            }
        }
    }
}
