using System;
using System.Windows.Forms;

namespace Evravel.ToDoList
{
    /// <summary>
    /// Keeps a TreeView in step with the tasks: one node for each task that is not deleted, nested
    /// as the tasks are, Tag = the task, check box = done. The constructor may run off the UI
    /// thread, so it touches no control.
    /// </summary>
    public class ViewTreeView : ViewBase
    {
        public TreeView treeView;

        public ViewTreeView(TreeView tv, WorkingTasks wt)
        {
            this.treeView = tv;
            this.workTasks = wt;
        }

        public override void Refresh()
        {
            treeView.CheckBoxes = true;
            treeView.BeginUpdate();
            treeView.Nodes.Clear();
            foreach (Task t in workTasks.RootTask.SubTasks)
            {
                if (!t.DeleteTag)
                    treeView.Nodes.Add(NewNode(t));
            }
            treeView.EndUpdate();
        }

        /// <summary>
        /// Shows the node's task again: name, check box and image.
        /// </summary>
        public void Refresh(TreeNode node)
        {
            Task t = (Task)node.Tag;
            node.Text = t.Name;
            node.Checked = t.DoneStatus == Task.enuStatus.Done;
            node.ImageIndex = node.SelectedImageIndex = ImageIndex(t);
        }

        /// <summary>
        /// The img_check index, as FormMain.HangeListViewItem chooses it: by importance above 3,
        /// 3 or below 3, the first three for once tasks and the next three for the others.
        /// </summary>
        public static int ImageIndex(Task t)
        {
            int index = t.Importance > 3 ? 0 : (t.Importance == 3 ? 1 : 2);
            return t.TmMethod == Task.enuTmMethod.once ? index : index + 3;
        }

        public TreeNode GetNode(Task task)
        {
            return GetNode(treeView.Nodes, task);
        }

        private TreeNode GetNode(TreeNodeCollection nodes, Task task)
        {
            foreach (TreeNode n in nodes)
            {
                if (n.Tag == task)
                    return n;
                TreeNode found = GetNode(n.Nodes, task);
                if (found != null)
                    return found;
            }
            return null;
        }

        private TreeNode NewNode(Task task)
        {
            TreeNode node = new TreeNode();
            node.Tag = task;
            Refresh(node);
            foreach (Task t in task.SubTasks)
            {
                if (!t.DeleteTag)
                    node.Nodes.Add(NewNode(t));
            }
            return node;
        }

        /// <summary>
        /// Puts the task's node (again) where the task now stands among its shown siblings.
        /// </summary>
        private void ShowNode(Task task)
        {
            TreeNode node = GetNode(task);
            if (node != null)
                node.Remove();
            if (task.DeleteTag)
                return;
            TreeNodeCollection nodes = treeView.Nodes;
            if (task.Parent != workTasks.RootTask)
            {
                TreeNode parent = GetNode(task.Parent);
                if (parent == null)
                    return;
                nodes = parent.Nodes;
            }
            int index = 0;
            foreach (Task t in task.Parent.SubTasks)
            {
                if (t == task)
                    break;
                if (!t.DeleteTag)
                    index++;
            }
            node = NewNode(task);
            nodes.Insert(index, node);
            node.EnsureVisible();
        }

        public void MoveTo(Task newParent, Task task)
        {
            ShowNode(task);
        }

        public void MoveBefore(Task sibling, Task task)
        {
            ShowNode(task);
        }

        public override void Add(Task parent, Task task)
        {
            ShowNode(task);
        }

        public override void Insert(Task insertbefore, Task task)
        {
            ShowNode(task);
        }

        public override void Remove(Task task)
        {
            ShowNode(task);
        }

        public override void UnRemove(Task task)
        {
            ShowNode(task);
        }

        public override void Done(Task task)
        {
            TreeNode node = GetNode(task);
            if (node != null)
                Refresh(node);
        }

        public override void UnDone(Task task)
        {
            Done(task);
        }

        public override void Change(Task oldtask, Task newtask)
        {
            TreeNode node = GetNode(oldtask);
            if (node != null)
            {
                node.Tag = newtask;
                Refresh(node);
            }
        }

        public override void Clear()
        {
            treeView.Nodes.Clear();
        }
    }
}
