/*
 * Edits one task on three panels (General, Time and Note), of which ShowPage keeps exactly one
 * visible. The caller sets formType, task and Addbefore before showing the form. Load fills every
 * combo box, then copies the task, or a fresh default Task, into the controls. Save builds a new
 * Task from the controls, carrying over the fields the form does not show when editing. It hands
 * that task to the parent form's viewmanager as Add, Insert or Change, saves all files and closes.
 * formType ends as TaskCancel after Cancel or an edit with no task, so the caller can tell that
 * nothing was saved.
 */
using System;
using System.Windows.Forms;
using Evravel.ToDoList;

namespace TodoList_for_SP
{
	/// <summary>
	/// Task editor: a new task (under or before the selected tree node) or a change to a given
	/// task, on three pages: General, Time and Note.
	/// </summary>
	public class FormTask : Form
	{
		#region Component Designer generated code
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem m_save;
		private System.Windows.Forms.MenuItem m_menu;
		private System.Windows.Forms.MenuItem m_general;
		private System.Windows.Forms.MenuItem m_time;
		private System.Windows.Forms.MenuItem m_note;
		private System.Windows.Forms.MenuItem m_span;
		private System.Windows.Forms.MenuItem m_cancel;
		private System.Windows.Forms.Panel p_back;
		private System.Windows.Forms.Panel p_top;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Panel p_general;
		private System.Windows.Forms.Label lb_name;
		private System.Windows.Forms.TextBox txt_name;
		private System.Windows.Forms.Label lb_importance;
		private System.Windows.Forms.ComboBox cb_importance;
		private System.Windows.Forms.Label lb_urgency;
		private System.Windows.Forms.ComboBox cb_urgency;
		private System.Windows.Forms.Label lb_effort;
		private System.Windows.Forms.ComboBox cb_effort;
		private System.Windows.Forms.Label lb_place;
		public System.Windows.Forms.ComboBox cb_place;
		private System.Windows.Forms.Panel p_time;
		private System.Windows.Forms.Label lb_method;
		private System.Windows.Forms.ComboBox cb_method;
		private System.Windows.Forms.Label lb_begin;
		private System.Windows.Forms.DateTimePicker dtp_begin;
		private System.Windows.Forms.Label lb_interval;
		private System.Windows.Forms.Panel p_interval;
		private System.Windows.Forms.ComboBox cb_intervalvalue;
		private System.Windows.Forms.ComboBox cb_intervalunit;
		private System.Windows.Forms.Label lb_lead;
		private System.Windows.Forms.Panel p_lead;
		private System.Windows.Forms.ComboBox cb_leadvalue;
		private System.Windows.Forms.ComboBox cb_leadunit;
		private System.Windows.Forms.Label lb_remind;
		private System.Windows.Forms.Panel p_remind;
		private System.Windows.Forms.ComboBox cb_remindvalue;
		private System.Windows.Forms.ComboBox cb_remindunit;
		private System.Windows.Forms.Panel p_note;
		private System.Windows.Forms.Label lb_note;
		private System.Windows.Forms.TextBox txt_note;

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.m_save = new System.Windows.Forms.MenuItem();
			this.m_menu = new System.Windows.Forms.MenuItem();
			this.m_general = new System.Windows.Forms.MenuItem();
			this.m_time = new System.Windows.Forms.MenuItem();
			this.m_note = new System.Windows.Forms.MenuItem();
			this.m_span = new System.Windows.Forms.MenuItem();
			this.m_cancel = new System.Windows.Forms.MenuItem();
			this.p_back = new System.Windows.Forms.Panel();
			this.p_top = new System.Windows.Forms.Panel();
			this.label7 = new System.Windows.Forms.Label();
			this.p_general = new System.Windows.Forms.Panel();
			this.lb_name = new System.Windows.Forms.Label();
			this.txt_name = new System.Windows.Forms.TextBox();
			this.lb_importance = new System.Windows.Forms.Label();
			this.cb_importance = new System.Windows.Forms.ComboBox();
			this.lb_urgency = new System.Windows.Forms.Label();
			this.cb_urgency = new System.Windows.Forms.ComboBox();
			this.lb_effort = new System.Windows.Forms.Label();
			this.cb_effort = new System.Windows.Forms.ComboBox();
			this.lb_place = new System.Windows.Forms.Label();
			this.cb_place = new System.Windows.Forms.ComboBox();
			this.p_time = new System.Windows.Forms.Panel();
			this.lb_method = new System.Windows.Forms.Label();
			this.cb_method = new System.Windows.Forms.ComboBox();
			this.lb_begin = new System.Windows.Forms.Label();
			this.dtp_begin = new System.Windows.Forms.DateTimePicker();
			this.lb_interval = new System.Windows.Forms.Label();
			this.p_interval = new System.Windows.Forms.Panel();
			this.cb_intervalvalue = new System.Windows.Forms.ComboBox();
			this.cb_intervalunit = new System.Windows.Forms.ComboBox();
			this.lb_lead = new System.Windows.Forms.Label();
			this.p_lead = new System.Windows.Forms.Panel();
			this.cb_leadvalue = new System.Windows.Forms.ComboBox();
			this.cb_leadunit = new System.Windows.Forms.ComboBox();
			this.lb_remind = new System.Windows.Forms.Label();
			this.p_remind = new System.Windows.Forms.Panel();
			this.cb_remindvalue = new System.Windows.Forms.ComboBox();
			this.cb_remindunit = new System.Windows.Forms.ComboBox();
			this.p_note = new System.Windows.Forms.Panel();
			this.lb_note = new System.Windows.Forms.Label();
			this.txt_note = new System.Windows.Forms.TextBox();
			this.p_back.SuspendLayout();
			this.p_top.SuspendLayout();
			this.p_general.SuspendLayout();
			this.p_time.SuspendLayout();
			this.p_interval.SuspendLayout();
			this.p_lead.SuspendLayout();
			this.p_remind.SuspendLayout();
			this.p_note.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.m_save);
			this.mainMenu1.MenuItems.Add(this.m_menu);
			// 
			// m_save
			// 
			this.m_save.Text = "Save";
			this.m_save.Click += new System.EventHandler(this.m_save_Click);
			// 
			// m_menu
			// 
			this.m_menu.Text = ConstantValue.MenuTask;
			this.m_menu.MenuItems.Add(this.m_general);
			this.m_menu.MenuItems.Add(this.m_time);
			this.m_menu.MenuItems.Add(this.m_note);
			this.m_menu.MenuItems.Add(this.m_span);
			this.m_menu.MenuItems.Add(this.m_cancel);
			// 
			// m_general
			// 
			this.m_general.Text = ConstantValue.MenuToGeneral;
			this.m_general.Click += new System.EventHandler(this.m_general_Click);
			// 
			// m_time
			// 
			this.m_time.Text = ConstantValue.MenuToTime;
			this.m_time.Click += new System.EventHandler(this.m_time_Click);
			// 
			// m_note
			// 
			this.m_note.Text = ConstantValue.MenuToNote;
			this.m_note.Click += new System.EventHandler(this.m_note_Click);
			// 
			// m_span
			// 
			this.m_span.Text = "-";
			// 
			// m_cancel
			// 
			this.m_cancel.Text = ConstantValue.MenuCancel;
			this.m_cancel.Click += new System.EventHandler(this.m_cancel_Click);
			// 
			// p_back
			// 
			this.p_back.Controls.Add(this.p_general);
			this.p_back.Controls.Add(this.p_time);
			this.p_back.Controls.Add(this.p_note);
			this.p_back.Controls.Add(this.p_top);
			this.p_back.Dock = System.Windows.Forms.DockStyle.Fill;
			this.p_back.Name = "p_back";
			// 
			// p_top
			// 
			this.p_top.Controls.Add(this.label7);
			this.p_top.Dock = System.Windows.Forms.DockStyle.Top;
			this.p_top.Name = "p_top";
			this.p_top.Size = new System.Drawing.Size(176, 20);
			// 
			// label7
			// 
			this.label7.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.label7.ForeColor = System.Drawing.Color.Teal;
			this.label7.Location = new System.Drawing.Point(0, 2);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(105, 15);
			this.label7.Text = "  Task";
			// 
			// p_general
			// 
			this.p_general.AutoScroll = true;
			this.p_general.Controls.Add(this.cb_place);
			this.p_general.Controls.Add(this.lb_place);
			this.p_general.Controls.Add(this.cb_effort);
			this.p_general.Controls.Add(this.lb_effort);
			this.p_general.Controls.Add(this.cb_urgency);
			this.p_general.Controls.Add(this.lb_urgency);
			this.p_general.Controls.Add(this.cb_importance);
			this.p_general.Controls.Add(this.lb_importance);
			this.p_general.Controls.Add(this.txt_name);
			this.p_general.Controls.Add(this.lb_name);
			this.p_general.Dock = System.Windows.Forms.DockStyle.Fill;
			this.p_general.Name = "p_general";
			// 
			// lb_name
			// 
			this.lb_name.Dock = System.Windows.Forms.DockStyle.Top;
			this.lb_name.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.lb_name.Name = "lb_name";
			this.lb_name.Size = new System.Drawing.Size(176, 16);
			this.lb_name.Text = "Name:";
			// 
			// txt_name
			// 
			this.txt_name.Dock = System.Windows.Forms.DockStyle.Top;
			this.txt_name.Name = "txt_name";
			this.txt_name.TabIndex = 0;
			// 
			// lb_importance
			// 
			this.lb_importance.Dock = System.Windows.Forms.DockStyle.Top;
			this.lb_importance.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.lb_importance.Name = "lb_importance";
			this.lb_importance.Size = new System.Drawing.Size(176, 16);
			this.lb_importance.Text = "Importance:";
			// 
			// cb_importance
			// 
			this.cb_importance.Dock = System.Windows.Forms.DockStyle.Top;
			this.cb_importance.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cb_importance.Name = "cb_importance";
			this.cb_importance.TabIndex = 1;
			// 
			// lb_urgency
			// 
			this.lb_urgency.Dock = System.Windows.Forms.DockStyle.Top;
			this.lb_urgency.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.lb_urgency.Name = "lb_urgency";
			this.lb_urgency.Size = new System.Drawing.Size(176, 16);
			this.lb_urgency.Text = "Urgency:";
			// 
			// cb_urgency
			// 
			this.cb_urgency.Dock = System.Windows.Forms.DockStyle.Top;
			this.cb_urgency.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cb_urgency.Name = "cb_urgency";
			this.cb_urgency.TabIndex = 2;
			// 
			// lb_effort
			// 
			this.lb_effort.Dock = System.Windows.Forms.DockStyle.Top;
			this.lb_effort.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.lb_effort.Name = "lb_effort";
			this.lb_effort.Size = new System.Drawing.Size(176, 16);
			this.lb_effort.Text = "Effort:";
			// 
			// cb_effort
			// 
			this.cb_effort.Dock = System.Windows.Forms.DockStyle.Top;
			this.cb_effort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cb_effort.Name = "cb_effort";
			this.cb_effort.TabIndex = 3;
			// 
			// lb_place
			// 
			this.lb_place.Dock = System.Windows.Forms.DockStyle.Top;
			this.lb_place.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.lb_place.Name = "lb_place";
			this.lb_place.Size = new System.Drawing.Size(176, 16);
			this.lb_place.Text = "Place:";
			// 
			// cb_place
			// 
			this.cb_place.Dock = System.Windows.Forms.DockStyle.Top;
			this.cb_place.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cb_place.Name = "cb_place";
			this.cb_place.TabIndex = 4;
			this.cb_place.SelectedIndexChanged += new System.EventHandler(this.cb_place_SelectedIndexChanged);
			// 
			// p_time
			// 
			this.p_time.AutoScroll = true;
			this.p_time.Controls.Add(this.p_remind);
			this.p_time.Controls.Add(this.lb_remind);
			this.p_time.Controls.Add(this.p_lead);
			this.p_time.Controls.Add(this.lb_lead);
			this.p_time.Controls.Add(this.p_interval);
			this.p_time.Controls.Add(this.lb_interval);
			this.p_time.Controls.Add(this.dtp_begin);
			this.p_time.Controls.Add(this.lb_begin);
			this.p_time.Controls.Add(this.cb_method);
			this.p_time.Controls.Add(this.lb_method);
			this.p_time.Dock = System.Windows.Forms.DockStyle.Fill;
			this.p_time.Name = "p_time";
			// 
			// lb_method
			// 
			this.lb_method.Dock = System.Windows.Forms.DockStyle.Top;
			this.lb_method.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.lb_method.Name = "lb_method";
			this.lb_method.Size = new System.Drawing.Size(176, 16);
			this.lb_method.Text = "Method:";
			// 
			// cb_method
			// 
			this.cb_method.Dock = System.Windows.Forms.DockStyle.Top;
			this.cb_method.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cb_method.Name = "cb_method";
			this.cb_method.TabIndex = 0;
			// 
			// lb_begin
			// 
			this.lb_begin.Dock = System.Windows.Forms.DockStyle.Top;
			this.lb_begin.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.lb_begin.Name = "lb_begin";
			this.lb_begin.Size = new System.Drawing.Size(176, 16);
			this.lb_begin.Text = "Time:";
			// 
			// dtp_begin
			// 
			this.dtp_begin.CustomFormat = "yyyy-MM-dd HH:mm";
			this.dtp_begin.Dock = System.Windows.Forms.DockStyle.Top;
			this.dtp_begin.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dtp_begin.Name = "dtp_begin";
			this.dtp_begin.TabIndex = 1;
			// 
			// lb_interval
			// 
			this.lb_interval.Dock = System.Windows.Forms.DockStyle.Top;
			this.lb_interval.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.lb_interval.Name = "lb_interval";
			this.lb_interval.Size = new System.Drawing.Size(176, 16);
			this.lb_interval.Text = "Interval time:";
			// 
			// p_interval
			// 
			this.p_interval.Controls.Add(this.cb_intervalvalue);
			this.p_interval.Controls.Add(this.cb_intervalunit);
			this.p_interval.Dock = System.Windows.Forms.DockStyle.Top;
			this.p_interval.Name = "p_interval";
			this.p_interval.Size = new System.Drawing.Size(176, 21);
			// 
			// cb_intervalvalue
			// 
			this.cb_intervalvalue.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cb_intervalvalue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cb_intervalvalue.Name = "cb_intervalvalue";
			this.cb_intervalvalue.TabIndex = 2;
			// 
			// cb_intervalunit
			// 
			this.cb_intervalunit.Dock = System.Windows.Forms.DockStyle.Right;
			this.cb_intervalunit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cb_intervalunit.Name = "cb_intervalunit";
			this.cb_intervalunit.Size = new System.Drawing.Size(90, 21);
			this.cb_intervalunit.TabIndex = 3;
			// 
			// lb_lead
			// 
			this.lb_lead.Dock = System.Windows.Forms.DockStyle.Top;
			this.lb_lead.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.lb_lead.Name = "lb_lead";
			this.lb_lead.Size = new System.Drawing.Size(176, 16);
			this.lb_lead.Text = "Lead time:";
			// 
			// p_lead
			// 
			this.p_lead.Controls.Add(this.cb_leadvalue);
			this.p_lead.Controls.Add(this.cb_leadunit);
			this.p_lead.Dock = System.Windows.Forms.DockStyle.Top;
			this.p_lead.Name = "p_lead";
			this.p_lead.Size = new System.Drawing.Size(176, 21);
			// 
			// cb_leadvalue
			// 
			this.cb_leadvalue.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cb_leadvalue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cb_leadvalue.Name = "cb_leadvalue";
			this.cb_leadvalue.TabIndex = 4;
			// 
			// cb_leadunit
			// 
			this.cb_leadunit.Dock = System.Windows.Forms.DockStyle.Right;
			this.cb_leadunit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cb_leadunit.Name = "cb_leadunit";
			this.cb_leadunit.Size = new System.Drawing.Size(90, 21);
			this.cb_leadunit.TabIndex = 5;
			// 
			// lb_remind
			// 
			this.lb_remind.Dock = System.Windows.Forms.DockStyle.Top;
			this.lb_remind.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.lb_remind.Name = "lb_remind";
			this.lb_remind.Size = new System.Drawing.Size(176, 16);
			this.lb_remind.Text = "Remind time:";
			// 
			// p_remind
			// 
			this.p_remind.Controls.Add(this.cb_remindvalue);
			this.p_remind.Controls.Add(this.cb_remindunit);
			this.p_remind.Dock = System.Windows.Forms.DockStyle.Top;
			this.p_remind.Name = "p_remind";
			this.p_remind.Size = new System.Drawing.Size(176, 21);
			// 
			// cb_remindvalue
			// 
			this.cb_remindvalue.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cb_remindvalue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cb_remindvalue.Name = "cb_remindvalue";
			this.cb_remindvalue.TabIndex = 6;
			// 
			// cb_remindunit
			// 
			this.cb_remindunit.Dock = System.Windows.Forms.DockStyle.Right;
			this.cb_remindunit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cb_remindunit.Name = "cb_remindunit";
			this.cb_remindunit.Size = new System.Drawing.Size(90, 21);
			this.cb_remindunit.TabIndex = 7;
			// 
			// p_note
			// 
			this.p_note.Controls.Add(this.txt_note);
			this.p_note.Controls.Add(this.lb_note);
			this.p_note.Dock = System.Windows.Forms.DockStyle.Fill;
			this.p_note.Name = "p_note";
			// 
			// lb_note
			// 
			this.lb_note.Dock = System.Windows.Forms.DockStyle.Top;
			this.lb_note.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.lb_note.Name = "lb_note";
			this.lb_note.Size = new System.Drawing.Size(176, 16);
			this.lb_note.Text = "Note:";
			// 
			// txt_note
			// 
			this.txt_note.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txt_note.Multiline = true;
			this.txt_note.Name = "txt_note";
			this.txt_note.TabIndex = 0;
			// 
			// FormTask
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(176, 180);
			this.Controls.Add(this.p_back);
			this.Menu = this.mainMenu1;
			this.Name = "FormTask";
			this.Text = ConstantValue.FormTask;
			this.Load += new System.EventHandler(this.FormTask_Load);
			this.p_back.ResumeLayout(false);
			this.p_top.ResumeLayout(false);
			this.p_general.ResumeLayout(false);
			this.p_time.ResumeLayout(false);
			this.p_interval.ResumeLayout(false);
			this.p_lead.ResumeLayout(false);
			this.p_remind.ResumeLayout(false);
			this.p_note.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// TaskNew makes a new task, TaskView changes task; Cancel leaves TaskCancel for the caller.
		/// </summary>
		public enum enuFormType { TaskNew, TaskView, TaskCancel }

