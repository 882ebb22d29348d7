/*
 * Keeps the task tree and every registered view in step. Each changing method first applies the
 * edit to workTasks.RootTask.SubTasks, then forwards the same call to each view in the order the
 * views were added, and then raises AddItem, UpdateItem or DeleteItem with the task concerned. As
 * a result, handlers see the tree and the views already changed. Views share the manager's
 * WorkingTasks, which is assigned to them when they are added.
 */
using System;
using System.Collections.Generic;

namespace Evravel.ToDoList
{
    public class TaskTreeviewManager
    {
        #region const
        /// <summary>
        /// Placeholders: {0} is the task name, {1} the next notify time formatted with
        /// ConstantValue.ConstCulture.
        /// </summary>
        private const string routinelytaskdone
                = "The routinely task \"{0}\" will notify at {1}";
        private const string routinelytaskdonetitle = "Routinely task";
        #endregion

        /// <summary>
        /// Views in the order they were added; every change reaches them in this order.
        /// </summary>
        private List<ViewBase> m_Views;
        public WorkingTasks workTasks;

        public event TaskEventHandler AddItem;
        public event TaskEventHandler UpdateItem;
        public event TaskEventHandler DeleteItem;

        public TaskTreeviewManager(WorkingTasks wt)
        {
            this.m_Views = new List<ViewBase>();
            this.workTasks = wt;
        }

        public void AddView(ViewBase view)
        {
            // The view is pointed at the manager's WorkingTasks, so it works on the same tree the
            // manager edits.
            view.workTasks = this.workTasks;
            this.m_Views.Add(view);
        }

        public void RemoveView(ViewBase view)
        {
            // Removing a view that is not in the list does nothing.
            this.m_Views.Remove(view);
        }

        public void Refresh()
        {
            /*****if task count lessthan 500,refresh every view */
            /*****if task count morethan 500,only remove all*/
            if (this.workTasks.RootTask.SubTasks.Count < 500)
            {
                foreach (ViewBase v in this.m_Views)
                {
                    v.Refresh();
                }
            }
            else
            {
                // Above the threshold the views are not refreshed but cleared; the tasks stay.
                Clear();
            }
        }

        /// <summary>
        /// Passes the keywords and the reminder method unchanged to each view. The tree is not
        /// changed and no event is raised.
        /// </summary>
        public void Filter(String Keywords, Object TmMethod)
        {
            foreach (ViewBase v in this.m_Views)
            {
                v.Filter(Keywords,TmMethod);
            }
        }

        /// <summary>
        /// DataChanged
        /// </summary>
        /// <param name="task"></param>
        public void Add(Task parent,Task task)
        {
            // The tree is changed first, then each view, then the AddItem handlers.
            this.workTasks.RootTask.SubTasks.Add(parent,task);
            foreach (ViewBase v in this.m_Views)
            {
                v.Add(parent,task);
            }

            if (this.AddItem != null)
            {
                TaskEventArgs arg = new TaskEventArgs(task);
                this.AddItem(this, arg);
            }
        }

        /// <summary>
        /// DataChanged
        /// </summary>
        /// <param name="task"></param>
        public void Insert(Task insertbefore, Task task)
        {
            // Same order as Add, with task placed before insertbefore. It raises AddItem as well,
            // so handlers cannot tell an insert from an append.
            this.workTasks.RootTask.SubTasks.Insert(insertbefore, task);
            foreach (ViewBase v in this.m_Views)
            {
                v.Insert(insertbefore,task);
            }

            if (this.AddItem != null)
            {
                TaskEventArgs arg = new TaskEventArgs(task);
                this.AddItem(this, arg);
            }
        }

        /// <summary>
        /// DataChanged
        /// </summary>
        /// <param name="task"></param>
        public void Remove(Task task)
        {
            this.workTasks.RootTask.SubTasks.Remove(task);
            foreach (ViewBase v in this.m_Views)
            {
                v.Remove(task);
            }

            if (this.DeleteItem != null)
            {
                TaskEventArgs arg = new TaskEventArgs(task);
                this.DeleteItem(this, arg);
            }
        }

