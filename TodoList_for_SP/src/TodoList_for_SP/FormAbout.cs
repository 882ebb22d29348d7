using System;
using System.Windows.Forms;
using Evravel.ToDoList;

namespace TodoList_for_SP
{
	/// <summary>
	/// Shows the product, its version and whether this copy is registered; Register opens the
	/// registration screen, Close returns to the main window.
	/// </summary>
	public class FormAbout : Form
	{
		#region Component Designer generated code
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem m_reg;
		private System.Windows.Forms.MenuItem m_close;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label lb_product;
		private System.Windows.Forms.Label lb_version;
		private System.Windows.Forms.Label lb_state;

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
			this.m_reg = new System.Windows.Forms.MenuItem();
			this.m_close = new System.Windows.Forms.MenuItem();
			this.label7 = new System.Windows.Forms.Label();
			this.lb_product = new System.Windows.Forms.Label();
			this.lb_version = new System.Windows.Forms.Label();
			this.lb_state = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.m_reg);
			this.mainMenu1.MenuItems.Add(this.m_close);
			// 
			// m_reg
			// 
			this.m_reg.Text = ConstantValue.MenuReg;
			this.m_reg.Click += new System.EventHandler(this.m_reg_Click);
			// 
			// m_close
			// 
			this.m_close.Text = ConstantValue.MenuClose;
			this.m_close.Click += new System.EventHandler(this.m_close_Click);
			// 
			// label7
			// 
			this.label7.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.label7.ForeColor = System.Drawing.Color.Teal;
			this.label7.Location = new System.Drawing.Point(0, 2);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(105, 15);
			this.label7.Text = "  About";
			// 
			// lb_product
			// 
			this.lb_product.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.lb_product.Location = new System.Drawing.Point(3, 30);
			this.lb_product.Name = "lb_product";
			this.lb_product.Size = new System.Drawing.Size(170, 16);
			this.lb_product.Text = "Evravel TodoList";
			// 
			// lb_version
			// 
			this.lb_version.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.lb_version.Location = new System.Drawing.Point(3, 50);
			this.lb_version.Name = "lb_version";
			this.lb_version.Size = new System.Drawing.Size(170, 16);
			// 
			// lb_state
			// 
			this.lb_state.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.lb_state.Location = new System.Drawing.Point(3, 75);
			this.lb_state.Name = "lb_state";
			this.lb_state.Size = new System.Drawing.Size(170, 40);
			// 
			// FormAbout
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(176, 180);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.lb_product);
			this.Controls.Add(this.lb_version);
			this.Controls.Add(this.lb_state);
			this.Menu = this.mainMenu1;
			this.Name = "FormAbout";
			this.Text = "About";
			this.ResumeLayout(false);
		}
		#endregion

		public FormMain parentForm;

		public FormAbout(FormMain f)
		{
			InitializeComponent();
			parentForm = f;
			UpdateAbout();
		}

		/// <summary>
		/// Shows the version and the registration state again, as after a registration.
		/// </summary>
		public void UpdateAbout()
		{
			lb_version.Text = "Version " + ConstantValue.productvertion;
			if (TodoGlobal.version == TodoGlobal.Version.official)
				lb_state.Text = TodoGlobal.registed;
			else
				lb_state.Text = TodoGlobal.unregisted;
		}

		private void m_reg_Click(object sender, System.EventArgs e)
		{
			// ShowDialog blocks until the registration screen closes; FormReg is given this form,
			// so UpdateAbout is within its reach.
			FormReg regform = new FormReg(this, false);
			regform.ShowDialog();
		}

		private void m_close_Click(object sender, System.EventArgs e)
		{
			Close();
		}
	}
}
