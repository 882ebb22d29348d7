/*
 * Main window of a task list app. It shows a task tree, plus one list used for to-do, done and
 * search results, and turns menu commands into changes on the shared task data. The constructor
 * loads settings. FormMain_Load then starts LoadData on a worker thread and checks the
 * registration key. LoadUI waits for the data and builds the filters and menus. formtag picks the
 * view, and each switch goes through MainChanged, which rebuilds the title bar and menus. Edits go
 * through viewmanager and are then saved with SaveAllFiles, and its add, update and delete events
 * keep the reminders in taskNotifies current.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using Evravel.ToDoList;


namespace TodoList_for_SP
{
    public class FormMain : System.Windows.Forms.Form
    {
        /// <summary>
        /// Shown by m_load_Click when either uploaded file is missing. Nothing is changed in that
        /// case.
        /// </summary>
        const string pcuploadfilenotfound="Files form PC are not founded. You must upload your information from PC client firstly."; 
        /// <summary>
        /// Confirmation text for m_load_Click. The dialog defaults to No, so pressing Enter keeps
        /// the current data.
        /// </summary>
        const string loadfilemsg="Load information uploaded from PC client? \r\rWarning: you may lost the current information!";
        /// <summary>
        /// m_load_Click appends the full path of the missing target file to this text.
        /// </summary>
        const string filenotfound="Can not find file ";
        
        /// <summary>
        /// Designer container, released in Dispose when disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components;
        //plan for main menu
        private System.Windows.Forms.MainMenu mainMenu;

        //plan for tree view of tasks
        public System.Windows.Forms.TreeView tv_task;

        #region plan for controls in main form
        //plan for user interface
        private System.Windows.Forms.Panel p_top;
        /// <summary>
        /// Search box. Outside focus it holds the grey "Search" placeholder, so its Text is read
        /// only while it has focus.
        /// </summary>
        private System.Windows.Forms.TextBox txt_task;
        /// <summary>
        /// Timing-method filter. Entry 0 means all methods, and every later entry is an EnumName
        /// that cb_filter_SelectedIndexChanged casts.
        /// </summary>
        private System.Windows.Forms.ComboBox cb_filter;
        /// <summary>
        /// Place filter for the to-do and done views. Entry 0 means all places and the rest are
        /// Place objects from GetPlaces.
        /// </summary>
        private System.Windows.Forms.ComboBox cb_place;
        /// <summary>
        /// Image button that shows a search icon while disabled and a cancel icon once a search is
        /// active. Clicking it resets the search bar.
        /// </summary>
        private System.Windows.Forms.PictureBox pic_search;
        /// <summary>
        /// Shared list for the to-do, done and search views. It sits in p_back with the tree, and
        /// only one of the two is visible at a time.
        /// </summary>
        private System.Windows.Forms.ListView lv_list;
        //global image list for tree view, listview and menu.
        private System.Windows.Forms.ImageList img_check;
        #endregion plan for controls in main form
        /// <summary>
        /// Top-level "Task" menu. Its items are cleared and added again by GetTaskMenu, GetTodoMenu
        /// and GetDoneMenu.
        /// </summary>
        private System.Windows.Forms.MenuItem menu_task;
        /// <summary>
        /// Top-level "Menu" menu, refilled on each view change like menu_task.
        /// </summary>
        private System.Windows.Forms.MenuItem menu_menu;
        /// <summary>
        /// Holds both tv_task and lv_list docked to fill. Visibility decides which one shows.
        /// </summary>
        public System.Windows.Forms.Panel p_back;
        #region global data object
        //planning the whole tasks
        public WorkingTasks workingtasks;
        //manage the data and view during adding, updaing or removing a task.
        public TaskTreeviewManager viewmanager;
        //extract data from workingtasks by method if, place and search text.
        private TaskView taskv;
        //manage the view of treeview for display and removing task from treeview on the ui.
        private ViewTreeView viewtv;
        /// <summary>
        /// Delay timer for the search box. It is created in LoadUI, restarted by each key press,
        /// and its Tick runs the filter once.
        /// </summary>
        private System.Windows.Forms.Timer inputTimer;

        //saving the latest deleted object which can be read by menu to enable "UnRemove" menu after deleted task in TaskTreeViewManager.
        private Task deletedTask;
        #endregion global data

        #region main menu item
        //plan for menu items
        private System.Windows.Forms.MenuItem m_search;
        private System.Windows.Forms.MenuItem m_searchspan;
        private System.Windows.Forms.MenuItem m_totask;
        private System.Windows.Forms.MenuItem m_totodo;
        private System.Windows.Forms.MenuItem m_todone;
        private System.Windows.Forms.MenuItem m_task;
        private System.Windows.Forms.MenuItem m_done;
        private System.Windows.Forms.MenuItem m_todo;
        private System.Windows.Forms.MenuItem m_span;
        private System.Windows.Forms.MenuItem m_span2;
        private System.Windows.Forms.MenuItem m_span3;
        private System.Windows.Forms.MenuItem m_span4;
        private System.Windows.Forms.MenuItem m_span5;
        private System.Windows.Forms.MenuItem m_span6;
        private System.Windows.Forms.MenuItem m_span7;

        private System.Windows.Forms.MenuItem m_addtasksub;
        private System.Windows.Forms.MenuItem m_addtaskbef;
        private System.Windows.Forms.MenuItem m_remove;
        private System.Windows.Forms.MenuItem m_unremove;
        private System.Windows.Forms.MenuItem m_position;
        private System.Windows.Forms.MenuItem m_moveup;
        private System.Windows.Forms.MenuItem m_movedowm;
        private System.Windows.Forms.MenuItem m_upalevel;
        private System.Windows.Forms.MenuItem m_downalevel;
        private System.Windows.Forms.MenuItem m_refresh;
        private System.Windows.Forms.MenuItem m_places;
        private System.Windows.Forms.MenuItem m_setting;
        private System.Windows.Forms.MenuItem m_load;
        private System.Windows.Forms.MenuItem m_savespan;

        private System.Windows.Forms.MenuItem m_help;
        private System.Windows.Forms.MenuItem m_about;
        private System.Windows.Forms.MenuItem m_exit;
        #endregion main menu

        //class for notifying in taskbar area of the screen.
        public Notifies taskNotifies;
        /// <summary>
        /// Checked in FormMain_Load after the registration dialog. When true, the app exits instead
        /// of building the UI.
        /// </summary>
        public bool closetag = false;
        public Virsion virsion { get { return (Virsion)TodoGlobal.version; } }
        //private member of thread for whole program
        Thread loaddatathread;
        //true:if the thread of loaddata compete ?
        public bool threadcompete = false;
        //tag of current tabed page
        public FormTag formtag;
        //tag of searching
        public bool searchtag = false;
        //Setting setting of the application

        public Setting settings;
        #region enum
        /// <summary>
        /// search is not chosen from a menu. cb_filter_SelectedIndexChanged sets it when a filter
        /// or search text is active, and SwichToTask clears it.
        /// </summary>
        public enum FormTag
        {
            task,
            todo,
            done,
            search
        }
        /// <summary>
        /// overtime is the state checked in the menus to block adding new tasks.
        /// </summary>
        public enum Virsion
        {
            Beta,
            official,
            crack,
            overtime
        }
        #endregion enum

        #region construction and destruction

        /// <summary>
        /// Releases the designer components before the base form disposes itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion destruction

        #region InitializeComponent

        /// <summary>
        /// Builds the controls and attaches their event handlers. img_check gets seven images from
        /// resources, and the list icon code uses indices 0 to 5 of them.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.menu_task = new System.Windows.Forms.MenuItem();
            this.menu_menu = new System.Windows.Forms.MenuItem();
            this.tv_task = new System.Windows.Forms.TreeView();
            this.img_check = new System.Windows.Forms.ImageList();
            this.p_top = new System.Windows.Forms.Panel();
            this.txt_task = new System.Windows.Forms.TextBox();
            this.cb_filter = new System.Windows.Forms.ComboBox();
            this.cb_place = new System.Windows.Forms.ComboBox();
            this.pic_search = new System.Windows.Forms.PictureBox();
            this.p_back = new System.Windows.Forms.Panel();
            this.lv_list = new System.Windows.Forms.ListView();
            this.p_top.SuspendLayout();
            this.p_back.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.Add(this.menu_task);
            this.mainMenu.MenuItems.Add(this.menu_menu);
            // 
            // menu_task
            // 
            this.menu_task.Text = "Task";
            this.menu_task.Popup += new System.EventHandler(this.menu_task_Popup);
            // 
            // menu_menu
            // 
            this.menu_menu.Text = "Menu";
            // 
            // tv_task
            // 
            this.tv_task.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tv_task.Font = new System.Drawing.Font("Segoe Condensed", 8F, System.Drawing.FontStyle.Regular);
            this.tv_task.ImageIndex = 0;
            this.tv_task.ImageList = this.img_check;
            this.tv_task.Location = new System.Drawing.Point(0, 0);
            this.tv_task.Name = "tv_task";
            this.tv_task.SelectedImageIndex = 0;
            this.tv_task.Size = new System.Drawing.Size(176, 160);
            this.tv_task.TabIndex = 0;
            this.tv_task.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.tv_task_AfterCheck);
            this.tv_task.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tv_task_AfterSelect);
            // 
            // img_check
            // 
            this.img_check.Images.Clear();
            this.img_check.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
            this.img_check.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
            this.img_check.Images.Add(((System.Drawing.Image)(resources.GetObject("resource2"))));
            this.img_check.Images.Add(((System.Drawing.Image)(resources.GetObject("resource3"))));
            this.img_check.Images.Add(((System.Drawing.Image)(resources.GetObject("resource4"))));
            this.img_check.Images.Add(((System.Drawing.Image)(resources.GetObject("resource5"))));
            this.img_check.Images.Add(((System.Drawing.Image)(resources.GetObject("resource6"))));
            // 
            // p_top
            // 
            this.p_top.BackColor = System.Drawing.Color.WhiteSmoke;
            this.p_top.Controls.Add(this.txt_task);
            this.p_top.Controls.Add(this.cb_filter);
            this.p_top.Controls.Add(this.cb_place);
            this.p_top.Controls.Add(this.pic_search);
            this.p_top.Dock = System.Windows.Forms.DockStyle.Top;
            this.p_top.Location = new System.Drawing.Point(0, 0);
            this.p_top.Name = "p_top";
            this.p_top.Size = new System.Drawing.Size(176, 20);
            // 
            // txt_task
            // 
            this.txt_task.BackColor = System.Drawing.Color.White;
            this.txt_task.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txt_task.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.txt_task.ForeColor = System.Drawing.SystemColors.GrayText;
            this.txt_task.Location = new System.Drawing.Point(0, 0);
            this.txt_task.Name = "txt_task";
            this.txt_task.Size = new System.Drawing.Size(57, 19);
            this.txt_task.TabIndex = 0;
            this.txt_task.Text = "Search";
            this.txt_task.LostFocus += new System.EventHandler(this.txt_task_LostFocus);
            this.txt_task.GotFocus += new System.EventHandler(this.txt_task_GotFocus);
            this.txt_task.KeyPress += new KeyPressEventHandler(this.txt_task_KeyPress);
            // 
            // cb_filter
            // 
            this.cb_filter.Dock = System.Windows.Forms.DockStyle.Right;
            this.cb_filter.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.cb_filter.Location = new System.Drawing.Point(57, 0);
            this.cb_filter.Name = "cb_filter";
            this.cb_filter.Size = new System.Drawing.Size(49, 20);
            this.cb_filter.TabIndex = 1;
            this.cb_filter.SelectedIndexChanged += new System.EventHandler(this.cb_filter_SelectedIndexChanged);
            // 
            // cb_place
            // 
            this.cb_place.Dock = System.Windows.Forms.DockStyle.Right;
            this.cb_place.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.cb_place.Location = new System.Drawing.Point(106, 0);
            this.cb_place.Name = "cb_place";
            this.cb_place.Size = new System.Drawing.Size(50, 20);
            this.cb_place.TabIndex = 2;
            this.cb_place.Visible = false;
            // 
            // pic_search
            // 
            this.pic_search.Dock = System.Windows.Forms.DockStyle.Right;
            this.pic_search.Location = new System.Drawing.Point(156, 0);
            this.pic_search.Name = "pic_search";
            this.pic_search.Size = new System.Drawing.Size(20, 20);
            this.pic_search.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pic_search.Click += new System.EventHandler(this.pic_search_Click);
            // 
            // p_back
            // 
            this.p_back.Controls.Add(this.tv_task);
            this.p_back.Controls.Add(this.lv_list);
            this.p_back.Dock = System.Windows.Forms.DockStyle.Fill;
            this.p_back.Location = new System.Drawing.Point(0, 20);
            this.p_back.Name = "p_back";
            this.p_back.Size = new System.Drawing.Size(176, 160);
            // 
            // lv_list
            // 
            this.lv_list.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lv_list.Location = new System.Drawing.Point(0, 0);
            this.lv_list.Name = "lv_list";
            this.lv_list.Size = new System.Drawing.Size(176, 160);
            this.lv_list.SmallImageList = this.img_check;
            this.lv_list.TabIndex = 1;
            this.lv_list.View = System.Windows.Forms.View.Details;
            this.lv_list.SelectedIndexChanged += new System.EventHandler(this.lv_list_SelectedIndexChanged);
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(176, 180);
            this.Controls.Add(this.p_back);
            this.Controls.Add(this.p_top);
            this.KeyPreview = true;
            this.Menu = this.mainMenu;
            this.Name = "FormMain";
            this.Text = "Tasks";
            this.Activated += new System.EventHandler(this.FormMain_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormMain_Closing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormMain_KeyDown_1);
            this.Load += new System.EventHandler(this.FormMain_Load);
            this.p_top.ResumeLayout(false);
            this.p_back.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion InitializeComponent

        #region constructor

        /// <summary>
        /// The constructor builds the controls and loads settings only. Task data is loaded later,
        /// from FormMain_Load.
        /// </summary>
        public FormMain()
        {
            // The cursor is switched off and then on; it is switched off again at the end of
            // FormMain_Load.
            TodoGlobal.SetCursor(false);
            TodoGlobal.SetCursor(true);
            //此类初始化
            InitializeComponent();            
            // Attached after InitializeComponent so the designer code does not raise it before the
            // data exists.
            cb_place.SelectedValueChanged += new EventHandler(cb_place_SelectedValueChanged);
            // Settings are read here, before Load runs, so they are available to every later step.
            settings = new Setting();
            settings.LoadSettings(); 
        }

        #endregion constructor

        #region public methods

        /// <summary>
        /// Runs on a background thread. It builds the data objects only and must not touch
        /// controls, apart from the tree view handed to ViewTreeView.
        /// </summary>
        public void LoadData()
        {
            // A fresh WorkingTasks is created on each call, and the earlier data object is
            // replaced.
            workingtasks = new WorkingTasks();
            workingtasks.places = new Places();
            // When no places file can be read, the list is seeded with the "any place" entry so
            // the place filter always has at least one item.
            if (false == workingtasks.places.LoadFromFile(""))
            {
                // The seeded entry is only added in memory here. SaveAllFiles writes places later
                // because the list is no longer empty.
                workingtasks.places.Add(ConstantValue.ctAnyPlace);
            }
            // Tasks are loaded after places, so the tasks can refer to an existing place list.
            workingtasks.LoadFromFile("");           
            // All adds, removes and status changes go through this manager, and the form also
            // listens to its item events.
            viewmanager = new TaskTreeviewManager(workingtasks);
            // ViewTreeView is given tv_task, so this is the one step on the worker thread that
            // refers to a control.
            viewtv = new ViewTreeView(tv_task, workingtasks);
            // Once registered, the tree is updated by the manager whenever it changes the data.
            viewmanager.AddView(viewtv);
            // TaskView answers the to-do, done and search queries, and its Result feeds
            // LoadTaskResult.
            taskv = new TaskView(workingtasks);
            // Set last so LoadUI never sees the flag before every object above has been assigned.
            threadcompete = true;
        }

        public void LoadUI()
        {
            // The timer starts disabled, so it only fires after the first key press in the search
            // box.
            inputTimer = new System.Windows.Forms.Timer();
            inputTimer.Enabled = false;
            // Tick shares the filter handler, which also turns the timer off again.
            inputTimer.Tick += new EventHandler(cb_filter_SelectedIndexChanged);

            // Busy-waits on the UI thread until LoadData, started on a worker thread in
            // FormMain_Load, sets threadcompete. Everything below reads workingtasks, viewmanager
            // and taskv, which exist only once that flag is true.
            while (threadcompete == false)
            {
                // Sleep(0) gives up the rest of the time slice while the loader thread runs.
                Thread.Sleep(0);
            }
            
            // Interval tasks are reset before the first refresh, so the tree shows them in their
            // updated state.
            UpdateIntervalTask();
            // Builds the tree from the loaded data.
            viewmanager.Refresh();

            // The menu objects have to exist before MainChanged, because GetTaskMenu adds them to
            // the menus.
            InitMenuItem();

            // "All methods" is added first so it is entry 0, which SetTitle and pic_search_Click
            // select.
            cb_filter.Items.Add(ConstantValue.cbAllMethod);
            // Adds an EnumName entry for the timing methods after the all-methods entry. The
            // string argument is passed to the library as it stands.
            EnumName.AddToComboBoxList(cb_filter.Items, typeof(Task.enuTmMethod), "duetime,DueTime,once,Once");
            if (cb_filter.Items.Count > 0)
                cb_filter.SelectedIndex = 0;

            // Fills the place filter before any to-do or done view can read it.
            GetPlaces(); 

            // Starts on the tree view. MainChanged then sets the title, the menus and the visible
            // control for it.
            formtag = FormTag.task;
            MainChanged(null, null);
        }

        /// <summary>
        /// Only top-level tasks are visited; subtasks with interval timing are left as they are.
        /// Calling Done with false on interval tasks is done once at startup, before the first
        /// refresh.
        /// </summary>
        private void UpdateIntervalTask()
        {
            // Only the direct children of the root are read. Deeper subtasks are not visited.
            foreach (Task task in workingtasks.RootTask.SubTasks.Tasks)
            {
                // Only tasks whose timing method is routinely are passed to Done with false.
                if (task.TmMethod == Task.enuTmMethod.routinely)
                {
                    viewmanager.Done(task, false);
                }
            }
        }

        /// <summary>
        /// For example, a width of 176 gives a name column of 88 and a date column of 176 - 88 - 5
        /// = 83. The 5 leaves room at the edge.
        /// </summary>
        private void SetListViewTodo()
        {

            // Old columns are removed first, so switching between the to-do and done layouts does
            // not stack columns.
            lv_list.Columns.Clear();
            //first column for name
            ColumnHeader ch = new ColumnHeader();
            ch.Text = ConstantValue.lvTodoColumnsName;
            // Widths come from the form width at the moment of the call, so a resized form gets
            // new widths on the next switch.
            ch.Width = this.Size.Width / 2;
            lv_list.Columns.Add(ch);

            //second column for note
            ch = new ColumnHeader();
            ch.Text = ConstantValue.lvTodoColumnsDate;
            // The second column takes what is left after the first.
            ch.Width = this.Size.Width - lv_list.Columns[0].Width - 5;
            lv_list.Columns.Add(ch);
        }

        /// <summary>
        /// For example, a width of 176 gives columns of 58, (176 - 58) / 2 = 59 and 176 - 59 - 58 -
        /// 5 = 54.
        /// </summary>
        private void SetListViewDone()
        {
            // Same approach as SetListViewTodo, with a third column for the note.
            lv_list.Columns.Clear();
            //first column for name
            ColumnHeader ch = new ColumnHeader();
            ch.Text = ConstantValue.lvDoneColumnsName;
            // For example, a width of 180 gives 60 for the name column.
            ch.Width = this.Size.Width / 3;
            lv_list.Columns.Add(ch);

            //second column for note
            ch = new ColumnHeader();
            ch.Text = ConstantValue.lvDoneColumnsNote;
            ch.Width = (this.Size.Width - lv_list.Columns[0].Width) / 2;
            lv_list.Columns.Add(ch);

            //third column for date or once
            ch = new ColumnHeader();
            ch.Text = ConstantValue.lvTodoColumnsDate;
            // The last column takes what is left after the first two, minus the edge margin.
            ch.Width = this.Size.Width - lv_list.Columns[1].Width - lv_list.Columns[0].Width - 5;
            lv_list.Columns.Add(ch);
        }

        /// <summary>
        /// Besides showing the tree, this returns formtag to task, which is how search mode ends.
        /// </summary>
        private void SwichToTask()
        {
            lv_list.Visible = false;
            tv_task.Visible = true;
            formtag = FormTag.task;
            // The title is reset because search mode leaves the tree view's title unchanged.
            this.Text = ConstantValue.FormTask;
            tv_task.Focus();
        }

        /// <summary>
        /// formtag is left as it is, and callers set it themselves.
        /// </summary>
        private void SwichToList()
        {
            tv_task.Visible = false;
            lv_list.Visible = true;
            lv_list.Focus();
        }

        /// <summary>
        /// Used for search results. The icon changes to cancel and is enabled, so clicking it ends
        /// the search.
        /// </summary>
        private void ListSearchShow()
        {
            // The image is loaded from the app folder at runtime, so the icon file must be
            // present.
            this.pic_search.Image = new Bitmap(ConstantValue.AppPath + "icon/cancel.gif");
            this.pic_search.Enabled = true;
            SwichToList();
            // The back panel is given the tree's height before the list is shown in it.
            p_back.Height = tv_task.Height;
            SetListViewTodo();
            // The search list has no check boxes, so HangList never sets Checked for these rows.
            lv_list.CheckBoxes = false;
        }

        private void ListTodoShow()
        {
            // The search bar is reset first, without starting a new search, because these views do
            // not use the method filter.
            pic_search_Click(null, EventArgs.Empty);
            SwichToList();
            SetListViewTodo();
            lv_list.CheckBoxes = false;
        }

        private void ListDoneShow()
        {
            // Same reset as in ListTodoShow, followed by the three-column layout.
            pic_search_Click(null, EventArgs.Empty);
            SwichToList();
            SetListViewDone();
            lv_list.CheckBoxes = false;
        }

        #region cbFilters
        /// <summary>
        /// Entry 0 is always "all places", followed by the loaded places, and it ends up selected.
        /// </summary>
        public void GetPlaces()
        {
            // Items are cleared before BeginUpdate, and the refill happens inside it.
            cb_place.Items.Clear();
            cb_place.BeginUpdate();
            cb_place.Items.Add(ConstantValue.cbAllPlaces);
            // Place objects are added as they are, and cb_place_SelectedValueChanged casts
            // SelectedItem back to Place.
            foreach (Place place in workingtasks.places)
            {
                cb_place.Items.Add(place);
            }
            cb_place.EndUpdate();
            // Selecting entry 0 can raise the combo box's change events, so the place filter is
            // reset to all places.
            cb_place.SelectedIndex = 0;
        }

        #endregion cbFilters
        #region event of form itself
        #region registration
        /// <summary>
        /// Accepts only strings of exactly 10 characters whose first character is one of three
        /// digits and whose ninth character is derived from that digit. Anything else, including an
        /// empty string, returns false.
        /// </summary>
        public bool RegCode(string s)
        {
            // Any length other than 10 goes straight to the final false.
            if (s.Length == 10)
            {
                    if (s[0] == '2' || s[0] == '5' || s[0] == '6')
                    {
                        return s[8] == (9 - int.Parse(s[0].ToString())).ToString()[0];
                    }
            }
            return false;
        }

        /// <summary>
        /// Returns false only when the key is absent. If the key exists but has no value, s is set
        /// to empty and the call still returns true, so RegCode then rejects it.
        /// </summary>
        private bool GetRegKey(ref string s)
        {
            // Reads from the current user's hive, so each Windows user has a separate
            // registration.
            RegistryKey key = Registry.CurrentUser;
            key = key.OpenSubKey("Software\\Evravel\\ToDoList");
            if (key != null)
            {
                // The value is cast to string, and an absent value gives the empty default.
                s = (string)key.GetValue(ConstantValue.RegCodeName, string.Empty);
                // The key is closed once the value is read, so the handle is not held.
                key.Close();
                return true;
            }

            return false;
        }
        #endregion registration

        private void FormMain_Load(object sender, EventArgs e)
        {
            //在线程中从文件中于取数据，加载的同时下面的代码同时可以被执行
            //LoadData是成员方法
            loaddatathread = new Thread(new ThreadStart(LoadData));
            // The loader runs while the registration check below shows its dialog. LoadUI then
            // waits for it to finish.
            loaddatathread.Start();

            #region 注册
            // Filled by GetRegKey when the key exists.
            string reg_str = string.Empty;
            // With the key and a valid code, the version becomes official. A missing key or a
            // rejected code shows the registration dialog instead.
            if (GetRegKey(ref reg_str))
                if (RegCode(reg_str))
                    TodoGlobal.version = TodoGlobal.Version.official;
                else
                {
                    // The dialog is modal, so Load waits here until it closes, and then closetag
                    // is checked.
                    FormReg regform = new FormReg(this, true);
                    regform.ShowDialog();
                }
            else
            {
                FormReg regform = new FormReg(this, true);
                regform.ShowDialog();
            }

            //从注册表获取注册码
            #endregion 注册

            if (closetag)
            {
                // Exit once Load is over: a form closed inside its own Load can't be shown.
                BeginInvoke(new MethodInvoker(Application.Exit));
                return;
            }


            // LoadUI blocks on the UI thread until the loader thread finishes.
            LoadUI();
            // Written after the registration check, so regtype holds the version it settled on.
            WriteOption();
            // The notifier is given the form and its handler is attached before it is filled.
            taskNotifies = new Notifies(this);
            taskNotifies.NotifyDone += new NotifyEventHandler(taskNotifies_NotifyDone);
            // Old reminders are cleared before all top-level tasks are added and the next due one
            // is picked.
            taskNotifies.ClearNotify();
            taskNotifies.GetAllNotify(workingtasks.RootTask.SubTasks.Tasks);
            taskNotifies.GetNextNotify();
            // The handlers are attached only after the notifier has been filled, so the initial
            // load raises no reminder updates.
            viewmanager.AddItem += new TaskEventHandler(SubTasks_AddItem);
            viewmanager.UpdateItem += new TaskEventHandler(SubTasks_UpdateItem);
            viewmanager.DeleteItem += new TaskEventHandler(SubTasks_DeleteItem);
            // Ends the busy cursor set in the constructor.
            TodoGlobal.SetCursor(false);
        }

        /// <summary>
        /// Writes the app path, the save path and the registration type as a number for the other
        /// forms to read.
        /// </summary>
        private void WriteOption()
        {
            TodoGlobal.CreateOption("apppath", ConstantValue.AppPath);
            TodoGlobal.CreateOption("filepath", ConstantValue.DefaultSavePath);
            // The version is stored by its underlying number, as text.
            TodoGlobal.CreateOption("regtype", ((int)TodoGlobal.version).ToString());
        }

        /// <summary>
        /// Called when reminders fire. Each notify whose Tag is a Task is marked done; other tags
        /// are skipped.
        /// </summary>
        private void taskNotifies_NotifyDone(object sender, NotifiesEventArgs args)
        {
            // Declared once and reused for each notify in the loop.
            Task t;            
            foreach (Notify n in args.Notifies)
            {
                t = n.Tag as Task;
                if (t != null)
                    viewmanager.Done(t, true);
            }
        }

        /// <summary>
        /// Raised by viewmanager after a removal, for example from ConfirmRemoveDialog.
        /// </summary>
        private void SubTasks_DeleteItem(object sender, TaskEventArgs args)
        {
            Task task = args.Task;
            if (task != null)
            {
                // The reminder list is updated first, then the next due reminder is picked again
                // from what is left.
                taskNotifies.DeleteNotify(task);
                taskNotifies.GetNextNotify();
            }
        }

        /// <summary>
        /// Raised by viewmanager when a task changes, for example after Done or UnDone.
        /// </summary>
        private void SubTasks_UpdateItem(object sender, TaskEventArgs args)
        {
            Task task = args.Task;
            if (task != null)
            {
                // An edited task may have a new time, so its reminder is added or updated before
                // the next one is chosen.
                taskNotifies.AddNotify(task);
                taskNotifies.UpdateTask(task);
                taskNotifies.GetNextNotify();
            }
        }

        /// <summary>
        /// Adds a reminder for the new task and chooses the next one again, since the new task may
        /// now be the earliest.
        /// </summary>
        private void SubTasks_AddItem(object sender, TaskEventArgs args)
        {
            Task task = args.Task;
            if (task != null)
            {
                taskNotifies.AddNotify(task);
                taskNotifies.GetNextNotify();
            }
        }


        #endregion

        #region about main form
        /// <summary>
        /// Shows the title bar, menus and control for the current formtag and loads its data. The
        /// search tag is not handled here.
        /// </summary>
        private void MainChanged(object sender,EventArgs e)
        {
            // SetTitle runs first because it shows or hides the filter controls that the view
            // below uses.
            SetTitle();
            // search is not handled here, so a call with formtag search changes only the title
            // bar.
            if (formtag == FormTag.task)
            {
                this.Text = ConstantValue.FormTask;
                GetTaskMenu();

                lv_list.Visible = false;
                tv_task.Visible = true;

                //同时添加查询以及添加控制条                
                cb_filter_SelectedIndexChanged(null, EventArgs.Empty);
            }
            else if (formtag == FormTag.todo)
            {
                
                this.Text = ConstantValue.FormToDo;
                
                GetTodoMenu();

                lv_list.Visible = true;
                tv_task.Visible = false;

                // The to-do list is loaded through the place handler, which reads the current
                // place filter.
                cb_place_SelectedValueChanged(null, EventArgs.Empty);
            }
            else if (formtag == FormTag.done)
            {
                this.Text = ConstantValue.FormDone;
                GetDoneMenu();

                lv_list.Visible = true;
                tv_task.Visible = false;

                // The done list is loaded the same way, with the place filter and, if the box is
                // focused, the search text.
                cb_place_SelectedValueChanged(null,EventArgs.Empty);
            }
        }
        #endregion

        #region InitialDataForMenu
        /// <summary>
        /// Each menu item is created once and its click handler is attached here. The Get*Menu
        /// methods only move these objects between menus.
        /// </summary>
        private void InitMenuItem()
        {
            m_search = new MenuItem();
            m_search.Text = ConstantValue.MenuSearch;
            m_search.Click += new EventHandler(m_search_Click);

            m_searchspan = new MenuItem();
            m_searchspan.Text = "-";

            //to to task or tasks,todo or done forms.
            m_totask = new MenuItem();
            m_totask.Text = ConstantValue.MenuToTask;
            m_totask.Click += new EventHandler(m_totask_Click);

            m_totodo = new MenuItem();
            m_totodo.Text = ConstantValue.MenuToTodo;
            m_totodo.Click += new EventHandler(m_totodo_Click);

            m_todone = new MenuItem();
            m_todone.Text = ConstantValue.MenuToDone;
            m_todone.Click += new EventHandler(m_todone_Click);

            m_task = new MenuItem();
            m_task.Text = ConstantValue.MenuTaskView;
            // "View" opens the selected task in FormTask.
            m_task.Click += new EventHandler(this.menu_TaskView);

            m_todo = new MenuItem();
            m_todo.Text = ConstantValue.MenuTodoDone;
            // By the code, m_todo runs menu_TaskDone, which marks tasks done, while m_done runs
            // menu_TaskTodo, which reopens them.
            m_todo.Click += new EventHandler(this.menu_TaskDone);

            m_done = new MenuItem();
            m_done.Text = ConstantValue.MenuDonemove;
            m_done.Click += new EventHandler(this.menu_TaskTodo);

            m_span = new MenuItem();
            // Items with text "-" are separators. Each separator is its own object, so it can sit
            // in a menu beside the others.
            m_span.Text = "-";

            m_span2 = new MenuItem();
            m_span2.Text = "-";

            m_span4 = new MenuItem();
            m_span4.Text = "-";

            m_span5 = new MenuItem();
            m_span5.Text = "-";

            m_span6 = new MenuItem();
            m_span6.Text = "-";

            m_span7 = new MenuItem();
            m_span7.Text = "-";

            m_addtasksub = new MenuItem();
            m_addtasksub.Text = "New Sub Task";
            // Both add items open FormTask in TaskNew mode, and m_addtaskbef also sets Addbefore.
            m_addtasksub.Click += new EventHandler(m_addtasksub_Click);

            m_addtaskbef = new MenuItem();
            m_addtaskbef.Text = "New Task";
            m_addtaskbef.Click += new EventHandler(m_addtaskbef_Click);

            m_remove = new MenuItem();
            m_remove.Text = ConstantValue.MenuRemove;
            m_remove.Click += new EventHandler(this.menu_TaskRemove);

            m_unremove = new MenuItem();
            m_unremove.Text = ConstantValue.MenuUnremove;
            m_unremove.Click += new EventHandler(this.menu_TaskUnremove);

            //needed while moving posion of task
            m_position = new MenuItem();
            // Has no click handler. It only holds the four move items that GetTaskMenu adds under
            // it.
            m_position.Text = ConstantValue.MenuPosition;

            m_moveup = new MenuItem();
            m_moveup.Text = ConstantValue.MenuMoveUp;
            m_moveup.Click += new EventHandler(m_moveup_Click);

            m_movedowm = new MenuItem();
            m_movedowm.Text = ConstantValue.MenuMoveDown;
            m_movedowm.Click += new EventHandler(m_movedowm_Click);

            m_upalevel = new MenuItem();
            m_upalevel.Text = ConstantValue.MenuUpALevel;
            m_upalevel.Click += new EventHandler(m_upalevel_Click);

            m_downalevel = new MenuItem();
            m_downalevel.Text = ConstantValue.MenuDownALevel;
            m_downalevel.Click += new EventHandler(m_downalevel_Click);

            m_refresh = new MenuItem();
            m_refresh.Text = "Refresh";
            m_refresh.Click += new EventHandler(m_refresh_Click);
            // Imports the files uploaded from the PC client.
            m_load = new MenuItem();
            m_load.Text = "Load";
            m_load.Click += new EventHandler(m_load_Click);
            m_savespan = new MenuItem();
            m_savespan.Text = "-";

            m_help = new MenuItem();
            m_help.Text = "Help";
            // Only the tree view menu lists Help and Load.
            m_help.Click += new EventHandler(m_help_Click);

            m_places = new MenuItem();
            m_places.Text = ConstantValue.MenuPlaces;
            m_places.Click += new EventHandler(this.m_places_Click);

            m_span3 = new MenuItem();
            m_span3.Text = "-";

            m_exit = new MenuItem();
            m_exit.Text = ConstantValue.MenuExit;
            m_exit.Click += new EventHandler(this.menu_Exit);

            m_setting = new MenuItem();
            m_setting.Text = ConstantValue.MenuSetting;
            m_setting.Click += new EventHandler(m_setting_Click);

            m_about = new MenuItem();
            m_about.Text = ConstantValue.MenuAbout;
            m_about.Click += new EventHandler(m_about_Click);
        }
        #endregion constructor

        #region menu event on menu items
        private void m_help_Click(object sender, EventArgs e)
        {
            // Starts Internet Explorer with the help page path from the app folder as its
            // argument.
            Process.Start("iexplore.exe", ConstantValue.AppPath + "Help/Evravel Todo Help.htm");
        }

        /// <summary>
        /// Imports files uploaded from the desktop client. The current data is saved first, then
        /// each target file is renamed to a "backup" copy, and the uploaded file takes its name.
        /// </summary>
        private void m_load_Click(object sender, EventArgs e)
        {
            // The uploaded files are read from the default save folder under these fixed names.
            string sourcetasksfile = ConstantValue.DefaultSavePath + "AllTasksformpc.xml";
            string sourceplacesfile = ConstantValue.DefaultSavePath + "AllPlacesformpc.xml";
            // Both uploaded files must exist, otherwise nothing is touched.
            if (!File.Exists(sourcetasksfile) || !File.Exists(sourceplacesfile))
            {
                // Nothing is saved, moved or reloaded in this case.
                MessageBox.Show(pcuploadfilenotfound);
                return;
            }
            DialogResult dr = MessageBox.Show(loadfilemsg, "load",
                   MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2);
            // Anything other than Yes leaves the current data as it is.
            if (dr == DialogResult.Yes)
            {
                // Saving first makes the backups hold the latest state rather than the last save.
                SaveAllFiles();
                // The target files that LoadFromFile reads. The places target is named AppPlaces.
                string destofiles = ConstantValue.DefaultSavePath + "AllTasks.xml";
                string destplacesfile = ConstantValue.DefaultSavePath + "AppPlaces.xml";

                // After SaveAllFiles, both targets are expected to exist. If one does not, the
                // import stops before any file is moved.
                if (!File.Exists(destofiles))
                {
                    MessageBox.Show(filenotfound + destofiles);
                    return;
                }
                if (!File.Exists(destplacesfile))
                {
                    MessageBox.Show(filenotfound + destplacesfile);
                    return;
                }
                TodoGlobal.SetCursor(true);
                // The backup name is the target name with "backup" before the extension, for
                // example AllTasks.xml becomes AllTasksbackup.xml.
                string destbackupfile= ConstantValue.DefaultSavePath + Path.GetFileNameWithoutExtension(destofiles) 
                    + "backup" + Path.GetExtension(destofiles);
                // File.Move throws if the target exists, so any earlier backup is deleted first.
                if (File.Exists(destbackupfile))
                    File.Delete(destbackupfile);
                // The current file is moved aside first, so its name is free for the uploaded
                // file.
                File.Move(destofiles, destbackupfile);
                // The uploaded file is moved, not copied, so it no longer exists under its upload
                // name after this.
                File.Move(sourcetasksfile, destofiles);

                // Same backup and move steps for the places file, for example AppPlaces.xml
                // becomes AppPlacesbackup.xml.
                destbackupfile = ConstantValue.DefaultSavePath + Path.GetFileNameWithoutExtension(destplacesfile) 
                    + "backup" + Path.GetExtension(destplacesfile);
                if (File.Exists(destbackupfile))
                    File.Delete(destbackupfile);
                File.Move(destplacesfile, destbackupfile);
                File.Move(sourceplacesfile, destplacesfile);

                // Places are reloaded before tasks and the combo box is rebuilt from them.
                workingtasks.places.Clear();
                // Reloaded after Clear, so the list holds only the imported places.
                workingtasks.places.LoadFromFile("");
                // The place filter is rebuilt from the reloaded places and reset to all places.
                GetPlaces();

                // The tasks reload into the same WorkingTasks object that viewmanager and taskv
                // already use.
                workingtasks.LoadFromFile("");
                // The tree is rebuilt, and then the current list view is redrawn.
                viewmanager.Refresh();
                RefreshCurrent(false);
                TodoGlobal.SetCursor(false);
            }
        }

        /// <summary>
        /// Saves both data files on request.
        /// </summary>
        private void m_save_Click(object sender, EventArgs e)
        {
            SaveAllFiles();
        }

        /// <summary>
        /// Toggles the search bar. searchtag tracks whether it is shown, and the menu text switches
        /// between search and return.
        /// </summary>
        private void m_search_Click(object sender, EventArgs e)
        {
            //from SwichToSearch in version 0.0.29
            if ( ! searchtag)
                SearchTopShow();                
            else
                SearchTopHide();         
        }

        /// <summary>
        /// Hides the search bar and sends focus back to the tree or list for the current view.
        /// </summary>
        public void SearchTopHide()
        {
            p_top.Visible = false;
            m_search.Text = ConstantValue.MenuSearch;
            searchtag = false;
            FocusToBack();
            // Hiding the bar during a search also leaves search mode and shows the tree again.
            if (formtag == FormTag.search)
            {
                SwichToTask();
            }
        }

        /// <summary>
        /// Shows the search bar and gives it focus.
        /// </summary>
        public void SearchTopShow()
        {
            p_top.Visible = true;
            m_search.Text = ConstantValue.MenuReturn;
            searchtag = true;
            p_top.Focus();
        }


        /// <summary>
        /// Each view switch only sets formtag, and MainChanged does the rest.
        /// </summary>
        private void m_todone_Click(object sender, EventArgs e)
        {
            formtag = FormTag.done;
            MainChanged(null, EventArgs.Empty);
        }

        private void m_totodo_Click(object sender, EventArgs e)
        {
            formtag = FormTag.todo;
            MainChanged(null, EventArgs.Empty);
        }

        private void m_totask_Click(object sender, EventArgs e)
        {
            formtag = FormTag.task;
            MainChanged(null, EventArgs.Empty);
        }

        /// <summary>
        /// true also rebuilds the tree, which the automatic refreshes after edits skip.
        /// </summary>
        private void m_refresh_Click(object sender, EventArgs e)
        {
            RefreshCurrent(true);
        }

        /// <summary>
        /// Makes the selected node a child of its previous sibling. The model is changed first and
        /// the tree only if that succeeds, then the selection is placed on the task's node again.
        /// </summary>
        private void m_downalevel_Click(object sender, EventArgs e)
        {
            // Moves only in the tree view with the tree focused. The save below still runs when
            // nothing moved.
            if (formtag == FormTag.task)
            {
                if (lv_list.Focused)
                {
                    return;
                }
                else if (tv_task.Focused)
                {
                    if (tv_task.SelectedNode == null)
                    {
                        return;
                    }

                    // Each tree node's Tag holds its Task, and the move steps below depend on
                    // that.
                    Task task = (Task)tv_task.SelectedNode.Tag;
                    if (tv_task.SelectedNode.Parent == null)
                    {
                        // For a root node, the previous sibling is found in tv_task.Nodes. For
                        // example, the node at index 2 becomes a child of the node at index 1.
                        if (this.workingtasks.RootTask.SubTasks.MoveTo((Task)tv_task.Nodes[tv_task.SelectedNode.Index - 1].Tag, task))
                            viewtv.MoveTo((Task)tv_task.Nodes[tv_task.SelectedNode.Index - 1].Tag, task);
                    }
                    else
                    {
                        // For a nested node, siblings come from the parent's Nodes, and the step
                        // is otherwise the same.
                        if (this.workingtasks.RootTask.SubTasks.MoveTo((Task)tv_task.SelectedNode.Parent.Nodes[tv_task.SelectedNode.Index - 1].Tag, task))
                            viewtv.MoveTo((Task)tv_task.SelectedNode.Parent.Nodes[tv_task.SelectedNode.Index - 1].Tag, task);
                    }
                    // The selection is looked up again from the task, so it follows the task to
                    // its new place.
                    tv_task.SelectedNode = viewtv.GetNode(task);                    
                }
            }
            // Reached whenever the handler does not return early, so the file is written after
            // each attempted move.
            SaveAllFiles();
        }

        /// <summary>
        /// Moves the task out of its parent so it sits before that parent.
        /// </summary>
        private void m_upalevel_Click(object sender, EventArgs e)
        {
            if (formtag == FormTag.task)
            {
                if (lv_list.Focused)
                {
                    return;
                }
                else if (tv_task.Focused)
                {
                    if (tv_task.SelectedNode == null)
                    {
                        return;
                    }

                    Task task = (Task)tv_task.SelectedNode.Tag;
                    // MoveBefore takes the target first and the task to move second, so the task
                    // is placed just before its parent at the parent's level.
                    if (this.workingtasks.RootTask.SubTasks.MoveBefore((Task)tv_task.SelectedNode.Parent.Tag, task))
                        viewtv.MoveBefore((Task)tv_task.SelectedNode.Parent.Tag, task);
                    // Selects the task's node again after the move.
                    tv_task.SelectedNode = viewtv.GetNode(task);
                }
            }
            SaveAllFiles();
        }

        /// <summary>
        /// Moves the task down by putting its next sibling in front of it.
        /// </summary>
        private void m_movedowm_Click(object sender, EventArgs e)
        {
            if (formtag == FormTag.task)
            {
                if (lv_list.Focused)
                {
                    return;
                }
                else if (tv_task.Focused)
                {
                    if (tv_task.SelectedNode == null)
                    {
                        return;
                    }

                    Task task = (Task)tv_task.SelectedNode.Tag;
                    if (tv_task.SelectedNode.Parent == null)
                    {
                        // The next sibling is moved in front of the task. For example, with the
                        // task at 0 and a sibling at 1, the sibling goes to 0 and the task ends at
                        // 1.
                        if (this.workingtasks.RootTask.SubTasks.MoveBefore(task, (Task)tv_task.Nodes[tv_task.SelectedNode.Index + 1].Tag))
                            viewtv.MoveBefore(task, (Task)tv_task.Nodes[tv_task.SelectedNode.Index + 1].Tag);
                    }
                    else
                    {
                        // For a nested node, the next sibling is taken from the parent's Nodes.
                        if (this.workingtasks.RootTask.SubTasks.MoveBefore(task, (Task)tv_task.SelectedNode.Parent.Nodes[tv_task.SelectedNode.Index + 1].Tag))
                            viewtv.MoveBefore(task, (Task)tv_task.SelectedNode.Parent.Nodes[tv_task.SelectedNode.Index + 1].Tag);
                    }
                    tv_task.SelectedNode = viewtv.GetNode(task);
                }
            }
            SaveAllFiles();
        }

        /// <summary>
        /// An index of 0 has no earlier sibling, so nothing happens.
        /// </summary>
        private void m_moveup_Click(object sender, EventArgs e)
        {
            if (formtag == FormTag.task)
            {
                if (lv_list.Focused)
                {
                    return;
                }
                else if (tv_task.Focused)
                {
                    if (tv_task.SelectedNode == null || tv_task.SelectedNode.Index == 0)
                    {
                        return;
                    }

                    Task task = (Task)tv_task.SelectedNode.Tag;
                    if (tv_task.SelectedNode.Parent == null)
                    {
                        // The task is moved in front of its previous sibling. For example, the
                        // node at index 3 moves to 2.
                        if (this.workingtasks.RootTask.SubTasks.MoveBefore((Task)tv_task.Nodes[tv_task.SelectedNode.Index - 1].Tag, task))
                            viewtv.MoveBefore((Task)tv_task.Nodes[tv_task.SelectedNode.Index - 1].Tag, task);
                    }
                    else
                    {
                        // The same step among the children of the selected node's parent.
                        if (this.workingtasks.RootTask.SubTasks.MoveBefore((Task)tv_task.SelectedNode.Parent.Nodes[tv_task.SelectedNode.Index - 1].Tag, task))
                            viewtv.MoveBefore((Task)tv_task.SelectedNode.Parent.Nodes[tv_task.SelectedNode.Index - 1].Tag, task);
                    }
                    tv_task.SelectedNode = viewtv.GetNode(task);
                }
            }
            SaveAllFiles();
        }


        /// <summary>
        /// Everything starts disabled and is enabled only for a focused tree with a selected node.
        /// A first child cannot move up or go down a level because it has no earlier sibling to go
        /// under. A top-level node cannot go up a level, and a last child cannot move down.
        /// </summary>
        public void SetMoveMenu()
        {
            // Everything starts disabled, so every early return leaves the move menu fully off.
            SetMoveEnable(false, false, false, false);
            if (formtag == FormTag.task)
            {
                if (lv_list.Focused)
                {
                    return;
                }
                else if (tv_task.Focused)
                {
                    if (tv_task.SelectedNode == null)
                    {
                        SetMoveEnable(false, false, false, false);
                        return;
                    }
                    bool bmoveup = true;
                    bool bmovedown = true;
                    bool buplevel = true;
                    bool bdownlevel = true;

                    if (tv_task.SelectedNode.Index == 0)
                    {
                        bmoveup = false;
                        bdownlevel = false;
                    }

                    if (tv_task.SelectedNode.Parent == null)
                    {
                        buplevel = false;
                        // Root nodes count against tv_task.Nodes. For example, with three root
                        // nodes, index 2 is the last, so move down is off.
                        if (tv_task.SelectedNode.Index == tv_task.Nodes.Count - 1)
                            bmovedown = false;
                    }
                    else
                        if (tv_task.SelectedNode.Index == tv_task.SelectedNode.Parent.Nodes.Count - 1)
                            bmovedown = false;
                    SetMoveEnable(bmoveup, bmovedown, buplevel, bdownlevel);
                }
            }
        }

        public void SetMoveEnable(bool moveup, bool movedown, bool uplevel, bool downlevel)
        {
            m_moveup.Enabled = moveup;
            m_movedowm.Enabled = movedown;
            m_upalevel.Enabled = uplevel;
            m_downalevel.Enabled = downlevel;
            // The Position submenu is enabled while any of its four moves is possible.
            m_position.Enabled = moveup || movedown || uplevel || downlevel;
        }

        private void m_places_Click(object sender, EventArgs e)
        {            
            // The places dialog is given this form and is modal.
            FormPlaces formPlaces = new FormPlaces(this);
            formPlaces.ShowDialog();
        }

        private void m_addtasksub_Click(object sender, EventArgs e)
        {
            // The wait cursor is shown while FormTask is built and opened.
            Cursor.Current = Cursors.WaitCursor;
            FormTask formTask = new FormTask(this);
            formTask.formType = FormTask.enuFormType.TaskNew;
            formTask.ShowDialog();
        }

        private void m_addtaskbef_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            FormTask formTask = new FormTask(this);
            formTask.formType = FormTask.enuFormType.TaskNew;
            // Addbefore is what sets this item apart from m_addtasksub, since both open in TaskNew
            // mode.
            formTask.Addbefore = true;
            formTask.ShowDialog();
        }

        private void m_about_Click(object sender, EventArgs e)
        {
            // Modal about dialog that is given this form.
            FormAbout f = new FormAbout(this);
            f.ShowDialog();
        }

        private void m_setting_Click(object sender, EventArgs e)
        {
            // Modal settings dialog that is given this form.
            FormSettings setting = new FormSettings(this);
            setting.ShowDialog();
        }
        #endregion event SwichTOTodo or SwithToTask in main menu
        #endregion

        #region private methods

        #region getmenu
        /// <summary>
        /// The menus are cleared and filled again on each view change. The shared MenuItem objects
        /// move between views and keep their handlers.
        /// </summary>
        private void GetTaskMenu()
        {
            // Both menus are cleared first, so an item is never added to a menu twice.
            menu_task.MenuItems.Clear();
            // The Position submenu is refilled with the menu each time as well.
            m_position.MenuItems.Clear();

            this.menu_task.MenuItems.Add(m_addtasksub);
            this.menu_task.MenuItems.Add(m_addtaskbef);
            this.menu_task.MenuItems.Add(m_task);
            this.menu_task.MenuItems.Add(m_span4);
            this.menu_task.MenuItems.Add(m_todo);
            this.menu_task.MenuItems.Add(m_done);            
            this.menu_task.MenuItems.Add(m_span);
            // Only the tree view menu has the Position submenu.
            this.menu_task.MenuItems.Add(m_position);

            m_position.MenuItems.Add(m_moveup);
            m_position.MenuItems.Add(m_movedowm);
            m_position.MenuItems.Add(m_span6);
            m_position.MenuItems.Add(m_upalevel);
            m_position.MenuItems.Add(m_downalevel);

            this.menu_task.MenuItems.Add(m_span2);
            this.menu_task.MenuItems.Add(m_remove);
            this.menu_task.MenuItems.Add(m_unremove);

            // Undo is enabled only while a removed task is held.
            m_unremove.Enabled = false;
            if (deletedTask != null)
                m_unremove.Enabled = true;

            m_done.Enabled = true;
            m_todo.Enabled = true;
            // In the overtime state both add items are disabled.
            if (virsion == Virsion.overtime)
            {
                m_addtasksub.Enabled = false;
                m_addtaskbef.Enabled = false;
            }
            else
            {
                m_addtasksub.Enabled = true;
                m_addtaskbef.Enabled = true;
            }

            // Refresh is enabled every time this menu is built.
            m_refresh.Enabled = true;

            // The tree view menu also has Load and Help, which the to-do and done menus leave out.
            menu_menu.MenuItems.Clear();
            menu_menu.MenuItems.Add(m_search);
            menu_menu.MenuItems.Add(m_searchspan);
            menu_menu.MenuItems.Add(m_totodo);
            menu_menu.MenuItems.Add(m_todone);
            menu_menu.MenuItems.Add(m_refresh);
            menu_menu.MenuItems.Add(m_span7);
            menu_menu.MenuItems.Add(m_places);
            menu_menu.MenuItems.Add(m_setting);
            menu_menu.MenuItems.Add(m_span5);
            menu_menu.MenuItems.Add(m_load);
            menu_menu.MenuItems.Add(m_savespan);
            menu_menu.MenuItems.Add(m_help);
            menu_menu.MenuItems.Add(m_about);
            menu_menu.MenuItems.Add(m_span3);
            menu_menu.MenuItems.Add(m_exit);
        }

        public void FocusToBack()
        {
            // search focuses the list because search results are shown there.
            if (formtag == FormTag.task)
            {
                tv_task.Focus();
            }
            else if (formtag == FormTag.todo || formtag == FormTag.done || formtag == FormTag.search)
            {
                lv_list.Focus();
            }
        }

        /// <summary>
        /// tree is true only for an explicit refresh. Then the tree view is rebuilt; otherwise only
        /// the list views reload.
        /// </summary>
        public void RefreshCurrent(bool tree)
        {
            // Task and search share this branch. A focused list means search results are shown, so
            // the filter runs again.
            if (formtag == FormTag.task || formtag == FormTag.search)
            {
                if (lv_list.Focused)
                    cb_filter_SelectedIndexChanged(null, EventArgs.Empty);
                else
                    if (tv_task.Focused)
                    {
                        // The tree is rebuilt only when asked, whether the tree has focus or
                        // nothing has.
                        if (tree)
                        {
                            viewmanager.Refresh();
                        }
                    }
                    else
                    {
                        if (tree)
                        {
                            viewmanager.Refresh();
                        }
                    }
            }
            else if (formtag == FormTag.todo)
            {
                LoadTaskResult();
            }
            else if (formtag == FormTag.done)
            {
                LoadTaskResult();
            } 
        }

        /// <summary>
        /// The to-do view has no add or move items.
        /// </summary>
        private void GetTodoMenu()
        {
            menu_task.MenuItems.Clear();
            this.menu_task.MenuItems.Add(m_task);
            this.menu_task.MenuItems.Add(m_span4);
            this.menu_task.MenuItems.Add(m_todo);
            this.menu_task.MenuItems.Add(m_done);
            this.menu_task.MenuItems.Add(m_span2);
            this.menu_task.MenuItems.Add(m_remove);
            this.menu_task.MenuItems.Add(m_unremove);

            m_unremove.Enabled = false;
            if (deletedTask != null)
                m_unremove.Enabled = true;

            m_todo.Enabled = true;
            // m_done reopens tasks, which the to-do view does not need, so it is off.
            m_done.Enabled = false;
            // The add items are not in this menu. Disabling them still keeps their state
            // consistent if another view reuses them before its menu is rebuilt.
            m_addtasksub.Enabled = false;
            m_addtaskbef.Enabled = false;

            menu_menu.MenuItems.Clear();
            menu_menu.MenuItems.Add(m_search);
            menu_menu.MenuItems.Add(m_searchspan);
            menu_menu.MenuItems.Add(m_totask);
            menu_menu.MenuItems.Add(m_todone);
            menu_menu.MenuItems.Add(m_refresh);
            menu_menu.MenuItems.Add(m_span7);
            menu_menu.MenuItems.Add(m_places);
            menu_menu.MenuItems.Add(m_setting);
            menu_menu.MenuItems.Add(m_span5);
            menu_menu.MenuItems.Add(m_about);
            menu_menu.MenuItems.Add(m_span3);
            menu_menu.MenuItems.Add(m_exit);
        }

        /// <summary>
        /// The done view menu lists the same items as the to-do menu.
        /// </summary>
        private void GetDoneMenu()
        {
            menu_task.MenuItems.Clear();
            this.menu_task.MenuItems.Add(m_task);
            this.menu_task.MenuItems.Add(m_span4);
            this.menu_task.MenuItems.Add(m_todo);
            this.menu_task.MenuItems.Add(m_done);
            this.menu_task.MenuItems.Add(m_span2);
            this.menu_task.MenuItems.Add(m_remove);
            this.menu_task.MenuItems.Add(m_unremove);

            m_unremove.Enabled = false;
            if (deletedTask != null)
                m_unremove.Enabled = true;

            m_addtaskbef.Enabled = false;
            m_addtasksub.Enabled = false;
            // Both status items start disabled here, and menu_task_Popup enables reopen when a row
            // is selected.
            m_todo.Enabled = false;
            m_done.Enabled = false;

            menu_menu.MenuItems.Clear();
            menu_menu.MenuItems.Add(m_search);
            menu_menu.MenuItems.Add(m_searchspan);
            menu_menu.MenuItems.Add(m_totask);
            menu_menu.MenuItems.Add(m_totodo);
            menu_menu.MenuItems.Add(m_refresh);
            menu_menu.MenuItems.Add(m_span7);
            menu_menu.MenuItems.Add(m_places);
            menu_menu.MenuItems.Add(m_setting);
            menu_menu.MenuItems.Add(m_span5);
            menu_menu.MenuItems.Add(m_about);
            menu_menu.MenuItems.Add(m_span3);
            menu_menu.MenuItems.Add(m_exit);
        }
        #endregion

        /// <summary>
        /// An undone task with due-time timing and urgency 5 gets "(overdue)" added to its name.
        /// Undone rows are coloured by urgency 1 to 5, and done rows keep the default colour.
        /// </summary>
        private void HangList(ListViewItem lv,Task t)
        {
            string strname;
            // For example, an open task "Pay rent" with duetime timing and urgency 5 is shown as
            // "Pay rent(overdue)".
            if (t.DoneStatus == Task.enuStatus.Todo && t.TmMethod == Task.enuTmMethod.duetime && t.Urgency == 5)
            {
                strname = t.Name + "(overdue)";
            }
            else
            {
                strname = t.Name;
            }
            // Clearing the subitems lets the same ListViewItem be refilled by Refresh without
            // adding extra columns.
            if (lv.SubItems.Count > 0)
                lv.SubItems.Clear();
            lv.Text = strname;
            // The done list has a note column before the date.
            if (formtag == FormTag.done)
                lv.SubItems.Add(t.Note);
            // One-time tasks show "Once". Every other timing method shows BeginTime in its default
            // text form.
            if (t.TmMethod == Task.enuTmMethod.once)
                lv.SubItems.Add("Once");
            else
                lv.SubItems.Add(t.BeginTime.ToString());
            // The Tag keeps the Task, so menu handlers can read it back from the selected row.
            lv.Tag = t;
            // Checked is set only when the list shows check boxes. Every view shown here turns
            // them off.
            if (lv_list.CheckBoxes)
                lv.Checked = t.DoneStatus == Task.enuStatus.Done;

            // Urgency values outside 1 to 5 leave BackColor as it was.
            if (t.DoneStatus == Task.enuStatus.Todo)
            {
                if (t.Urgency == 1)
                {
                    lv.BackColor = Color.White;
                }
                else if (t.Urgency == 2)
                {
                    lv.BackColor = Color.LightGreen;
                }
                else if (t.Urgency == 3)
                {
                    lv.BackColor = Color.LightYellow;
                }
                else if (t.Urgency == 4 || t.Urgency == 5)
                {
                    lv.BackColor = Color.LightPink;
                }
            }

            // The icon is set last, from importance and timing.
            HangeListViewItem(lv, t);
        }

        /// <summary>
        /// The icon index comes from importance (above 3, exactly 3, below 3) and timing. Indices 0
        /// to 2 are for one-time tasks and 3 to 5 for all other timing methods, and they refer to
        /// img_check.
        /// </summary>
        private void HangeListViewItem(ListViewItem lv,Task t)
        {
            //importance high
            if (t.Importance > 3)
            {
                //is interval
                if (t.TmMethod != Task.enuTmMethod.once)
                {
                    // For example, importance 4 with routinely timing gives index 3.
                    lv.ImageIndex = 3;
                }
                //not interval
                else
                {
                    lv.ImageIndex = 0;
                }
            }
            //Importance normal
            else if (t.Importance == 3)
            {
                //is interval
                if (t.TmMethod != Task.enuTmMethod.once)
                {
                    lv.ImageIndex = 4;
                }
                //not interval
                else
                {
                    // For example, importance 3 with once timing gives index 1.
                    lv.ImageIndex = 1;
                }
            }
            //Importance low
            else if (t.Importance < 3)
            {
                //is interval
                if (t.TmMethod != Task.enuTmMethod.once)
                {
                    lv.ImageIndex = 5;
                }
                //not interval
                else
                {
                    lv.ImageIndex = 2;
                }
            }
        }

        /// <summary>
        /// Redraws one row from the Task in its Tag, and the same ListViewItem is kept.
        /// </summary>
        private void Refresh(ListViewItem lv)
        {
            //has the same effect of HangList            
            HangList(lv, (Task)lv.Tag);
        }

        private void LoadTaskResult()
        {
            // Rows are rebuilt from scratch, with a new ListViewItem for each task in
            // taskv.Result.
            lv_list.Items.Clear();
            lv_list.BeginUpdate();
            foreach (Task t in taskv.Result)
            {
                ListViewItem lv = new ListViewItem();
                HangList(lv, t);
                lv_list.Items.Add(lv);
            }
            lv_list.EndUpdate();
        }

        private void cb_filter_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The search image button is shown in the task view. The place handler hides it.
            pic_search.Visible = true;
            // The search text is used only while the box has focus. Otherwise the box holds the
            // "Search" placeholder, which must not be searched for.
            string strntext;
            // While the box is unfocused it shows the placeholder, so an empty search is used.
            if (txt_task.Focused)
                strntext = txt_task.Text;
            else
                strntext = string.Empty;
            //in to task search mode
            if (formtag == FormTag.task || formtag == FormTag.search)
            {
                // With "all methods" and no text the tree is shown. Any text or any method
                // switches to the list and puts the form into search mode.
                if (cb_filter.Text == ConstantValue.cbAllMethod)
                {
                    if (strntext == string.Empty)
                    {
                        // With no filter active, the button shows the search icon and is disabled.
                        this.pic_search.Image = new Bitmap(ConstantValue.AppPath + "icon/search.gif");
                        this.pic_search.Enabled = false;
                        SwichToTask();
                    }
                    else
                    {
                        ListSearchShow();
                        // Search mode is set after the list is shown, so later refreshes take the
                        // search branch.
                        formtag = FormTag.search;
                        // null means any timing method. The manager and TaskView get the same text
                        // and method.
                        viewmanager.Filter(strntext, null);
                        taskv.TaskMethod(strntext, null);
                        LoadTaskResult();
                    }
                }
                else
                {
                    ListSearchShow();
                    formtag = FormTag.search;
                    // Every entry after entry 0 is an EnumName, so the cast holds for any method
                    // chosen.
                    EnumName en = (EnumName)cb_filter.SelectedItem;
                    viewmanager.Filter(strntext, en.EmValue);
                    taskv.TaskMethod(strntext, en.EmValue);
                    LoadTaskResult();
                }
            }

            // Also the Tick handler of inputTimer. Disabling it here makes each pause in typing
            // run a single search.
            if (inputTimer != null)
            {
                inputTimer.Enabled = false;
            }
        }

        private void menu_Exit(object sender, EventArgs e)
        {

            // Close raises Closing, which saves the data before the application exits.
            this.Close();
            Application.Exit();
        }

        #region handler of menu items
        /// <summary>
        /// The task comes from the focused control. If nothing is selected, formTask.task is not
        /// set before the dialog opens.
        /// </summary>
        private void menu_TaskView(object sender, System.EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            FormTask formTask = new FormTask(this);

            //如果是第一个标签页
            if (formtag == FormTag.task || formtag == FormTag.search)
            {
                if (lv_list.Focused)
                {
                    //修改选中记录，数据源为 ListView<tag:id> 或者 ItemList(taskv.Result)<tag:TaskType>
                    if (lv_list.SelectedIndices.Count != 0)
                        formTask.task = (Task)lv_list.Items[lv_list.SelectedIndices[0]].Tag;
                }
                else if (tv_task.Focused)
                {
                    if (tv_task.SelectedNode != null)
                        formTask.task = (Task)tv_task.SelectedNode.Tag;
                }
            }
            else if (formtag == FormTag.todo)
            {
                //显示ListView<id,查询结果可以被查询或排序,而这本身就是待办事项的筛选> 或者 显示ItemList(taskv.Result)
                if (lv_list.SelectedIndices.Count != 0)
                    formTask.task = (Task)lv_list.Items[lv_list.SelectedIndices[0]].Tag;
            }
            else if (formtag == FormTag.done)
            {
                //显示ListView<id;查询结果根据可以被查询或排序,而这本身就是已办事项的筛选。> 或者 显示ItemList(taskv.Result)
                if (lv_list.SelectedIndices.Count != 0)
                    formTask.task = (Task)lv_list.Items[lv_list.SelectedIndices[0]].Tag;
            }
            // The view type is set after the task, and the dialog then changes formType.
            // TaskCancel means nothing changed.
            formTask.formType = FormTask.enuFormType.TaskView;
            formTask.ShowDialog();
            
            //修改后需要重新显示
            if (formTask.formType != FormTask.enuFormType.TaskCancel)
            {
                // In the tree, the node is updated through viewmanager, so only a focused result
                // list is filtered again.
                if (formtag == FormTag.task || formtag == FormTag.search)
                {
                    if (lv_list.Focused)
                    {
                        cb_filter_SelectedIndexChanged(null,EventArgs.Empty);                        
                    }                    
                }
                else if (formtag == FormTag.todo)
                {
                    // The to-do and done views reload through the place handler, so an edited task
                    // can enter or leave the list.
                    cb_place_SelectedValueChanged(null, EventArgs.Empty);
                }
                else if (formtag == FormTag.done)
                {
                    cb_place_SelectedValueChanged(null, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Reopens the selected tasks, then refreshes the view and saves.
        /// </summary>
        private void menu_TaskTodo(object sender, System.EventArgs e)
        {
            // Every selected row is reopened, while in the tree only the selected node is.
            if (formtag == FormTag.task || formtag == FormTag.search)
            {
                if (lv_list.Focused)
                {
                    foreach(int i in lv_list.SelectedIndices)
                    {
                        // UnDone goes through viewmanager, which updates the tree and raises
                        // UpdateItem for the reminders.
                        viewmanager.UnDone((Task)lv_list.Items[i].Tag);
                    }
                    cb_filter_SelectedIndexChanged(null,EventArgs.Empty);
                }
                else if (tv_task.Focused)
                {
                    if (tv_task.SelectedNode == null) return;
                    Task t = (Task)tv_task.SelectedNode.Tag;
                    viewmanager.UnDone(t);
                    // Puts the selection back on the task's node after the change.
                    tv_task.SelectedNode = viewtv.GetNode(t);
                }
            }
            else if (formtag == FormTag.todo)
            {
                foreach (int i in lv_list.SelectedIndices)
                {
                    viewmanager.UnDone((Task)lv_list.Items[i].Tag);
                }
                lv_list.Focus();
            }
            else if (formtag == FormTag.done)
            {
                foreach (int i in lv_list.SelectedIndices)
                {
                    viewmanager.UnDone((Task)lv_list.Items[i].Tag);
                }
                lv_list.Focus();
            }
            // false keeps the tree as it is, and the list views are redrawn from the last result.
            RefreshCurrent(false);
            SaveAllFiles();
        }

        /// <summary>
        /// Marks the selected tasks done, then refreshes the view and saves.
        /// </summary>
        private void menu_TaskDone(object sender, System.EventArgs e)
        {
            
            // Same structure as menu_TaskTodo, with Done(task, true) in place of UnDone.
            if (formtag == FormTag.task || formtag == FormTag.search)
            {
                if (lv_list.Focused)
                {
                    foreach (int i in lv_list.SelectedIndices)
                    {
                        viewmanager.Done((Task)lv_list.Items[i].Tag,true);
                    }
                    cb_filter_SelectedIndexChanged(null, EventArgs.Empty);
                }
                else if (tv_task.Focused)
                {
                    if (tv_task.SelectedNode == null) return;
                    Task t =(Task)tv_task.SelectedNode.Tag;
                    // The node is looked up again after Done, and the selection is set on it.
                    viewmanager.Done(t, true);
                    tv_task.SelectedNode = viewtv.GetNode(t);
                }
            }
            else if (formtag == FormTag.todo)
            {
                foreach (int i in lv_list.SelectedIndices)
                {
                    viewmanager.Done((Task)lv_list.Items[i].Tag,true);
                }
                lv_list.Focus();
            }
            else if (formtag == FormTag.done)
            {
                foreach (int i in lv_list.SelectedIndices)
                {
                    viewmanager.Done((Task)lv_list.Items[i].Tag,true);
                }
                lv_list.Focus();
            }
            RefreshCurrent(false);
            SaveAllFiles();
        }

        /// <summary>
        /// Sets only the undo item. GetTaskMenu and the popup set it in the same way from
        /// deletedTask.
        /// </summary>
        private void SetUnremoveEnable(bool tag)
        {
            m_unremove.Enabled = tag;
        }

        /// <summary>
        /// The removed task is kept as the single undo target, so each removal replaces the one
        /// before it.
        /// </summary>
        private void ConfirmRemoveDialog(Task t)
        {
            DialogResult dr;
            
            // The default button is No, so Enter keeps the task.
            dr=MessageBox.Show("Remove the task \"" + t.Name + "\"?", "Confirm",
		        MessageBoxButtons.YesNo , MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2);
            if (dr == DialogResult.Yes)
            {
                // Removal goes through viewmanager, so the tree and the DeleteItem reminder
                // handler are updated too.
                viewmanager.Remove(t);
                deletedTask = t;
                SetUnremoveEnable(true);
                // Saved after each confirmed removal, so a multi-select removal writes once per
                // task.
                SaveAllFiles();
            }
        }

        /// <summary>
        /// deletedTask is cleared after a restore, so only one undo is possible. The menu item is
        /// then disabled.
        /// </summary>
        private void menu_TaskUnremove(object sender, System.EventArgs e)
        {
            // The restore goes back to viewmanager, which raises its own events for the reminders.
            if (formtag == FormTag.task || formtag == FormTag.search)
            {
                if (lv_list.Focused)
                {
                    if (deletedTask != null)
                    {
                        viewmanager.UnRemove(deletedTask);
                        deletedTask = null;
                        cb_filter_SelectedIndexChanged(null, EventArgs.Empty);
                        // Of the restore branches, only this one calls SaveAllFiles right away.
                        SaveAllFiles();
                    }
                }
                else if (tv_task.Focused)
                {
                    if (deletedTask != null)
                    {
                        viewmanager.UnRemove(deletedTask);
                        deletedTask = null;
                    }
                }
                else
                {
                    if (deletedTask != null)
                    {
                        viewmanager.UnRemove(deletedTask);
                        deletedTask = null;
                    }
                }
            }
            else if (formtag == FormTag.todo)
            {
                if (deletedTask != null)
                {
                    viewmanager.UnRemove(deletedTask);
                    deletedTask = null;
                    // The list is reloaded through the place filter so the restored task can
                    // appear.
                    cb_place_SelectedValueChanged(null, EventArgs.Empty);
                }
            }
            else  if(formtag == FormTag.done)
            {
                if (deletedTask != null)
                {
                    viewmanager.UnRemove(deletedTask);
                    deletedTask = null;
                    cb_place_SelectedValueChanged(null, EventArgs.Empty);
                }
            }
            // deletedTask is null after any restore, so this disables the item then.
            SetUnremoveEnable(deletedTask != null);
        }

        private void menu_TaskRemove(object sender, System.EventArgs e)
        {
            if (formtag == FormTag.task || formtag == FormTag.search)
            {
                if (lv_list.Focused)
                {
                    // Each selected item gets its own confirmation.
                    foreach (int i in lv_list.SelectedIndices)
                    {
                        // Declined rows stay as they are, and each confirmed one replaces
                        // deletedTask.
                        ConfirmRemoveDialog((Task)lv_list.Items[i].Tag);
                    }                    
                }
                else if (tv_task.Focused)
                {
                    if (tv_task.SelectedNode == null) return;
                    ConfirmRemoveDialog((Task)tv_task.SelectedNode.Tag);
                }
            }
            else if (formtag == FormTag.todo)
            {
                foreach (int i in lv_list.SelectedIndices)
                {
                    ConfirmRemoveDialog((Task)lv_list.Items[i].Tag);
                }                
            }
            else if (formtag == FormTag.done)
            {
                foreach (int i in lv_list.SelectedIndices)
                {
                    ConfirmRemoveDialog((Task)lv_list.Items[i].Tag);
                }                
            }
            // Redraws the list views once all selected items have been handled.
            RefreshCurrent(false);            
        }
        #endregion

        private void cb_place_SelectedValueChanged(object sender, System.EventArgs e)
        {
            // The place filter is used in the to-do and done views, which don't use the search
            // image button.
            pic_search.Visible = false;
            if (formtag == FormTag.todo)
            {
                ListTodoShow();
                if (cb_place.Text == ConstantValue.cbAllPlaces)
                {
                    // null means all places.
                    taskv.ToDo(null);
                }
                else
                {
                    taskv.ToDo((Place)cb_place.SelectedItem);
                }
                LoadTaskResult();                
            }
            else if (formtag == FormTag.done)
            {
                ListDoneShow();
                string strntext;
                // The search text narrows the done list only while the box has focus, as in the
                // task search.
                if (txt_task.Focused)
                    strntext = txt_task.Text;
                else
                    strntext = string.Empty;
                if (cb_place.Text == ConstantValue.cbAllPlaces)
                {
                    taskv.Done(strntext, null);
                }
                else
                {
                    taskv.Done(strntext, (Place)cb_place.SelectedItem);
                }

                // Done rows are built here rather than in HangList. They get the note column and
                // an icon, but no urgency colour or overdue suffix.
                lv_list.Items.Clear();
                lv_list.BeginUpdate();
                foreach (Task task in taskv.Result)
                {
                    ListViewItem lvitem = new ListViewItem(task.Name);
                    lvitem.SubItems.Add(task.Note);
                    if (task.TmMethod == Task.enuTmMethod.once)
                        lvitem.SubItems.Add("Once");
                    else
                        lvitem.SubItems.Add(task.BeginTime.ToString());
                    // The Tag keeps the Task for the menu handlers.
                    lvitem.Tag = task;
                    HangeListViewItem(lvitem, task);
                    lv_list.Items.Add(lvitem);
                }
                lv_list.EndUpdate();
            }
        }

        /// <summary>
        /// Checking a node marks its task done and unchecking reopens it.
        /// </summary>
        private void tv_task_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // With no node given, nothing changes.
            if (e.Node == null)
                return;
            if (e.Node.Checked)
            {
                viewmanager.Done((Task)e.Node.Tag, true);
            }
            else
            {
                viewmanager.UnDone((Task)e.Node.Tag);
            }
        }
        #endregion private methods

        /// <summary>
        /// Data is saved whenever the form closes.
        /// </summary>
        private void FormMain_Closing(object sender, CancelEventArgs e)
        {
            // Saving here also covers exits by the Exit menu, since Close raises this event.
            SaveAllFiles();     
        }

        #region save file
        /// <summary>
        /// Places are written only when the list has entries, so an empty list never overwrites the
        /// places file.
        /// </summary>
        public void SaveAllFiles()
        {
            // workingtasks is null until LoadData assigns it, for example when closing during the
            // registration dialog.
            if (workingtasks != null)
                this.workingtasks.SaveToFile("");
            // The list count is read through places.places, the inner collection.
            if (workingtasks != null && workingtasks.places != null && workingtasks.places.places.Count > 0)
                workingtasks.places.SaveToFile("");
        }
        #endregion save file              

        #region private method
        /// <summary>
        /// The four flags map to View, the done item (m_todo), the reopen item (m_done) and Remove,
        /// in that order.
        /// </summary>
        private void SetMenuEnabled(bool task, bool todo, bool done, bool remove)
        {
            m_task.Enabled = task;
            m_todo.Enabled = todo;
            m_done.Enabled = done;
            m_remove.Enabled = remove;
        }

        #region formstyle
        /// <summary>
        /// Hides every filter control, so each view in SetTitle shows only the ones it needs.
        /// </summary>
        private void HideTitle()
        {
            txt_task.Visible = false;
            cb_filter.Visible = false;
            cb_place.Visible = false;
        }

        /// <summary>
        /// The top panel is disabled and its layout suspended while controls are hidden and
        /// re-docked, and it is enabled again at the end.
        /// </summary>
        private void SetTitle()
        {
            // The panel is disabled during the change so no input reaches half-docked controls.
            p_top.Enabled = false;
            p_top.SuspendLayout();
            if (formtag == FormTag.task)
            {
                HideTitle();
                cb_place.Dock = DockStyle.Right;
                txt_task.Visible = true;
                cb_filter.Visible = true;
                // Setting the index raises SelectedIndexChanged, which runs the filter.
                if (cb_filter.Items.Count > 0)
                    cb_filter.SelectedIndex = 0;
            }
            else if (formtag == FormTag.todo)
            {
                HideTitle();
                // In the to-do view the place filter fills the whole bar, since the text box is
                // hidden.
                cb_place.Dock=  DockStyle.Fill ;
                cb_place.Visible = true;
            }
            else if (formtag == FormTag.done)
            {
                HideTitle();
                txt_task.Visible = true;
                // In the done view the text box fills and the place filter sits on the right.
                cb_place.Dock = DockStyle.Right;
                cb_place.Visible = true;
            }
            p_top.ResumeLayout(false);
            p_top.Enabled = true;
        }
        #endregion formstyle          

        #region special event : menu popup,itemCheck,keypress
        /// <summary>
        /// Enables the menu items to fit the current view, focus and selection. Enter calls it too,
        /// before the view dialog is opened.
        /// </summary>
        private void menu_task_Popup(object sender, EventArgs e)
        {
            //menu of moving a task
            SetMoveMenu();
            // SetMoveMenu has already set the move items for the current focus.
            if (formtag == FormTag.task)
            {
                if (lv_list.Focused)
                {
                    // Search results in the task view can't be added to, so both add items are
                    // off.
                    m_addtaskbef.Enabled = false;
                    m_addtasksub.Enabled = false;
                    SetUnremoveEnable(deletedTask != null);
                    if (lv_list.SelectedIndices.Count > 0)
                    {
                        // For example, one selected row gives View, done and Remove, with reopen
                        // off.
                        SetMenuEnabled(true, true, false,true);
                    }
                    else
                    {
                        SetMenuEnabled(false, false, false, false);
                    }
                }
                else if (tv_task.Focused)
                {
                    // In the overtime state no new tasks may be added.
                    if (virsion == Virsion.overtime)
                    {
                        m_addtasksub.Enabled = false;
                        m_addtaskbef.Enabled = false;
                    }
                    else
                    {
                        m_addtasksub.Enabled = true;
                        m_addtaskbef.Enabled = true;
                    }
                    SetUnremoveEnable(deletedTask != null);
                    if (tv_task.SelectedNode != null)
                    {
                        Task t = tv_task.SelectedNode.Tag as Task;
                        // Open tasks can be marked done. Any other status, or a Tag that is not a
                        // Task, gets reopen.
                        if (t != null && t.DoneStatus == Task.enuStatus.Todo)
                        {
                            SetMenuEnabled(true, true, false, true);
                        }
                        else
                        {
                            SetMenuEnabled(true, false, true, true);
                        }
                    }
                    else
                    {
                        SetMenuEnabled(false, false, false, false);
                    }
                }
                else
                {
                    // With nothing focused, adding stays possible but every item that needs a
                    // selection is off.
                    if (virsion == Virsion.overtime)
                    {
                        m_addtasksub.Enabled = false;
                        m_addtaskbef.Enabled = false;
                    }
                    else
                    {
                        m_addtasksub.Enabled = true;
                        m_addtaskbef.Enabled = true;
                    }
                    SetMenuEnabled(false, false, false, false);
                }
            }
            else if (formtag == FormTag.todo)
            {
                // The to-do view allows View, done and Remove for a selection.
                SetUnremoveEnable(deletedTask != null);
                if (lv_list.SelectedIndices.Count <= 0)
                {
                    SetMenuEnabled(false, false, false, false);
                }
                else
                {
                    SetMenuEnabled(true, true, false, true);
                }
            }
            else if (formtag == FormTag.done)
            {
                SetUnremoveEnable(deletedTask != null);
                if (lv_list.SelectedIndices.Count <= 0)
                {
                    SetMenuEnabled(false, false, false,false);
                }
                else
                {
                    // The done view allows View, reopen and Remove for a selection.
                    SetMenuEnabled(true, false, true, true);
                }                
            }
            else 
            {
                // This branch covers the search view, which allows only View and Remove.
                SetUnremoveEnable(deletedTask != null);
                if (lv_list.SelectedIndices.Count <= 0)
                {
                    SetMenuEnabled(false, false, false, false);
                }
                else
                {
                    SetMenuEnabled(true, false, false, true);
                }
            }        
        }

        /// <summary>
        /// ItemCheck is raised before the check state changes, so Checked still holds the old value
        /// here. A checked item is therefore being unchecked and goes back to undone, and an
        /// unchecked one is being marked done.
        /// </summary>
        private void lv_list_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // A negative index names no item, so nothing changes.
            if (e.Index < 0)
                return;
            if (lv_list.Items[e.Index].Checked)
            {
                viewmanager.UnDone((Task)lv_list.Items[e.Index].Tag);
            }
            else
            {
                // Done goes through viewmanager, as in the tree's AfterCheck.
                viewmanager.Done((Task)lv_list.Items[e.Index].Tag,true);
            }
        }

        /// <summary>
        /// Every key press restarts the timer, so the search runs only after typing pauses for
        /// InputTimerInterval.
        /// </summary>
        private void txt_task_KeyPress(object sender, KeyPressEventArgs e)
        {
            // The interval is read again on each key press, so the current value always applies.
            inputTimer.Interval = ConstantValue.InputTimerInterval;
            inputTimer.Enabled = false;
            // Turning the timer off and on restarts its count from zero.
            inputTimer.Enabled = true;
        }
 
        /// <summary>
        /// Resets the search bar. The filter handler is detached while the index is set to 0 so
        /// this reset does not start a new search, then it is reattached.
        /// </summary>
        private void pic_search_Click(object sender, EventArgs e)
        {
            // Puts back the grey "Search" placeholder text.
            this.txt_task_LostFocus(null,EventArgs.Empty);
            // Loaded from the app folder, like the cancel image.
            this.pic_search.Image = new Bitmap(ConstantValue.AppPath + "icon/search.gif");
            this.pic_search.Enabled = false;
            cb_filter.SelectedIndexChanged -= new EventHandler(cb_filter_SelectedIndexChanged);
            cb_filter.SelectedIndex = 0;
            cb_filter.SelectedIndexChanged += new EventHandler(cb_filter_SelectedIndexChanged);
            cb_filter.Enabled = true;
            // Focus goes back to the tree only if it is the visible control.
            if (tv_task.Visible)
            {
                tv_task.Focus();
            }
        }

        private void txt_task_LostFocus(object sender, EventArgs e)
        {
            // Restores the placeholder, which is why the filters read Text only while the box has
            // focus.
            this.txt_task.ForeColor = Color.LightGray;
            this.txt_task.Text = "Search";            
        }

        /// <summary>
        /// Clears the placeholder so the user types into an empty box.
        /// </summary>
        private void txt_task_GotFocus(object sender, EventArgs e)
        {
            // Black text marks real input, as opposed to the grey placeholder.
            this.txt_task.ForeColor = Color.Black;
            this.txt_task.Text = "";
        }

        private void FormMain_Activated(object sender, EventArgs e)
        {
            // Each time the window is activated, focus goes back to the tree or list for the
            // current view.
            FocusToBack();
        }

        #endregion special event
        #endregion private method

        #region keyboard events

        #region KeyDown of the Whole Form
        private void FormMain_KeyDown_1(object sender, KeyEventArgs e)
        {
            // KeyPreview is set, so the form sees these keys before the focused control.
            if (e.KeyCode == Keys.Up)
            {
                if (tv_task.Focused)
                {
                    if (p_top.Visible)
                    {
                        // Up from the first tree node, or from an empty tree, moves focus to the
                        // search box.
                        if (tv_task.Nodes.Count == 0 || (tv_task.Nodes.Count > 0 && tv_task.SelectedNode == tv_task.Nodes[0]))
                            txt_task.Focus();
                    }
                    else
                        FocusToBack();
                }
                // The list checks the place filter first and then the text box. When both are
                // visible, as in the done view, focus ends in the text box.
                if (lv_list.Focused)
                {
                    if (cb_place.Visible)
                    {
                        // Up moves up only from an empty list or from the first row.
                        if (lv_list.Items.Count == 0 || (lv_list.Items.Count > 0 && lv_list.SelectedIndices.Count > 0 && lv_list.SelectedIndices[0] == 0))
                            cb_place.Focus();
                    }
                    else
                        FocusToBack();
                    if (txt_task.Visible)
                    {
                        if (lv_list.Items.Count == 0 || (lv_list.Items.Count > 0 && lv_list.SelectedIndices.Count > 0 && lv_list.SelectedIndices[0] == 0))
                            txt_task.Focus();
                    }
                    else
                        FocusToBack();
                }
            }
            // Down always returns focus to the tree or list, which also leaves the search bar.
            if (e.KeyCode == Keys.Down)
                FocusToBack();
            // Left and right collapse and expand the selected node while the tree has focus.
            if (e.KeyCode == Keys.Left)    
            {
                if (tv_task.Focused && tv_task.SelectedNode != null)
                    tv_task.SelectedNode.Collapse();
            }
            if (e.KeyCode == Keys.Right)
            {
                if (tv_task.Focused && tv_task.SelectedNode != null)
                    tv_task.SelectedNode.Expand();
            }
            // The popup handler runs first so that m_task.Enabled matches the current selection.
            if (e.KeyCode == Keys.Return)   
            {
                menu_task_Popup(null, EventArgs.Empty);
                // View opens only when the popup logic allows it for the current selection.
                if (m_task.Enabled)
                {
                    menu_TaskView(null, EventArgs.Empty);                    
                }					                
            }
            // Keys 1 to 4 change the list view style.
            if (e.KeyCode == Keys.D1)
            {
                // These keys change the list style in every view, whichever control has focus.
                this.lv_list.View = View.SmallIcon;
            }
            if (e.KeyCode == Keys.D2)
            {
                this.lv_list.View = View.List;
            }
            if (e.KeyCode == Keys.D3)
            {
                this.lv_list.View = View.Details;
            }
            if (e.KeyCode == Keys.D4)
            {
                this.lv_list.View = View.LargeIcon;
            }
        }
        #endregion KeyDown of the Whole Form
        #endregion keyboard events

        /// <summary>
        /// Updates the newly selected node from its task.
        /// </summary>
        private void tv_task_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Reads the selection from the tree held by viewtv and redraws that node.
            if (viewtv.treeView.SelectedNode != null)
                viewtv.Refresh(viewtv.treeView.SelectedNode);
        }

        private void lv_list_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only the first selected row is redrawn, from its Task in the Tag.
            if (lv_list.SelectedIndices.Count > 0)
                Refresh(lv_list.Items[lv_list.SelectedIndices[0]]);
        }

        
    }
}