        /// <summary>
        /// DataChanged
        /// </summary>
        /// <param name="task"></param>
        public void UnRemove(Task task)
        {
            // UnRemove is reported through AddItem, the same event as Add and Insert.
            this.workTasks.RootTask.SubTasks.UnRemove(task);
            foreach (ViewBase v in this.m_Views)
            {
                v.UnRemove(task);
            }

            if (this.AddItem != null)
            {
                TaskEventArgs arg = new TaskEventArgs(task);
                this.AddItem(this, arg);
            }
        }

        /// <summary>
        /// DataChanged
        /// </summary>
        /// <param name="task"></param>
        /// <param name="showdialog"></param>
        public void Done(Task task,bool showdialog)
        {
            // The tree marks the task done first. A routinely task is then reopened below, so it
            // does not stay done.
            this.workTasks.RootTask.SubTasks.Done(task);
                                  #region  ***For Routinely***
            if (task.TmMethod == Task.enuTmMethod.routinely)
            {
                // TmLastTime is refreshed before the message, so the notify time shown is computed
                // from the updated task.
                task.UpdateLasttime();

                if (showdialog)
                {
                    System.Windows.Forms.MessageBox.Show(
                        string.Format(routinelytaskdone, task.Name, TodoGlobal.GetNotifyTime(task).ToString(ConstantValue.ConstCulture)),
                        routinelytaskdonetitle
                        , System.Windows.Forms.MessageBoxButtons.OK
                        , System.Windows.Forms.MessageBoxIcon.Asterisk
                        , System.Windows.Forms.MessageBoxDefaultButton.Button1);
                }
                // UnDone reopens the task in the tree and in each view and raises UpdateItem
                // itself. This path therefore raises UpdateItem twice, and the views never receive
                // Done for a routinely task.
                this.UnDone(task);

                DebugFile.Add(string.Format("Done TAsk name:{0},time:{1},donestatus:{2}",
                    task.Name, task.TmLastTime, task.DoneStatus));
                DebugFile.Add("-" + DateTime.Now.ToString());
            }
            else
            {
                // Only tasks that are not routinely are passed to the views as done.
                foreach (ViewBase v in this.m_Views)
                {
                    v.Done(task);
                }
            }


                                  #endregion

            if (this.UpdateItem != null)
            {
                TaskEventArgs arg = new TaskEventArgs(task);
                this.UpdateItem(this, arg);
            }
        }

        /// <summary>
        /// DataChanged
        /// </summary>
        /// <param name="task"></param>
        public void UnDone(Task task)
        {
            this.workTasks.RootTask.SubTasks.UnDone(task);
            foreach (ViewBase v in this.m_Views)
            {
                v.UnDone(task);
            }

            if (this.UpdateItem != null)
            {
                TaskEventArgs arg = new TaskEventArgs(task);
                this.UpdateItem(this, arg);
            }
        }

        /// <summary>
        /// DataChanged
        /// </summary>
        /// <param name="oldtask"></param>
        /// <param name="newtask"></param>
        public void Change(Task oldtask, Task newtask)
        {
            // Replaces oldtask with newtask in the tree and the views. The change is then reported
            // as DeleteItem for oldtask followed by AddItem for newtask; UpdateItem is not raised.
            this.workTasks.RootTask.SubTasks.Change(oldtask, newtask);
            foreach (ViewBase v in this.m_Views)
            {
                v.Change(oldtask, newtask);
            }

            if (this.DeleteItem != null)
            {
                TaskEventArgs arg = new TaskEventArgs(oldtask);
                this.DeleteItem(this, arg);
            }
            if (this.AddItem != null)
            {
                TaskEventArgs arg = new TaskEventArgs(newtask);
                this.AddItem(this, arg);
            }
        }

        /// <summary>
        /// Only the views are emptied; workTasks keeps its tasks and no event is raised.
        /// </summary>
        public void Clear()
        {
            foreach (ViewBase v in this.m_Views)
            {
                v.Clear();
            }
        }
    }
}
