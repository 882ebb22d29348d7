/*
 * Schedules task reminders on a single forms timer and reports them when they fall due. Notifies
 * keeps every pending Notify in Items; GetNextNotify scans them through NotifyExecute, collects
 * the earliest group into ReachItem and sets the timer to fire then, or disables it when nothing
 * is pending. Each tick stops the timer, raises NotifyEventBegin with that group and flags its
 * members as notifying. It then optionally rings and shows the NotifyForm pop-up, as the
 * ConstantValue switches decide, and rearms for the next group. Adding, updating or deleting a
 * reminder only edits Items; the timer changes on the next GetNextNotify call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Media;
using System.Windows.Forms;
using System.Windows;
using OpenNETCF.Media.WaveAudio;

namespace Evravel.ToDoList
{
    /// <summary>
    /// A single reminder. Tag holds the object it belongs to (a Task when added through
    /// Notifies.AddNotify), notifyTime is when it is due, and the two flags record how far it has
    /// been handled.
    /// </summary>
    public class Notify
    {
        public Object Tag;

        //Time of notify occur
        public DateTime notifyTime;

        public Guid guid;

        //Does the notify occur and has notify
        public bool hasnotifyied;

        //Does the notify occur but delay
        public bool notifing;

        public Notify(Object t, DateTime d,Guid g)
        {
            Tag=t;
            notifyTime=d;
            guid = g;
        }

        public Notify(Object t, DateTime d)
            : this(t, d, Guid.NewGuid())
        {
            
        }

        public void ReSet()
        {
            //set both to false
            hasnotifyied = false;
            notifing = false;
        }

        /// <summary>
        /// Sets the due time relative to the current time, not to the old notifyTime: called at
        /// 10:00 with 5, it gives 10:05 whatever the reminder held before. The flags are left
        /// untouched. A notifying reminder is therefore picked up again only if the new time lies
        /// more than a minute ahead.
        /// </summary>
        public void DelayMinute(int Minute)
        {
            notifyTime = DateTime.Now.AddMinutes(Minute);
        }

        public void DelaySecond(int Second)
        {
            notifyTime = DateTime.Now.AddSeconds(Second);
        }
    }

    /// <summary>
    /// Carries the reminders that became due together. The list is stored by reference, not copied.
    /// </summary>
    public class NotifiesEventArgs : EventArgs
    {
        private List<Notify> notifies;
        public List<Notify> Notifies
        {
            get { return notifies; }
        }
        public NotifiesEventArgs(List<Notify> notifies)
        {
            this.notifies = notifies;
        }
    }

    public class Notifies
    {

        public event NotifyEventHandler NotifyEventBegin;
        public event NotifyEventHandler NotifyDone;        

        public List<Notify> Items;
        public List<Notify> ReachItem;        

        public Timer timerCycle = new Timer();
                
        private SoundPlayer Player;

        private NotifyForm NotifyPanel;

        private Form Mainform;

        /// <summary>
        /// Reports Items as sorted only when it holds at least two reminders in non-decreasing
        /// notifyTime order. An empty or one-item list reports false.
        /// </summary>
        public bool Sort
        {
            get
            {
                return ItemsSorted();
            }
        }

        private bool ItemsSorted()
        {
            if (Items.Count < 2)
            {
                return false;
            }
            if (Items[Items.Count - 1].notifyTime < Items[0].notifyTime)
            {
                return false;
            }
            for (int i = 0; i < Items.Count - 1; i++)
            {
                if (Items[i].notifyTime > Items[i + 1].notifyTime)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Orders by notifyTime, earliest first. Both SortNotifies and the due group built in
        /// NotifyExecute use this ordering.
        /// </summary>
        private int ComparerNotifies(Notify n1, Notify n2)
        {
            if (n1.notifyTime > n2.notifyTime)
                return 1;
            else if (n1.notifyTime == n2.notifyTime)
                return 0;
            else
                return -1;
        }

        public void SortNotifies()
        {
            Items.Sort(ComparerNotifies);
        }

        /// <summary>
        /// Tick is wired up before anything can arm the timer. The timer stays disabled until
        /// GetNextNotify finds a pending reminder.
        /// </summary>
        public Notifies(Form mainform)
        {
            Items = new List<Notify>();
            ReachItem = new List<Notify>();
            
            timerCycle.Tick += new EventHandler(timerCycle_Tick);

            Mainform = mainform;

            testtimer2();
        }

        private void SetNotifing()
        {
            foreach (Notify n in ReachItem)
            {
                n.notifing = true;
            }
        }

        /// <summary>
        /// The timer is stopped first so it cannot fire again while the handlers, the sound or the
        /// pop-up run. Handlers of NotifyEventBegin see the reminders before they are flagged as
        /// notifying. GetNextNotify at the end rearms the timer for the next group.
        /// </summary>
        private void timerCycle_Tick(object sender, EventArgs e)
        {
            timerCycle.Enabled = false;

            if (NotifyEventBegin != null)
            {
                NotifiesEventArgs notifiesEventArgs = new NotifiesEventArgs(ReachItem);
                NotifyEventBegin(this, notifiesEventArgs);
            }

            SetNotifing();

            if (ConstantValue.NotifyByRing)
            {
                PlaySound();

            }
            
            if (ConstantValue.Notification)
            {
                NotifyShow();
            }

            GetNextNotify();
        }

        public void PlaySound()
        {
            if (Player == null)
                Player = new SoundPlayer();

            Player.Play();           
        }

        /// <summary>
        /// Shows nothing when no reminder is due. The pop-up is created once, and its end handler
        /// is subscribed only at that moment; later ticks reuse the same form with the new list.
        /// </summary>
        private void NotifyShow()
        {
            if (ReachItem.Count > 0)
                if (NotifyPanel == null)
                {
                    NotifyPanel = new NotifyForm(ReachItem);
                    NotifyPanel.NotifyEventEnd += new NotifyEventHandler(NotifyPanel_NotifyEventEnd);
                    NotifyPanel.Show();

                }
                else
                {
                    NotifyPanel.UpdateItems(ReachItem);
                    NotifyPanel.Show();
                }
        }

        /// <summary>
        /// Stops the timer when the pop-up reports it has finished, passes its items on through
        /// NotifyDone, then arms it again for what is left, delayed reminders included.
        /// </summary>
        private void NotifyPanel_NotifyEventEnd(object sender, NotifiesEventArgs args)
        {
            timerCycle.Enabled = false;

            if (NotifyDone != null)
            {                
                NotifyDone(null, args);
            }
            GetNextNotify();
        }
        /// <summary>
        /// Arms the timer from NotifyExecute's result: a positive value becomes the interval in
        /// milliseconds, and 0 disables the timer.
        /// </summary>
        public void GetNextNotify()
        {            
            int NextTimer = NotifyExecute();

            if (NextTimer > 0)
            {
                timerCycle.Enabled = true;
                timerCycle.Interval = NextTimer;
            }
            else
            {
                timerCycle.Enabled = false;
            }
        }

        private void ClearOutTime()
        {
            List<Notify> temp = new List<Notify>();
            for (int i = 0; i < Items.Count; i++)
                if (Time.NotifyOutTime(Items[i].notifyTime))
                    temp.Add(Items[i]);

            foreach (Notify ni in temp)
            {
                Items.Remove(ni);
            }
        }

        /// <summary>
        /// Finds the earliest minute at which any pending reminder falls and stores the reminders
        /// due then in ReachItem. It returns the wait in milliseconds: 0 when none is pending, 1
        /// when the first is already due, otherwise the time left until that minute.
        /// </summary>
        private int NotifyExecute()
        {
            // The list object handed to NotifyEventBegin handlers on the last tick is emptied
            // here, so a handler that kept it sees it empty afterwards.
            ReachItem.Clear();

            DateTime NextReachTime = DateTime.MaxValue;
            List<Notify> result = new List<Notify>();

            foreach (Notify n in Items)
            {
                if (Time.NotifyOutTime(n.notifyTime))
                    continue;

                //this notify has notifyied
                if (n.hasnotifyied)
                    continue;

                //a notify that is already notifing is only taken again when it lies more than a minute ahead
                if (n.notifing)
                {
                    if (Time.TimeApproximate(n.notifyTime, DateTime.Now + new TimeSpan(0, 1, 0)) <= 0)
                        continue;
                }

                if (Time.TimeApproximate(n.notifyTime, NextReachTime) > 0)//n.notifyTime>nextreachtime
                    continue;

                // NextReachTime only ever moves to an accepted reminder's minute, and every
                // accepted reminder ends up in result. So result is non-empty whenever
                // NextReachTime is no longer MaxValue, and the ReachItem[0] read below relies on
                // this.
                NextReachTime = Time.TimeExactMinute(n.notifyTime);
                // A reminder earlier than those collected replaces them; one in the same minute
                // joins the list, which is kept sorted.
                if (result.Count > 0 && Time.TimeApproximate(n.notifyTime, result[0].notifyTime) < 0)
                    result.Clear();
                if (result.Count == 0 || Time.TimeApproximate(n.notifyTime, result[0].notifyTime) <= 0)
                {
                    result.Add(n);
                    result.Sort(ComparerNotifies);
                }
                else
                {
                    result[0] = n;
                }
            }

            ReachItem = result;

            if (NextReachTime == DateTime.MaxValue)
                return 0;
            else if(Time.TimeApproximate(ReachItem[0].notifyTime,DateTime.Now)<=0)
                    return 1;
                else            
                    return Time.TimeLeftMilliseconds(NextReachTime);
            
        }

        /// <summary>
        /// Empties the pop-up and Items but leaves the timer and ReachItem as they are. An armed
        /// timer still fires for the group already collected.
        /// </summary>
        public void ClearNotify()
        {
            if (NotifyPanel != null)
                NotifyPanel.ClearNotify();

            Items.Clear();
        }

        /// <summary>
        /// Matches on the reference identity of Tag, so only the same Task instance is found.
        /// Returns the first match, or null when there is none.
        /// </summary>
        private Notify GetNotify(Task t)
        {
            foreach (Notify n in Items)
            {
                if (n.Tag == t)
                {
                    return n;
                }
            }
            return null;
        }

        public void DeleteNotify(Task t)
        {
            Notify n = GetNotify(t);
            if (n != null)
            {
                Items.Remove(n);
            }
        }

        private void testtimer2()
        {
        }
        /// <summary>
        /// A task without a reminder gets one only if its remind time is not out of time and
        /// CheckTask accepts it. An existing reminder just has its time recomputed: neither check
        /// runs, and its flags keep their values.
        /// </summary>
        public void AddNotify(Task t)
        {
            Notify n = GetNotify(t);

            testtimer2();
            if (n == null)
            {
                DateTime dt = Time.TimeBeforeRemind(t);

                if (Time.NotifyOutTime(dt))
                    return;

                if (!CheckTask(t))
                    return;

                Notify n2 = new Notify(t,dt);
                n2.Tag = t;
                Items.Add(n2);
            }
            else
            {
                n.notifyTime = Time.TimeBeforeRemind(t);
            }
            return;
        }

        /// <summary>
        /// Tasks that are deleted, already done or of the once method never get a reminder.
        /// </summary>
        private bool CheckTask(Task t)
        {
            if (t.DeleteTag)
                return false;

            if ( t.TmMethod == Task.enuTmMethod.once)
                return false;

            if (t.DoneStatus == Task.enuStatus.Done)
                return false;

            return true;
        }


        /// <summary>
        /// Recomputes the time of the task's existing reminder and sends it, as a one-item list, to
        /// the pop-up if one exists. A task with no reminder is ignored, and the timer is not
        /// rearmed here.
        /// </summary>
        public void UpdateTask(Task t)
        {
            Notify n=GetNotify(t);
            if (n != null)
            {
                n.notifyTime = Time.TimeBeforeRemind(n.Tag as Task);
                List<Notify> l = new List<Notify>();
                l.Add(n);
                if (NotifyPanel != null)
                {                    
                    NotifyPanel.UpdateItems(l);
                }
            }
            testtimer2();
        }
        /// <summary>
        /// Walks the task tree depth first, offering every task and subtask to AddNotify.
        /// </summary>
        public void GetAllNotify(List<Task> tasks)
        {
            foreach (Task t in tasks)
            {
                AddNotify(t);
                if (t.SubTasks.Tasks.Count > 0)
                {
                    GetAllNotify(t.SubTasks.Tasks);
                }
            }
        }

    }

    public class SoundPlayer
    {
        public Player player;

        private bool canplay = true;

        public SoundPlayer()
        {
            player = new Player();
            player.DonePlaying += new WaveDoneHandler(player_DonePlaying);
        }

        private void player_DonePlaying(object sender, IntPtr wParam, IntPtr lParam)
        {
            canplay = true;
        }

        /// <summary>
        /// canplay is cleared here and set again only by the player's DonePlaying event. Calls made
        /// before that event fires return without doing anything. The wave file is opened from the
        /// application folder on every call.
        /// </summary>
        public void Play()
        {
            if (!canplay)
                return;
            canplay = false;
            Stream fs = new FileStream(Global.AppPath + Global.WaveFileName, FileMode.Open, FileAccess.Read);
            player.Stop();
            player.Play(fs);
            fs.Close();
        }



    }

}
