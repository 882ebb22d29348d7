using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Evravel.ToDoList;

namespace TodoList_for_SP
{
	public class FormReg : Form
	{
		private MainMenu mainMenu1;
		private LinkLabel linkLabel1;
		private Label label9;
		private Label lb_overtime;
		private Label label5;
		private PictureBox pictureBox1;
		private MenuItem menuItem1;
		private MenuItem menuItem2;
		private TextBox textBox1;
		private Label label2;
		#region 成员变量
		/// <summary>
		/// FormReg_Load fills {0} with the number of days to display, either overtimedays or
		/// overtimedays minus the elapsed days.
		/// </summary>
		const string tipthis = "The trial period is 30 days and {0} day(s) remain.";
		const string msgovertime = "The trial period has ended. Further use requires registration.";
		/// <summary>
		/// Trial length in days, used for the label text and as the cutoff in CheckExeRegTime.
		/// </summary>
		const int overtimedays = 30;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// The calling form: it is shown again on close, and when it is a FormMain or a FormAbout
		/// it leads Register to the code validator.
		/// </summary>
		private Form form;
		/// <summary>
		/// Set by textBox1_TextChanged; true while the code box has text, which makes menuItem1
		/// register instead of starting the trial.
		/// </summary>
		private bool menureg = false;
		/// <summary>
		/// When true, quitting or closing without registering sets closetag on a FormMain caller.
		/// </summary>
		private bool MainClose;
		/// <summary>
		/// Only the Try path and a successful Register set this, so FormReg_Closing can tell those
		/// closes from a plain quit.
		/// </summary>
		private bool canclose = false;
		#endregion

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormReg));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			this.label9 = new System.Windows.Forms.Label();
			this.lb_overtime = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			this.mainMenu1.MenuItems.Add(this.menuItem2);
			// 
			// menuItem1
			// 
			this.menuItem1.Text = "Try";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Text = "Quit";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// linkLabel1
			// 
			this.linkLabel1.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline);
			this.linkLabel1.ForeColor = System.Drawing.Color.MediumBlue;
			this.linkLabel1.Location = new System.Drawing.Point(3, 107);
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.Size = new System.Drawing.Size(170, 16);
			this.linkLabel1.TabIndex = 26;
			this.linkLabel1.Text = "www.evravel.example";
			this.linkLabel1.Click += new System.EventHandler(this.linkLabel1_Click_1);
			// 
			// label9
			// 
			this.label9.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Bold);
			this.label9.ForeColor = System.Drawing.SystemColors.ActiveBorder;
			this.label9.Location = new System.Drawing.Point(3, 159);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(170, 16);
			this.label9.Text = "Copyright © 2007";
			this.label9.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// lb_overtime
			// 
			this.lb_overtime.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.lb_overtime.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.lb_overtime.Location = new System.Drawing.Point(3, 125);
			this.lb_overtime.Name = "lb_overtime";
			this.lb_overtime.Size = new System.Drawing.Size(170, 26);
			this.lb_overtime.Text = "This 30 day trial end in 30 days";
			// 
			// label5
			// 
			this.label5.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.label5.ForeColor = System.Drawing.SystemColors.ActiveBorder;
			this.label5.Location = new System.Drawing.Point(3, 92);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(170, 15);
			this.label5.Text = "Purchase online today at";
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(63, 2);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(48, 48);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			// 
			// textBox1
			// 
			this.textBox1.BackColor = System.Drawing.Color.WhiteSmoke;
			this.textBox1.Location = new System.Drawing.Point(3, 69);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(170, 22);
			this.textBox1.TabIndex = 34;
			this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
			// 
			// label2
			// 
			this.label2.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.label2.Location = new System.Drawing.Point(3, 51);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(170, 18);
			this.label2.Text = "Registration Code";
			// 
			// FormReg
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(176, 180);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.linkLabel1);
			this.Controls.Add(this.label9);
			this.Controls.Add(this.lb_overtime);
			this.Controls.Add(this.label5);
			this.Menu = this.mainMenu1;
			this.Name = "FormReg";
			this.Text = "Register";
			this.Resize += new System.EventHandler(this.FormReg_Resize);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FormReg_Closing);
			this.Load += new System.EventHandler(this.FormReg_Load);
			this.ResumeLayout(false);
		}
        #region 构造器
        public FormReg(Form f, bool mainclose)
        {
            MainClose = mainclose;
            TodoGlobal.SetCursor(false);
            TodoGlobal.SetCursor(true);
            this.InitializeComponent();
            // Opened from the about screen, the second menu item reads "Return" instead of "Quit".
            if (f is FormAbout)
            {
                menuItem2.Text = "Return";
            }
            form = f;            
        }
        #endregion

        private void menuItem1_Click(object sender, EventArgs e)
		{
            if (menureg)
            {
                Register(null, EventArgs.Empty);
            }
            else
            {
                // GetRegTime returns MinValue when a stored copy is missing, so the first Try
                // records today in both copies; later Tries keep the stored date.
                if (GetRegTime() == DateTime.MinValue)
                {
                    CreateRegTime(DateTime.Now); 
                }
                Graphics g = this.CreateGraphics();
                g.DrawString("Loading...", new Font("Arial", 8, FontStyle.Regular), new SolidBrush(Color.Black), 95, 240);
                // Setting canclose before Close makes FormReg_Closing show the calling form again.
                canclose = true;
                this.Close();
            }
		}

		private void menuItem2_Click(object sender, EventArgs e)
        {
            // Only a FormMain opened with mainclose set is flagged; the dialog closes either way.
            if (MainClose && form is FormMain)
            {
                ((FormMain)form).closetag = true; 
            }             
			this.Close();
		}

		private void linkLabel1_Click_1(object sender, EventArgs e)
		{
            System.Diagnostics.Process.Start("iexplore.exe", "http://www.evravel.example/");
		}

        private void FormReg_Load(object sender, EventArgs e)
        {           
            // With no stored dates GetRegTime returns MinValue, so ts.Days is far above 30 and the
            // third branch shows the full 30 days.
            TimeSpan ts = DateTime.Now - GetRegTime();
            // These branches read the version that CheckExeRegTime, called inside GetRegTime, has
            // just set. Example: start 10 days ago under Beta gives 30 − 10 = 20 remaining.
            if ((TodoGlobal.version == TodoGlobal.Version.Beta || TodoGlobal.version == TodoGlobal.Version.crack) && ts.Days <= 0)
            {
                lb_overtime.Text = string.Format(tipthis, overtimedays);
            }
            else if ((TodoGlobal.version == TodoGlobal.Version.Beta || TodoGlobal.version == TodoGlobal.Version.crack) && ts.Days > 0 && ts.Days < overtimedays)
            {
                lb_overtime.Text = string.Format(tipthis, overtimedays - ts.Days);
            }
            else if ((TodoGlobal.version == TodoGlobal.Version.Beta || TodoGlobal.version == TodoGlobal.Version.crack) && ts.Days > overtimedays)
            {
                lb_overtime.Text = string.Format(tipthis, overtimedays);
            }
            else
            {
                // Reached for any version other than Beta or crack, and also when ts.Days is
                // exactly 30, which no earlier branch matches; the version then becomes overtime.
                lb_overtime.Text = msgovertime;               
                TodoGlobal.version = TodoGlobal.Version.overtime;
            }

            // Restores the cursor that the constructor switched on.
            TodoGlobal.SetCursor(false);
        }

        #region 序列化
        /// <summary>
        /// Shifts each character by an offset that depends on its position: +17 at index 0, +33 at
        /// 1–3, +25 at 4–5 and +17 from 6 on, so '1' at index 0 becomes 'B'. Slots the input does
        /// not reach, up to index 11, get random characters from 75 to 89. Input must be at most 12
        /// characters, the fixed size of arr.
        /// </summary>
        public string EncryptTime(string s)
        {
            char[] arr = new char[12];
            for (int i = 0; i < s.Length; i++)
            {
                if (i <= 0)
                {
                    arr[i] = (char)(s[i] + 17);
                }
                else if (i>0 && i<=3)
                {
                    arr[i] = (char)(s[i] + 33);
                }
                else if (i > 3 && i <= 5)
                {
                    arr[i] = (char)(s[i] + 25);
                }
                else
                {
                    arr[i] = (char)(s[i] + 17);
                }
            }
            // The seed only changes the padding, which DecryptTime discards.
            Random rd = new Random(DateTime.Now.Millisecond);
            for (int j = s.Length; j < 12; j++)
            {
                arr[j] = (char)rd.Next(75, 90);	
            }
            string s1 = new string(arr);
            return s1;
        }
       
        /// <summary>
        /// Subtracts the same position offsets that EncryptTime added. From index 6 on, only
        /// characters below 75 are decoded, so padding (75 or above) leaves its slot as '\0'.
        /// </summary>
        public string DecryptTime(string s)
        {
            char[] arr = new char[12];
            for (int i = 0; i < s.Length; i++)
            {
                if (i<=0)
                {
                    arr[i] = (char)(s[i] - 17);
                }
                else if (i > 0 && i <= 3)
                {
                    arr[i] = (char)(s[i] - 33);
                }
                else if (i > 3 && i <= 5)
                {
                    arr[i] = (char)(s[i] - 25);
                }
                else if(s[i] < 75)
                {
                    arr[i] = (char)(s[i] - 17);
                }
            }
            string s1 = new string(arr);
            return s1;
        }
        #endregion

        #region 获取注册信息
        /// <summary>
        /// 读取注册信息
        /// </summary>
        public DateTime GetRegTime()
        {
            // d1 stays MinValue when the key or the value at RegTimePath2 is missing.
            Microsoft.Win32.RegistryKey rkHKCU = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(ConstantValue.RegTimePath2);
            string strMyValue = null;
            DateTime d1 = DateTime.MinValue;
            if (rkHKCU != null)
            {
                strMyValue = (string)rkHKCU.GetValue(ConstantValue.RegTimeName);
                if (strMyValue != null)
                {
                    d1 = DateTime.Parse(DecryptTime(strMyValue), ConstantValue.ConstCulture);
                }
                rkHKCU.Close();
            }

            // The second copy, read from RegTimePath1, also under the current user.
            Microsoft.Win32.RegistryKey rkHKLM = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(ConstantValue.RegTimePath1);
            string strMyValue2 = null;
            DateTime d2 = DateTime.MinValue;
            if (rkHKLM != null)
            {
                strMyValue2 = (string)rkHKLM.GetValue(ConstantValue.RegTimeName);
                if (strMyValue2 != null)
                {
                    d2 = DateTime.Parse(DecryptTime(strMyValue2), ConstantValue.ConstCulture);
                }
                rkHKLM.Close();
            }

            int returncode = CheckExeRegTime(d1, d2);

            // Returns the earlier date, so if only one copy exists the result is MinValue.
            if (d1 > d2)
            {
                return d2;
            }
            else
            {
                return d1;
            }
        }
        #endregion

        /// <summary>
        /// 版本选择
        /// </summary>
        public int CheckExeRegTime(DateTime d1, DateTime d2)
        {
            int result = 0;
            if (d1 == DateTime.MinValue && d2 == DateTime.MinValue)
            {               
                result = 1;
                TodoGlobal.version = TodoGlobal.Version.Beta;
            }
            else if (d1 == d2)
            {
                TimeSpan ts = DateTime.Now - d1;
                if (ts.Days <= overtimedays)
                {       
                    result = 3;
                    TodoGlobal.version = TodoGlobal.Version.Beta;
                }
                else
                {
                    result = 4;
                    TodoGlobal.version = TodoGlobal.Version.overtime;
                }
            }
            else if (d1 == DateTime.MinValue || d2 == DateTime.MinValue || d1 != d2)
            {
                // If one copy is missing, minDatetime is MinValue, the elapsed days far exceed 30,
                // and the result is overtime.
                DateTime minDatetime = d1 <= d2 ? d1 : d2;
                if ((DateTime.Now - minDatetime).Days > overtimedays)
                {             
                    result = 4;
                    TodoGlobal.version = TodoGlobal.Version.overtime;
                }
                else
                {
                    result = 2;
                    TodoGlobal.version = TodoGlobal.Version.crack;
                    // On the 13th of any month, both keys are rewritten to 23 days before now,
                    // which leaves 7 trial days (30 − 23), and the version reverts from crack to
                    // Beta.
                    if (DateTime.Now.Day == 13)
                    {
                        CreateRegTime(DateTime.Now - new TimeSpan(23, 0, 0, 0));
                        TodoGlobal.version = TodoGlobal.Version.Beta;
                    }
                }
            }
            else
            {
                result = 4;
                TodoGlobal.version = TodoGlobal.Version.overtime;
            }
            return result;
        }

		#region 注册方法
		/// <summary>
		/// Finds the FormMain either directly or through FormAbout.parentForm, and returns without
		/// action when there is neither.
		/// </summary>
		private void Register(object sender, EventArgs e)
		{
            FormMain fm = null;
            if (form is FormMain)
            {
                fm = (FormMain)form;
            }
            else if (form is FormAbout)
            {
                fm = ((FormAbout)form).parentForm;
            }
            if (fm == null)
            {
                return;
            }

            // The code is stored first, then the start time is reset, and only then is the version
            // switched to official.
            if (fm.RegCode(this.textBox1.Text))
            {
                CreateRegKey(this.textBox1.Text);
                CreateRegTime(DateTime.Now);
                TodoGlobal.version = TodoGlobal.Version.official;
                // Only an about screen opened with mainclose false is refreshed to show the
                // registered state.
                if (!MainClose && form is FormAbout)
                {
                    ((FormAbout)form).UpdateAbout();
                }
                // Lets FormReg_Closing show the caller again after the message box.
                canclose = true;
                System.Windows.Forms.MessageBox.Show("Thank you for registering Evravel InfoKeeper");
                this.Close();
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("error code");
            }
        }
        #endregion

        #region 创建注册信息
        /// <summary>
        /// 首次时创建注册信息
        /// </summary>
        private void CreateRegTime(DateTime time)
        {
            // ToShortDateString uses the current culture, while GetRegTime parses with
            // ConstantValue.ConstCulture, so reading the date back relies on the two formats
            // matching.
            string s1 = EncryptTime(time.ToShortDateString());

            // The same encoded string is written to a fixed subkey path beneath Software and to
            // RegTimePath2, so a later GetRegTime sees equal dates. Missing subkeys are created.
            Microsoft.Win32.RegistryKey rkHK = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software", true);

            Microsoft.Win32.RegistryKey rk1 = rkHK.OpenSubKey("Evravel", true);
            if (rk1 == null)
            {
                rk1 = rkHK.CreateSubKey("Evravel");
            }
            Microsoft.Win32.RegistryKey rk2 = rk1.OpenSubKey("ToDoList", true);
            if (rk2 == null)
            {
                rk2 = rk1.CreateSubKey("ToDoList");
            }  
            rk2.SetValue(ConstantValue.RegTimeName, s1);
            rk2.Close();

            Microsoft.Win32.RegistryKey rkHKCU = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(ConstantValue.RegTimePath2, true);
            if (rkHKCU == null)
            {
                rkHKCU = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(ConstantValue.RegTimePath2);
            }
            rkHKCU.SetValue(ConstantValue.RegTimeName, s1);
            rkHKCU.Close();
        }

        /// <summary>
        /// 首次时创建注册信息
        /// </summary>
        private void CreateRegKey(string s)
        {

            // Stores the code text without encoding, as RegCodeName in the same fixed subkey that
            // CreateRegTime uses.
            Microsoft.Win32.RegistryKey rkHK = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software", true);

            Microsoft.Win32.RegistryKey rk1 = rkHK.OpenSubKey("Evravel", true);
            if (rk1 == null)
            {
                rk1 = rkHK.CreateSubKey("Evravel");
            }
            Microsoft.Win32.RegistryKey rk2 = rk1.OpenSubKey("ToDoList", true);
            if (rk2 == null)
            {
                rk2 = rk1.CreateSubKey("ToDoList");
            }
            rk2.SetValue(ConstantValue.RegCodeName, s);
            rk2.Close();
            rk1.Close();
            rkHK.Close();
        }
        #endregion

        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            // Any text switches the menu into register mode; clearing the box switches it back to
            // trial mode.
            if (this.textBox1.Text != "" || this.textBox1.Text != string.Empty)
            {
                menuItem1.Text = ConstantValue.MenuReg;
                menureg = true;
            }
            else
            {
                menuItem1.Text = ConstantValue.MenuTry;
                menureg = false;
            }
        }

        private void FormReg_Resize(object sender, EventArgs e)
        {
            foreach (Control ctrl in this.Controls)
            {
                if (ctrl is Label || ctrl is LinkLabel || ctrl is PictureBox || ctrl is Button || ctrl is TextBox || ctrl is Panel)
                {
                    // Centres the control horizontally, because >> 1 halves the spare width: a
                    // client width of 240 and a control width of 170 give Left 35.
                    ctrl.Left = (this.ClientSize.Width - ctrl.Width) >> 1;
                }
            }
        }

        private void FormReg_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A plain close with MainClose false returns without showing the caller. Otherwise,
            // after flagging a FormMain when MainClose is set, the caller is shown.
            if (!canclose)
            {
                if (!MainClose)
                {
                    return;
                }
                else
                {
                    if (form is FormMain)
                    {
                        ((FormMain)form).closetag = true;
                    }
                }
            }//软件关闭引起的注册
            form.Show();
        }      
	}
}
