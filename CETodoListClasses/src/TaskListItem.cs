/*
 * Holds the display data for one TaskListControl row: name, priority, note, status and method
 * text, urgency, due date, tick state and the chosen notify option. An untyped Tag links the row
 * back to the object it came from.
 */
using System;

namespace Evravel.ToDoList
{
    /// <summary>
    /// Summary description for TaskListItem.
    /// </summary>
    /// 

    public class TaskListItem
    {
        private string m_taskname;
        private int m_priority;
        private string m_note;
        private string m_status;
        private string m_method;
        private int m_urgency;
        private bool m_checked;
        private string m_comboboxvalue;
        private DateTime m_datedue;

        /// <summary>
        /// NotifyForm stores the row's Notify here and finds rows by comparing Tag references.
        /// </summary>
        public object Tag;
        public string TaskName
        {
            get
            {
                return m_taskname;
            }
            set
            {
                m_taskname = value;
            }
        }
        public int Priority
        {
            get
            {
                return m_priority;
            }
            set
            {
                m_priority = value;
            }
        }
        public string Note
        {
            get
            {
                return m_note;
            }
            set
            {
                m_note = value;
            }
        }
        /// <summary>
        /// Compared with Const.StatusOpen to choose between normal and grey text.
        /// </summary>
        public string Status
        {
            get
            {
                return m_status;
            }
            set
            {
                m_status = value;
            }
        }
        public string Method
        {
            get
            {
                return m_method;
            }
            set
            {
                m_method = value;
            }
        }
        /// <summary>
        /// Drawn as a bar whose filled width is Urgency * 72 / 5 pixels.
        /// </summary>
        public int Urgency
        {
            get
            {
                return m_urgency;
            }
            set
            {
                m_urgency = value;
            }
        }
        /// <summary>
        /// When true, the row's second line shows ComboBoxResult instead of the date or the urgency
        /// bar.
        /// </summary>
        public bool Checked
        {
            get
            {
                return m_checked;
            }
            set
            {
                m_checked = value;
            }
        }
        /// <summary>
        /// Holds one of Const.Done, Second10 or Second20; NotifyForm's OK handler switches on it.
        /// </summary>
        public string ComboBoxResult
        {
            get
            {
                return m_comboboxvalue;
            }
            set
            {
                m_comboboxvalue = value;
            }
        }

        public System.DateTime DateDue
        {
            set
            {
                m_datedue = value;
            }
            get
            {
                return m_datedue;
            }
        }

        /// <summary>
        /// The progress argument becomes Urgency. ComboBoxResult starts at Const.Done, so a row
        /// that is ticked without a pick counts as done when OK is pressed.
        /// </summary>
        public TaskListItem(string taskname, int priority, string summary,
            string status, string method, int progress, DateTime datedue, bool Checked)
        {
            TaskName = taskname;
            Priority = priority;
            Note = summary;
            Status = status;
            Method = method;
            Urgency = progress;
            DateDue = datedue;
            this.Checked = Checked;
            m_comboboxvalue = Const.Done;
        }


    }
}
