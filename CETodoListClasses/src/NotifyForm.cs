/*
 * Shows a list of notifies whose Tag is a Task. The user ticks rows and picks a choice for each,
 * and OK applies the choices, reports the finished ones to NotifyEventEnd subscribers and hides
 * the form. The form keeps its own Items list of Notify objects, and each row in the embedded
 * TaskListControl holds its Notify in Tag. UpdateItems uses that link to refresh existing rows,
 * and the OK handler uses it to reach the Notify again, so UpdateItems can be called repeatedly on
 * the same form to merge new notifies in.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;


namespace Evravel.ToDoList
{
    /// <summary>
    /// Summary description for NotifyForm.
    /// </summary>
   public class NotifyForm : System.Windows.Forms.Form
    {
        private NotifyEventHandler notifyEventEnd;
        private System.ComponentModel.IContainer components;
        private MainMenu mainMenu1;
        private MenuItem menu_ok;

        private TaskListControl lv_notifies;
        private List<Notify> Items;
        private System.Windows.Forms.Label lb_msg;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label lb_formstyle;

        public event NotifyEventHandler NotifyEventEnd
        {
            add { this.notifyEventEnd += value; }
            remove { this.notifyEventEnd -= value; }
        }

        public bool itemRefresh = true;

        public NotifyForm(List<Notify> ReachItems)
        {
            Items = new List<Notify>();

            InitializeComponent();
            this.Text = "ToDo List";

            //lv_notifies control initialize
            lv_notifies = new TaskListControl();
            lv_notifies.SelectItemChanged += new EventHandler(lv_notifies_SelectItemChanged);
            Controls.Add(lv_notifies);
            lv_notifies.Dock = DockStyle.Fill;
            lv_notifies.BringToFront();

            UpdateItems(ReachItems);
        }


        /// <summary>
        /// Returns whether Items.Contains reports the notify, and false on an empty Items list.
        /// UpdateItems uses this to avoid adding the same notify twice.
        /// </summary>
        private bool ItemExists(Notify item)
        {
            foreach (Notify notify in Items)
                if (Items.Contains(item))
                    return true;
            return false;
        }

        /// <summary>
        /// Matches by reference, since Tag is typed object. Returns null when the notify has no row
        /// yet, which tells UpdateItems to create one.
        /// </summary>
        private TaskListItem GetItem(Notify n)
        {
            foreach (Evravel.ToDoList.TaskListItem t in lv_notifies.Items)
            {
                if (t.Tag == n)
                    return t;
            }
            return null;
        }

        /// <summary>
        /// New notifies are appended and get a row. Existing rows are matched through Tag and
        /// updated in place, so their tick and choice stay.
        /// </summary>
        public void UpdateItems(List<Notify> ReachItems)
        {
            // First pass: adds unseen notifies to Items. The rows are built or refreshed only in
            // the second pass, over the whole merged list.
            foreach (Notify n in ReachItems)
            {
                if (!ItemExists(n))
                    Items.Add(n);
                else
                    itemRefresh = true;
            }
            //update the ui
            TaskListItem item;
            foreach (Notify notify in Items)
            {
                 item = GetItem(notify);
                 // A notify whose Tag is not a Task gets no row and is left unchanged.
                 Task to = notify.Tag as Task;
                 if (to != null)
                    {
                        if (item == null)
                        {
                        // New rows start unticked, with the combo choice defaulting to Const.Done.
                        // Their date comes from Time.TimeBeforeRemind, while refreshed rows take
                        // notify.notifyTime below.
                        TaskListItem a = new TaskListItem(to.Name, to.Importance, to.Note,
                            to.DoneStatus == Task.enuStatus.Todo ? "Todo" : "Done", to.TmMethod.ToString(), to.Urgency,Time.TimeBeforeRemind(to), false); 
                        a.Tag = notify;
                          lv_notifies.AddItem(a);
                         }
                         else
                         {
                            item.TaskName = to.Name;
                            item.Priority = to.Importance;
                            item.Note = to.Note;
                            item.Status = to.DoneStatus == Task.enuStatus.Todo ? "Todo" : "Done";
                            item.Method = to.TmMethod.ToString();
                            item.Urgency = to.Urgency;
                            item.DateDue = notify.notifyTime;
                         }
                     }
             }
         }

        /// <summary>
        /// Assumes the selected row's Tag is a Notify whose Tag is a Task, which holds for every
        /// row that UpdateItems adds.
        /// </summary>
        private void lv_notifies_SelectItemChanged(object sender, EventArgs e)
        {
            if (lv_notifies.SelectedTask != null)
                lb_msg.Text = " Task:"+lv_notifies.SelectedTask.TaskName+"\r\n"+
                                  " Place:"+((Task)((Notify)lv_notifies.SelectedTask.Tag).Tag).Place.Name;
           else
                lb_msg.Text = string.Empty;

        }

        /// <summary>
        /// Empties only the form's Items list, not the rows. A later UpdateItems with the same
        /// notifies re-adds them and finds their old rows through GetItem.
        /// </summary>
        public void ClearNotify()
        {
            Items.Clear();
        }

        /// <summary>
        /// Only ticked rows take part. "Done" marks the notify and collects it for the event, the
        /// two delay choices push the notify back by 60 or 120 seconds and reset it, and any other
        /// value is ignored.
        /// </summary>
        private void menu_ok_Click(object sender, System.EventArgs e)
        {
            List<Notify> notifyied = new List<Notify>();
            foreach (TaskListItem a in lv_notifies.Items)
            {
                if (a.Checked == true && a.Tag is Notify)
                {
                    switch (a.ComboBoxResult)
                    {
                        case Const.Done:
                            ((Notify)a.Tag).hasnotifyied = true;
                            notifyied.Add((Notify)a.Tag);
                            break;
                        case Const.Second10:
                            ((Notify)a.Tag).DelaySecond(60);
                            ((Notify)a.Tag).ReSet();
                            break;
                        case Const.Second20:
                            ((Notify)a.Tag).DelaySecond(120);
                            ((Notify)a.Tag).ReSet();
                            break;
                        default: break;
                    }
                }
            }
             // The event fires only when a handler is attached, and then even when the done list
             // is empty. The flags are set again after the handlers run, so they end up true
             // whatever the handlers did.
             if (notifyEventEnd != null)
            {
               NotifiesEventArgs te = new NotifiesEventArgs(notifyied);
                notifyEventEnd(this, te);
                foreach (Notify a in notifyied)
                    a.hasnotifyied = true;
            }
            // The form is hidden rather than closed, so the same instance can be refilled with
            // UpdateItems and shown again.
            this.Hide();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menu_ok = new System.Windows.Forms.MenuItem();
            this.lb_msg = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lb_formstyle = new System.Windows.Forms.Label();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menu_ok);
            this.menu_ok.Text = "OK";
            this.menu_ok.Click += new System.EventHandler(this.menu_ok_Click);
            // 
            // lb_msg
            // 
            this.lb_msg.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lb_msg.Location = new System.Drawing.Point(0, 198);
            this.lb_msg.Name = "lb_msg";
            this.lb_msg.Size = new System.Drawing.Size(240, 70);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.lb_formstyle);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(240, 26);
            // 
            // lb_formstyle
            // 
            this.lb_formstyle.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lb_formstyle.ForeColor = System.Drawing.Color.Teal;
            this.lb_formstyle.Location = new System.Drawing.Point(12, 6);
            this.lb_formstyle.Name = "lb_formstyle";
            this.lb_formstyle.Size = new System.Drawing.Size(96, 16);
            this.lb_formstyle.Text = "Notifies";
            // 
            // NotifyForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.lb_msg);
            this.Menu = this.mainMenu1;
            this.Name = "NotifyForm";
            this.Text = "Form1";
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
