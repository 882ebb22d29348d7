/*
 * Edits the shared ConstantValue settings through combo boxes and check boxes, and scrolls its
 * content panel so a focused control stays in view. On Load the form adds the extra menu items,
 * fills the unit and value lists, selects the current values, then lays out. ReSize stretches
 * every row to the width of p_back and resets the scrollbar. Every hooked control inside p_back
 * runs SetPos on focus, which moves p_back and the scrollbar together. Closing the form by any
 * route writes the values back and saves them, and Closed shows the parent form again.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Evravel.ToDoList;

namespace TodoList_for_SP
{
    public partial class FormSettings : Form
    {
        /// <summary>
        /// Taken from the parent form; SaveSettings and SetDefault call Save and LoadDefault on it.
        /// </summary>
        private Setting settings;
        FormMain parentForm;

        public FormSettings(FormMain f)
        {
            // InitGetFocus must run after InitializeComponent, because it walks the child controls
            // of p_back that InitializeComponent creates.
            InitializeComponent();
            this.parentForm = f;
            this.settings = f.settings;
            InitGetFocus(this.p_back);
        }

        /// <summary>
        /// Layout is suspended so the rows are widened without a relayout after each one. In
        /// p_remind and p_inteval the value combo is docked Fill, so it takes whatever width is
        /// left after the 10 px left pad and the 17, 73 and 10 px right-docked parts.
        /// </summary>
        private void ReSize()
        {
            SuspendLayout();
            p_back.SuspendLayout();

            InitReSize();
            p_settings.Width = p_back.Width;
            panel6.Width = p_back.Width;
            lb_remind.Width = p_back.Width;
            p_remind.Width = p_back.Width;
            panel2.Width = p_back.Width;
            lb_inteval.Width = p_back.Width;
            p_inteval.Width = p_back.Width;
            lb_factor.Width = p_back.Width;
            cb_factor.Width = p_back.Width;
            lb_notify.Width = p_back.Width;
            p_notify.Width = p_back.Width;

            p_back.ResumeLayout(true);
            ResumeLayout(true);
        }

        /// <summary>
        /// Every resize returns the view to the top, so any scroll position from SetPos is lost.
        /// </summary>
        public void InitReSize()
        {
            p_back.Width = ClientSize.Width - vScrollBar1.Width;
            vScrollBar1.Height = ClientSize.Height;
            vScrollBar1.Left = ClientSize.Width - vScrollBar1.Width;
            vScrollBar1.Top = 0;
            vScrollBar1.Minimum = 0;
            // The scroll range is the height of p_back that does not fit on screen, and 0 when the
            // form is taller than p_back.
            vScrollBar1.Maximum = Math.Max(p_back.Height - ClientSize.Height, 0);
            // The scrollbar and p_back are both reset to the top.
            vScrollBar1.Value = 0;
            p_back.Top = 0;
        }

        /// <summary>
        /// Scrolls so the focused control's top sits 10 px above the middle of the form. With
        /// ClientSize.Height 180, middle is 80. For cb_intervalunit, top is 93 and offset is 13, so
        /// p_back.Top becomes -13. For chk_notification, top is 155, offset is 75 and bottom is
        /// 255, which is more than 225, so p_back is pinned at -(225-180) = -45.
        /// </summary>
        public void SetPos(object sender, EventArgs e)
        {
            Control c = (Control)sender;

            int middle = (this.ClientSize.Height >> 1) - 10;
            int top = GetPositionTop(c);
            // offset is the scroll offset that would place the control at middle. bottom is the
            // bottom of the view at that offset.
            int offset = top - middle;
            int bottom = offset + this.ClientSize.Height;

            // A control near the top would need a negative offset, so the view stays at the top
            // instead.
            if (offset < 0)
            {
                p_back.Top = 0;
                vScrollBar1.Value = p_back.Top;
                return;
            }
            // Scrolling that far would show space past the end of p_back, so p_back is pinned so
            // that its bottom edge meets the form's bottom edge, or at the top when it all fits.
            if (bottom > p_back.Height)
            {
                p_back.Top = -Math.Max(p_back.Height - this.ClientSize.Height, 0);
                vScrollBar1.Value = -p_back.Top;
                return;
            }
            p_back.Top = -offset;
            vScrollBar1.Value = offset;
        }

        /// <summary>
        /// Hooks only the listed control types and recurses into any control that has children.
        /// This reaches the combos nested in p_remind and p_inteval; labels and panels get no
        /// handler.
        /// </summary>
        public void InitGetFocus(Control control)
        {
            foreach (Control c in control.Controls)
            {
                if (c is TextBox) c.GotFocus += new EventHandler(SetPos);
                if (c is DateTimePicker) c.GotFocus += new EventHandler(SetPos);
                if (c is CheckBox) c.GotFocus += new EventHandler(SetPos);
                if (c is ComboBox) c.GotFocus += new EventHandler(SetPos);
                if (c is ListBox) c.GotFocus += new EventHandler(SetPos);
                if (c is ListView) c.GotFocus += new EventHandler(SetPos);
                if (c is TreeView) c.GotFocus += new EventHandler(SetPos);
                if (c.Controls.Count > 0) InitGetFocus(c);
            }
        }

        /// <summary>
        /// Accumulator shared by GetPositionTop and GetPosition. It is reset at the start of each
        /// GetPositionTop call.
        /// </summary>
        private int positiontop;

        public int GetPositionTop(Control control)
        {
            positiontop = 0;
            GetPosition(control);
            return positiontop;
        }

        /// <summary>
        /// Adds the Top of the control and of each ancestor, stopping after the ancestor whose
        /// parent is p_back. For example, cb_remindunit gives 0 + 46 = 46. The control must be
        /// inside p_back: otherwise the walk reaches a null Parent and throws.
        /// </summary>
        public void GetPosition(Control control)
        {
            if (control.Parent != p_back)
            {
                positiontop += control.Top;
                GetPosition(control.Parent);
            }
            else positiontop += control.Top;
        }

        private void FormSettings_Closed(object sender, EventArgs e)
        {
            parentForm.Show();
        }

        /// <summary>
        /// Each value list holds 1 to 10. The factor list holds nine importance:urgency pairs.
        /// </summary>
        private void LoadData()
        {
            this.cb_intevalvalue.BeginUpdate();
            ComboBoxString2Int.AddToComboBoxList(this.cb_intevalvalue.Items, "1,2,3,4,5,6,7,8,9,10", 1);
            this.cb_intevalvalue.EndUpdate();

            this.cb_remind.BeginUpdate();
            ComboBoxString2Int.AddToComboBoxList(this.cb_remind.Items, "1,2,3,4,5,6,7,8,9,10", 1);
            this.cb_remind.EndUpdate();

            this.cb_factor.BeginUpdate();
            ComboBoxString2Int.AddToComboBoxList(this.cb_factor.Items, "Importance:Urgency 1:9,Importance:Urgency 2:8,Importance:Urgency 3:7,Importance:Urgency 4:6,Importance:Urgency 5:5,Importance:Urgency 6:4,Importance:Urgency 7:3,Importance:Urgency 8:2,Importance:Urgency 9:1", 1);
            this.cb_factor.EndUpdate();
        }

        /// <summary>
        /// The unit and value lists are filled before LoadSettings, because LoadSettings selects
        /// items in them. ReSize comes last, once all content is in place.
        /// </summary>
        private void FormSettings_Load(object sender, EventArgs e)
        {
            m_default = new MenuItem();
            m_default.Text = "Set Default";
            m_default.Click += new EventHandler(m_default_Click);

            m_close = new MenuItem();
            m_close.Text = "Close";
            m_close.Click += new EventHandler(m_close_Click);

            m_span = new MenuItem();
            m_span.Text = "-";

            m_menu.MenuItems.Add(m_default);
            m_menu.MenuItems.Add(m_span);
            m_menu.MenuItems.Add(m_close);

            this.cb_intervalunit.Items.Clear();
            this.cb_remindunit.Items.Clear();
            this.cb_intervalunit.BeginUpdate();
            EnumName.AddToComboBoxList(this.cb_intervalunit.Items,
                typeof(Task.enuTimeUnit),
                "Day,Day(s),Hour,Hour(s),Minute,Minute(s),Month,Month(s),Week,Week(s),Year,Year(s)");
            this.cb_intervalunit.EndUpdate();

            this.cb_remindunit.BeginUpdate();
            // The remind unit list offers fewer units than the interval list: it has no Month or
            // Year entries.
            EnumName.AddToComboBoxList(this.cb_remindunit.Items,
                typeof(Task.enuTimeUnit),
                "Day,Days(s),Hour,Hour(s),Minute,Minute(s),Week,Week(s)");
            this.cb_remindunit.EndUpdate();

            LoadData();
            LoadSettings();

            ReSize();
        }

        private void m_close_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Reads the current ConstantValue fields, so after a successful LoadDefault it shows the
        /// default values.
        /// </summary>
        private void LoadSettings()
        {
            ComboBoxString2Int.SelectItem(this.cb_intevalvalue, ConstantValue.ctTmIntervalValue);
            ComboBoxString2Int.SelectItem(this.cb_remind, ConstantValue.ctRemindValue);
            EnumName.ComboBoxSelectTheItem(this.cb_intervalunit, typeof(Task.enuTimeUnit), ConstantValue.ctTmIntervalUnit);
            EnumName.ComboBoxSelectTheItem(this.cb_remindunit, typeof(Task.enuTimeUnit), ConstantValue.ctRemindUnit);
            ComboBoxString2Int.SelectItem(this.cb_factor, ConstantValue.FactorImpotant);
            this.chk_playsound.Checked = ConstantValue.NotifyByRing;
            this.chk_notification.Checked = ConstantValue.Notification;
        }

        private void m_save_Click(object sender, EventArgs e)
        {
            SaveSettings();
            Close();
        }

        private void m_default_Click(object sender, EventArgs e)
        {
            SetDefault();
        }

        /// <summary>
        /// Each combo box must have a selection. A null SelectedItem would throw on the cast or on
        /// member access.
        /// </summary>
        private void SaveSettings()
        {
            //Gan gia tri cho constant
            ConstantValue.ctRemindUnit = (Task.enuTimeUnit)((EnumName)this.cb_remindunit.SelectedItem).EmValue;
            ConstantValue.ctRemindValue = ((ComboBoxString2Int)(this.cb_remind.SelectedItem)).No;

            ConstantValue.ctTmIntervalUnit = (Task.enuTimeUnit)((EnumName)this.cb_intervalunit.SelectedItem).EmValue;
            ConstantValue.ctTmIntervalValue = ((ComboBoxString2Int)(this.cb_intevalvalue.SelectedItem)).No;

            ConstantValue.FactorImpotant = ((ComboBoxString2Int)(this.cb_factor.SelectedItem)).No;
            // Urgency is the complement of importance out of 10. For example, item number 3 stores
            // FactorImpotant 3 and FactorUrgency 7.
            ConstantValue.FactorUrgency = 10 - ((ComboBoxString2Int)(this.cb_factor.SelectedItem)).No;

            ConstantValue.Notification = this.chk_notification.Checked;
            ConstantValue.NotifyByRing = this.chk_playsound.Checked;

            //Ghi lai settings
            this.settings.Save("");
        }

        /// <summary>
        /// The menu item is disabled while the defaults load and is re-enabled afterwards, whether
        /// or not loading succeeded.
        /// </summary>
        private void SetDefault()
        {
            m_default.Enabled = false;
            if (this.settings.LoadDefault())
                LoadSettings();
            else MessageBox.Show("Can not Open " + ConstantValue.AppPath + "DefaultSettings.bak", "File not found", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
            m_default.Enabled = true;
        }

        /// <summary>
        /// Runs on every close, so the values are saved when the Close item or the window is used.
        /// Save reaches this handler through Close, so it saves a second time.
        /// </summary>
        private void FormSettings_Closing(object sender, CancelEventArgs e)
        {
            SaveSettings();
        }

        /// <summary>
        /// Each resize relays out the rows and resets the scroll position.
        /// </summary>
        private void FormSettings_Resize(object sender, System.EventArgs e)
        {
            ReSize();
        }
    }
}
