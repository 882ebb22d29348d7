/*
 * Defines the event data that carries one Task, and the delegate types for task events and
 * notification events.
 */
using System;
using System.Windows.Forms;
using Evravel.ToDoList;
using OpenNETCF.Media;


namespace Evravel.ToDoList
{
    // Define a class to hold custom event info 
    public class TaskEventArgs : EventArgs
    {
        private Task task;

        public TaskEventArgs(Task t)
        {
            this.task = t;
        }

        public Task Task
        {
            get { return this.task; }
        }
    }

    public delegate void NotifyEventHandler(object sender, NotifiesEventArgs args);
    public delegate void TaskEventHandler(object sender, TaskEventArgs args);

}