		/// <summary>
		/// Set by the caller before the form loads; Load and Save branch on it, and Cancel sets it
		/// to TaskCancel.
		/// </summary>
		public enuFormType formType = enuFormType.TaskNew;
		/// <summary>
		/// In TaskView mode this is the task being edited; after Save it holds the newly built
		/// task, not the one passed in.
		/// </summary>
		public Task task;
		/// <summary>
		/// A new task goes before the selected node rather than under it.
		/// </summary>
		public bool Addbefore = false;
		/// <summary>
		/// Supplies the place list, the selected tree node, the view manager and file saving to
		/// GetPlaces and Save.
		/// </summary>
		public FormMain parentForm;

		public FormTask(FormMain f)
		{
			InitializeComponent();
			parentForm = f;
		}

		private void FormTask_Load(object sender, System.EventArgs e)
		{
			// The selected item's No is what Save stores as Importance, Urgency or Effort, and it
			// is also the number Load selects by.
			ComboBoxString2Int.AddToComboBoxList(cb_importance.Items, ConstantValue.cbImportant1 + "|" + ConstantValue.cbImportant2 + "|" + ConstantValue.cbImportant3 + "|" + ConstantValue.cbImportant4 + "|" + ConstantValue.cbImportant5, 1);
			ComboBoxString2Int.AddToComboBoxList(cb_urgency.Items, ConstantValue.cbUrgency1 + "|" + ConstantValue.cbUrgency2 + "|" + ConstantValue.cbUrgency3 + "|" + ConstantValue.cbUrgency4 + "|" + ConstantValue.cbUrgency5, 1);
			ComboBoxString2Int.AddToComboBoxList(cb_effort.Items, ConstantValue.cbEffort1 + "|" + ConstantValue.cbEffort2 + "|" + ConstantValue.cbEffort3 + "|" + ConstantValue.cbEffort4 + "|" + ConstantValue.cbEffort5, 1);
			// The string alternates enum member names and their labels, so cb_method offers once,
			// duetime and routinely.
			EnumName.AddToComboBoxList(cb_method.Items, typeof(Task.enuTmMethod), "once,Once,duetime,DueTime,routinely,Routinely");
			ComboBoxString2Int.AddToComboBoxList(cb_intervalvalue.Items, "1,2,3,4,5,6,7,8,9,10", 1);
			ComboBoxString2Int.AddToComboBoxList(cb_leadvalue.Items, "1,2,3,4,5,6,7,8,9,10", 1);
			ComboBoxString2Int.AddToComboBoxList(cb_remindvalue.Items, "1,2,3,4,5,6,7,8,9,10", 1);
			// Only the interval may be counted in months or years; the lead and remind units below
			// stop at weeks.
			EnumName.AddToComboBoxList(cb_intervalunit.Items, typeof(Task.enuTimeUnit),
				"Day,Day(s),Hour,Hour(s),Minute,Minute(s),Month,Month(s),Week,Week(s),Year,Year(s)");
			EnumName.AddToComboBoxList(cb_leadunit.Items, typeof(Task.enuTimeUnit), "Day,Day(s),Hour,Hour(s),Minute,Minute(s),Week,Week(s)");
			EnumName.AddToComboBoxList(cb_remindunit.Items, typeof(Task.enuTimeUnit), "Day,Day(s),Hour,Hour(s),Minute,Minute(s),Week,Week(s)");

			// Edit Task with nothing selected has no task to show: close once Load is over.
			if (formType == enuFormType.TaskView && task == null)
			{
				// Marking TaskCancel lets the caller see that nothing was saved.
				formType = enuFormType.TaskCancel;
				BeginInvoke(new MethodInvoker(Close));
				// Returning here keeps the code below from reading the fields of the null task.
				return;
			}
			// A new task starts from a default Task, so that object's field values become the
			// form's initial choices.
			Task t = (formType == enuFormType.TaskNew) ? new Task() : task;
			txt_name.Text = t.Name;
			txt_note.Text = t.Note;
			ComboBoxString2Int.SelectItem(cb_importance, t.Importance);
			ComboBoxString2Int.SelectItem(cb_urgency, t.Urgency);
			ComboBoxString2Int.SelectItem(cb_effort, t.Effort);
			EnumName.ComboBoxSelectTheItem(cb_method, typeof(Task.enuTmMethod), t.TmMethod);
			// A new task has no begin time yet; it starts at the current minute.
			dtp_begin.Value = (t.BeginTime < dtp_begin.MinDate) ? Time.DeleteSecond(DateTime.Now) : t.BeginTime;
			ComboBoxString2Int.SelectItem(cb_intervalvalue, t.TmIntervalValue);
			EnumName.ComboBoxSelectTheItem(cb_intervalunit, typeof(Task.enuTimeUnit), t.TmIntervalUnit);
			ComboBoxString2Int.SelectItem(cb_leadvalue, t.TmLeadTimeValue);
			EnumName.ComboBoxSelectTheItem(cb_leadunit, typeof(Task.enuTimeUnit), t.TmLeadTimeUnit);
			ComboBoxString2Int.SelectItem(cb_remindvalue, t.TmRemindValue);
			EnumName.ComboBoxSelectTheItem(cb_remindunit, typeof(Task.enuTimeUnit), t.TmRemindUnit);
			// With no working places, index 0 is the New Place entry. Selecting it raises
			// SelectedIndexChanged, which opens the places dialog during Load.
			GetPlaces();
			// Places are matched by Key, so the equal object from the working list is the one
			// selected; with no match, the choice made by GetPlaces stays.
			foreach (object item in cb_place.Items)
			{
				if (item is Place && t.Place != null && ((Place)item).Key == t.Place.Key)
					cb_place.SelectedItem = item;
			}
			ShowPage(p_general);
			TodoGlobal.SetCursor(false);
		}

