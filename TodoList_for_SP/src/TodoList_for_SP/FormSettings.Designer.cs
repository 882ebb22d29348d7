namespace TodoList_for_SP
{
    partial class FormSettings
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.MainMenu mainMenu;
        private System.Windows.Forms.MenuItem m_save;
        private System.Windows.Forms.MenuItem m_menu;
        private System.Windows.Forms.VScrollBar vScrollBar1;
        private System.Windows.Forms.Panel p_back;
        private System.Windows.Forms.Panel p_notify;
        private System.Windows.Forms.CheckBox chk_playsound;
        private System.Windows.Forms.CheckBox chk_notification;
        private System.Windows.Forms.Label lb_notify;
        private System.Windows.Forms.ComboBox cb_factor;
        private System.Windows.Forms.Label lb_factor;
        private System.Windows.Forms.Panel p_inteval;
        private System.Windows.Forms.ComboBox cb_intevalvalue;
        private System.Windows.Forms.Panel panel9;
        private System.Windows.Forms.ComboBox cb_intervalunit;
        private System.Windows.Forms.Panel panel10;
        private System.Windows.Forms.Panel panel8;
        private System.Windows.Forms.Label lb_inteval;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel p_remind;
        private System.Windows.Forms.ComboBox cb_remind;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.ComboBox cb_remindunit;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Panel panel11;
        private System.Windows.Forms.Label lb_remind;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.Panel p_settings;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.MenuItem m_default;
        private System.Windows.Forms.MenuItem m_close;
        private System.Windows.Forms.MenuItem m_span;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.m_save = new System.Windows.Forms.MenuItem();
            this.m_menu = new System.Windows.Forms.MenuItem();
            this.vScrollBar1 = new System.Windows.Forms.VScrollBar();
            this.p_back = new System.Windows.Forms.Panel();
            this.p_settings = new System.Windows.Forms.Panel();
            this.label7 = new System.Windows.Forms.Label();
            this.panel6 = new System.Windows.Forms.Panel();
            this.lb_remind = new System.Windows.Forms.Label();
            this.p_remind = new System.Windows.Forms.Panel();
            this.cb_remind = new System.Windows.Forms.ComboBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.cb_remindunit = new System.Windows.Forms.ComboBox();
            this.panel5 = new System.Windows.Forms.Panel();
            this.panel11 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lb_inteval = new System.Windows.Forms.Label();
            this.p_inteval = new System.Windows.Forms.Panel();
            this.cb_intevalvalue = new System.Windows.Forms.ComboBox();
            this.panel9 = new System.Windows.Forms.Panel();
            this.cb_intervalunit = new System.Windows.Forms.ComboBox();
            this.panel10 = new System.Windows.Forms.Panel();
            this.panel8 = new System.Windows.Forms.Panel();
            this.lb_factor = new System.Windows.Forms.Label();
            this.cb_factor = new System.Windows.Forms.ComboBox();
            this.lb_notify = new System.Windows.Forms.Label();
            this.p_notify = new System.Windows.Forms.Panel();
            this.chk_playsound = new System.Windows.Forms.CheckBox();
            this.chk_notification = new System.Windows.Forms.CheckBox();
            this.p_back.SuspendLayout();
            this.p_settings.SuspendLayout();
            this.p_remind.SuspendLayout();
            this.p_inteval.SuspendLayout();
            this.p_notify.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.Add(this.m_save);
            this.mainMenu.MenuItems.Add(this.m_menu);
            // 
            // m_save
            // 
            this.m_save.Text = "Save";
            this.m_save.Click += new System.EventHandler(this.m_save_Click);
            // 
            // m_menu
            // 
            this.m_menu.Text = "Menu";
            // 
            // vScrollBar1
            // 
            this.vScrollBar1.Location = new System.Drawing.Point(170, 0);
            this.vScrollBar1.Name = "vScrollBar1";
            this.vScrollBar1.Size = new System.Drawing.Size(6, 100);
            this.vScrollBar1.TabIndex = 1;
            // 
            // p_back
            // 
            this.p_back.Controls.Add(this.p_settings);
            this.p_back.Controls.Add(this.panel6);
            this.p_back.Controls.Add(this.lb_remind);
            this.p_back.Controls.Add(this.p_remind);
            this.p_back.Controls.Add(this.panel2);
            this.p_back.Controls.Add(this.lb_inteval);
            this.p_back.Controls.Add(this.p_inteval);
            this.p_back.Controls.Add(this.lb_factor);
            this.p_back.Controls.Add(this.cb_factor);
            this.p_back.Controls.Add(this.lb_notify);
            this.p_back.Controls.Add(this.p_notify);
            this.p_back.Location = new System.Drawing.Point(0, 0);
            this.p_back.Name = "p_back";
            this.p_back.Size = new System.Drawing.Size(191, 225);
            // 
            // p_settings
            // 
            this.p_settings.Controls.Add(this.label7);
            this.p_settings.Location = new System.Drawing.Point(0, 0);
            this.p_settings.Name = "p_settings";
            this.p_settings.Size = new System.Drawing.Size(167, 19);
            // 
            // label7
            // 
            this.label7.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.label7.ForeColor = System.Drawing.Color.Teal;
            this.label7.Location = new System.Drawing.Point(-1, 3);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(105, 15);
            this.label7.Text = "  Settings";
            // 
            // panel6
            // 
            this.panel6.Location = new System.Drawing.Point(0, 19);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(167, 10);
            // 
            // lb_remind
            // 
            this.lb_remind.Font = new System.Drawing.Font("Nina", 8F, System.Drawing.FontStyle.Bold);
            this.lb_remind.Location = new System.Drawing.Point(0, 29);
            this.lb_remind.Name = "lb_remind";
            this.lb_remind.Size = new System.Drawing.Size(167, 17);
            this.lb_remind.Text = "Remind Time:";
            // 
            // p_remind
            // 
            this.p_remind.Controls.Add(this.cb_remind);
            this.p_remind.Controls.Add(this.panel3);
            this.p_remind.Controls.Add(this.cb_remindunit);
            this.p_remind.Controls.Add(this.panel5);
            this.p_remind.Controls.Add(this.panel11);
            this.p_remind.Location = new System.Drawing.Point(0, 46);
            this.p_remind.Name = "p_remind";
            this.p_remind.Size = new System.Drawing.Size(167, 20);
            // 
            // cb_remind
            // 
            this.cb_remind.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cb_remind.Location = new System.Drawing.Point(10, 0);
            this.cb_remind.Name = "cb_remind";
            this.cb_remind.Size = new System.Drawing.Size(57, 20);
            this.cb_remind.TabIndex = 0;
            // 
            // panel3
            // 
            this.panel3.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel3.Location = new System.Drawing.Point(67, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(17, 20);
            // 
            // cb_remindunit
            // 
            this.cb_remindunit.Dock = System.Windows.Forms.DockStyle.Right;
            this.cb_remindunit.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.cb_remindunit.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.cb_remindunit.Location = new System.Drawing.Point(84, 0);
            this.cb_remindunit.Name = "cb_remindunit";
            this.cb_remindunit.Size = new System.Drawing.Size(73, 21);
            this.cb_remindunit.TabIndex = 0;
            // 
            // panel5
            // 
            this.panel5.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel5.Location = new System.Drawing.Point(157, 0);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(10, 20);
            // 
            // panel11
            // 
            this.panel11.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel11.Location = new System.Drawing.Point(0, 0);
            this.panel11.Name = "panel11";
            this.panel11.Size = new System.Drawing.Size(10, 20);
            // 
            // panel2
            // 
            this.panel2.Location = new System.Drawing.Point(0, 66);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(167, 10);
            // 
            // lb_inteval
            // 
            this.lb_inteval.Font = new System.Drawing.Font("Nina", 8F, System.Drawing.FontStyle.Bold);
            this.lb_inteval.Location = new System.Drawing.Point(0, 76);
            this.lb_inteval.Name = "lb_inteval";
            this.lb_inteval.Size = new System.Drawing.Size(167, 17);
            this.lb_inteval.Text = "Inteval time";
            // 
            // p_inteval
            // 
            this.p_inteval.Controls.Add(this.cb_intevalvalue);
            this.p_inteval.Controls.Add(this.panel9);
            this.p_inteval.Controls.Add(this.cb_intervalunit);
            this.p_inteval.Controls.Add(this.panel10);
            this.p_inteval.Controls.Add(this.panel8);
            this.p_inteval.Location = new System.Drawing.Point(0, 93);
            this.p_inteval.Name = "p_inteval";
            this.p_inteval.Size = new System.Drawing.Size(167, 20);
            // 
            // cb_intevalvalue
            // 
            this.cb_intevalvalue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cb_intevalvalue.Location = new System.Drawing.Point(10, 0);
            this.cb_intevalvalue.Name = "cb_intevalvalue";
            this.cb_intevalvalue.Size = new System.Drawing.Size(57, 20);
            this.cb_intevalvalue.TabIndex = 0;
            // 
            // panel9
            // 
            this.panel9.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel9.Location = new System.Drawing.Point(67, 0);
            this.panel9.Name = "panel9";
            this.panel9.Size = new System.Drawing.Size(17, 20);
            // 
            // cb_intervalunit
            // 
            this.cb_intervalunit.Dock = System.Windows.Forms.DockStyle.Right;
            this.cb_intervalunit.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.cb_intervalunit.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.cb_intervalunit.Location = new System.Drawing.Point(84, 0);
            this.cb_intervalunit.Name = "cb_intervalunit";
            this.cb_intervalunit.Size = new System.Drawing.Size(73, 21);
            this.cb_intervalunit.TabIndex = 1;
            // 
            // panel10
            // 
            this.panel10.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel10.Location = new System.Drawing.Point(157, 0);
            this.panel10.Name = "panel10";
            this.panel10.Size = new System.Drawing.Size(10, 20);
            // 
            // panel8
            // 
            this.panel8.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel8.Location = new System.Drawing.Point(0, 0);
            this.panel8.Name = "panel8";
            this.panel8.Size = new System.Drawing.Size(10, 20);
            // 
            // lb_factor
            // 
            this.lb_factor.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.lb_factor.Location = new System.Drawing.Point(-1, 185);
            this.lb_factor.Name = "lb_factor";
            this.lb_factor.Size = new System.Drawing.Size(167, 17);
            this.lb_factor.Text = "Factor of Impotant and Urgency";
            // 
            // cb_factor
            // 
            this.cb_factor.Location = new System.Drawing.Point(-1, 202);
            this.cb_factor.Name = "cb_factor";
            this.cb_factor.Size = new System.Drawing.Size(167, 20);
            this.cb_factor.TabIndex = 18;
            // 
            // lb_notify
            // 
            this.lb_notify.Font = new System.Drawing.Font("Nina", 8F, System.Drawing.FontStyle.Bold);
            this.lb_notify.Location = new System.Drawing.Point(0, 117);
            this.lb_notify.Name = "lb_notify";
            this.lb_notify.Size = new System.Drawing.Size(167, 16);
            this.lb_notify.Text = "Notify:";
            // 
            // p_notify
            // 
            this.p_notify.Controls.Add(this.chk_playsound);
            this.p_notify.Controls.Add(this.chk_notification);
            this.p_notify.Location = new System.Drawing.Point(0, 133);
            this.p_notify.Name = "p_notify";
            this.p_notify.Size = new System.Drawing.Size(167, 49);
            // 
            // chk_playsound
            // 
            this.chk_playsound.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.chk_playsound.Location = new System.Drawing.Point(10, 3);
            this.chk_playsound.Name = "chk_playsound";
            this.chk_playsound.Size = new System.Drawing.Size(155, 15);
            this.chk_playsound.TabIndex = 0;
            this.chk_playsound.Text = "Play Sound";
            // 
            // chk_notification
            // 
            this.chk_notification.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.chk_notification.Location = new System.Drawing.Point(10, 22);
            this.chk_notification.Name = "chk_notification";
            this.chk_notification.Size = new System.Drawing.Size(155, 20);
            this.chk_notification.TabIndex = 1;
            this.chk_notification.Text = "Notification";
            // 
            // FormSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(176, 180);
            this.Controls.Add(this.p_back);
            this.Controls.Add(this.vScrollBar1);
            this.Menu = this.mainMenu;
            this.Name = "FormSettings";
            this.Text = "FormSettings";
            this.Closed += new System.EventHandler(this.FormSettings_Closed);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormSettings_Closing);
            this.Resize += new System.EventHandler(this.FormSettings_Resize);
            this.Load += new System.EventHandler(this.FormSettings_Load);
            this.p_back.ResumeLayout(false);
            this.p_settings.ResumeLayout(false);
            this.p_remind.ResumeLayout(false);
            this.p_inteval.ResumeLayout(false);
            this.p_notify.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
