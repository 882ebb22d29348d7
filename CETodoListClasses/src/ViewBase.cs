using System;

namespace Evravel.ToDoList
{
    /// <summary>
    /// A view of the working tasks. TaskTreeviewManager changes the data first, then makes the
    /// same call on every view, so a view only has to show what the data already holds.
    /// </summary>
    public abstract class ViewBase
    {
        public WorkingTasks workTasks;

        public abstract void Refresh();

        /// <summary>
        /// A view that always shows every task leaves the search to the search list.
        /// </summary>
        public virtual void Filter(String Keywords, Object TmMethod)
        {
        }

        public abstract void Add(Task parent, Task task);
        public abstract void Insert(Task insertbefore, Task task);
        public abstract void Remove(Task task);
        public abstract void UnRemove(Task task);
        public abstract void Done(Task task);
        public abstract void UnDone(Task task);
        public abstract void Change(Task oldtask, Task newtask);
        public abstract void Clear();
    }
}