		/// <summary>
		/// Fills the place list from the working places, with "[New Place...]" last, and keeps the
		/// place that was selected where it is still there.
		/// </summary>
		public void GetPlaces()
		{
			// The current choice is read before Clear, which would drop it.
			Place selected = cb_place.SelectedItem as Place;
			// BeginUpdate and EndUpdate keep the list from repainting once per added item.
			cb_place.BeginUpdate();
			cb_place.Items.Clear();
			foreach (Place p in parentForm.workingtasks.places)
			{
				cb_place.Items.Add(p);
			}
			// The New Place entry is always last, after every Place.
			cb_place.Items.Add(ConstantValue.NewPlace);
			cb_place.EndUpdate();
			// A place that is no longer in the working list falls back to index 0.
			if (selected != null && cb_place.Items.Contains(selected))
				cb_place.SelectedItem = selected;
			else
				cb_place.SelectedIndex = 0;
		}

		private void cb_place_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (ConstantValue.NewPlace.Equals(cb_place.SelectedItem))
			{
				// cb_place is public and GetPlaces rebuilds it, so the places dialog, which is
				// given this form, can refresh the list and change the selection.
				FormPlaces formPlaces = new FormPlaces(this);
				formPlaces.ShowDialog();
				// No place was added: back to the first place.
				if (!(cb_place.SelectedItem is Place))
					cb_place.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// The three panels are all docked Fill in p_back, so the single visible one takes the
		/// whole area.
		/// </summary>
		private void ShowPage(Panel page)
		{
			p_general.Visible = page == p_general;
			p_time.Visible = page == p_time;
			p_note.Visible = page == p_note;
		}

		private void m_general_Click(object sender, System.EventArgs e)
		{
			ShowPage(p_general);
		}

		private void m_time_Click(object sender, System.EventArgs e)
		{
			ShowPage(p_time);
		}

		private void m_note_Click(object sender, System.EventArgs e)
		{
			ShowPage(p_note);
		}

		private void m_cancel_Click(object sender, System.EventArgs e)
		{
			// TaskCancel tells the caller that nothing was saved.
			formType = enuFormType.TaskCancel;
			Close();
		}

		/// <summary>
		/// A new task goes into the tree through the view manager; a changed one takes the old
		/// one's place there (Change), so views, reminders and files follow. Then all is saved.
		/// </summary>
		private void m_save_Click(object sender, System.EventArgs e)
		{
			// A new Task is always built, even when editing; the edited task is replaced through
			// Change rather than updated in place.
			Task t = new Task();
			if (formType == enuFormType.TaskView)
			{
				// These fields have no control on the form, so they are copied from the old task
				// to survive the edit.
				t.CreatingTime = task.CreatingTime;
				t.DoneStatus = task.DoneStatus;
				t.DeleteTag = task.DeleteTag;
				t.TmLastTime = task.TmLastTime;
				if (task.DoneStatus == Task.enuStatus.Done
					&& MessageBox.Show(ConstantValue.TaskStateDone, ConstantValue.TaskConfirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
				{
					t.DoneStatus = Task.enuStatus.Todo;
				}
			}
			t.Name = txt_name.Text;
			t.Note = txt_note.Text;
			t.Importance = ((ComboBoxString2Int)cb_importance.SelectedItem).No;
			t.Urgency = ((ComboBoxString2Int)cb_urgency.SelectedItem).No;
			t.Effort = ((ComboBoxString2Int)cb_effort.SelectedItem).No;
			// When the New Place entry is selected, as Place yields null and the task gets no
			// place.
			t.Place = cb_place.SelectedItem as Place;
			t.TmMethod = (Task.enuTmMethod)((EnumName)cb_method.SelectedItem).EmValue;
			// Seconds are dropped, as in Load, so saved times stay on whole minutes.
			t.BeginTime = Time.DeleteSecond(dtp_begin.Value);
			t.TmIntervalValue = ((ComboBoxString2Int)cb_intervalvalue.SelectedItem).No;
			t.TmIntervalUnit = (Task.enuTimeUnit)((EnumName)cb_intervalunit.SelectedItem).EmValue;
			t.TmLeadTimeValue = ((ComboBoxString2Int)cb_leadvalue.SelectedItem).No;
			t.TmLeadTimeUnit = (Task.enuTimeUnit)((EnumName)cb_leadunit.SelectedItem).EmValue;
			t.TmRemindValue = ((ComboBoxString2Int)cb_remindvalue.SelectedItem).No;
			t.TmRemindUnit = (Task.enuTimeUnit)((EnumName)cb_remindunit.SelectedItem).EmValue;
			// The next time is the begin time, unless a routinely task has already moved past it.
			if (t.TmMethod != Task.enuTmMethod.routinely || t.TmLastTime < t.BeginTime)
				t.TmLastTime = t.BeginTime;

			// With no node selected, the task goes under RootTask. Otherwise Addbefore chooses
			// Insert before the node's task or Add under it; the node's Tag must hold a Task for
			// the cast.
			if (formType == enuFormType.TaskNew)
			{
				TreeNode node = parentForm.tv_task.SelectedNode;
				if (node == null)
					parentForm.viewmanager.Add(parentForm.workingtasks.RootTask, t);
				else if (Addbefore)
					parentForm.viewmanager.Insert((Task)node.Tag, t);
				else
					parentForm.viewmanager.Add((Task)node.Tag, t);
			}
			else
			{
				// Change is given the old task to find and the new one to put in its place.
				parentForm.viewmanager.Change(task, t);
			}
			// task now refers to the saved object, so the caller reads the result from it.
			task = t;
			// Every save writes all files through the parent form before the dialog closes.
			parentForm.SaveAllFiles();
			Close();
		}
	}
}
