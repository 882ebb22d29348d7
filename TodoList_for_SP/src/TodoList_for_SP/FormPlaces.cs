/*
 * Lets the user list, add, rename and delete places in a places collection taken from the parent
 * form, and saves the changes back. The constructor gets that collection from a FormMain, or from
 * a FormTask's parentForm. Load fills the list view, picks the starting mode and builds the Menu
 * items. The Place menu item switches between modes stored in placetag: from the list it opens the
 * entry panel, and from the panel it applies an add or an edit and goes back to the list. Each
 * change sets placesupdate, which SavePlaces and the Closing prompt check before writing to file
 * and refreshing the parent.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Evravel.ToDoList;

namespace TodoList_for_SP
{
	/// <summary>
	/// Form for listing, adding, editing and deleting places.
	/// </summary>
	public class FormPlaces : Form
	{
		#region Component Designer generated code
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Panel p_back;
		private System.Windows.Forms.MenuItem m_place;
		private System.Windows.Forms.MenuItem m_menu;
		private System.Windows.Forms.Panel p_list;
		private System.Windows.Forms.ListView lv_places;
		private System.Windows.Forms.Panel p_edit;
		private System.Windows.Forms.TextBox txt_placememo;
		private System.Windows.Forms.Panel panel32;
		private System.Windows.Forms.Panel p_top;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label lb_memo;
		private System.Windows.Forms.TextBox txt_place;
		private System.Windows.Forms.Label label5;

		/// <summary>
		/// Frees the designer components container along with the form when disposing is true.
		/// </summary>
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
			this.m_place = new System.Windows.Forms.MenuItem();
			this.m_menu = new System.Windows.Forms.MenuItem();
			this.p_back = new System.Windows.Forms.Panel();
			this.p_list = new System.Windows.Forms.Panel();
			this.lv_places = new System.Windows.Forms.ListView();
			this.p_edit = new System.Windows.Forms.Panel();
			this.txt_placememo = new System.Windows.Forms.TextBox();
			this.lb_memo = new System.Windows.Forms.Label();
			this.txt_place = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.panel32 = new System.Windows.Forms.Panel();
			this.p_top = new System.Windows.Forms.Panel();
			this.label7 = new System.Windows.Forms.Label();
			this.p_back.SuspendLayout();
			this.p_list.SuspendLayout();
			this.p_edit.SuspendLayout();
			this.p_top.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.m_place);
			this.mainMenu1.MenuItems.Add(this.m_menu);
			// 
			// m_place
			// 
			this.m_place.Text = "Place";
			this.m_place.Click += new System.EventHandler(this.m_place_Click);
			// 
			// m_menu
			// 
			this.m_menu.Text = "Menu";
			// 
			// p_back
			// 
			this.p_back.Controls.Add(this.p_list);
			this.p_back.Controls.Add(this.p_edit);
			this.p_back.Controls.Add(this.panel32);
			this.p_back.Controls.Add(this.p_top);
			this.p_back.Location = new System.Drawing.Point(0, 0);
			this.p_back.Name = "p_back";
			this.p_back.Size = new System.Drawing.Size(176, 272);
			// 
			// p_list
			// 
			this.p_list.Controls.Add(this.lv_places);
			this.p_list.Dock = System.Windows.Forms.DockStyle.Fill;
			this.p_list.Location = new System.Drawing.Point(0, 107);
			this.p_list.Name = "p_list";
			this.p_list.Size = new System.Drawing.Size(176, 165);
			// 
			// lv_places
			// 
			this.lv_places.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lv_places.Location = new System.Drawing.Point(0, 0);
			this.lv_places.Name = "lv_places";
			this.lv_places.Size = new System.Drawing.Size(176, 165);
			this.lv_places.TabIndex = 0;
			this.lv_places.View = System.Windows.Forms.View.List;
			this.lv_places.SelectedIndexChanged += new System.EventHandler(this.lb_places_SelectedIndexChanged);
			// 
			// p_edit
			// 
			this.p_edit.Controls.Add(this.txt_placememo);
			this.p_edit.Controls.Add(this.lb_memo);
			this.p_edit.Controls.Add(this.txt_place);
			this.p_edit.Controls.Add(this.label5);
			this.p_edit.Dock = System.Windows.Forms.DockStyle.Top;
			this.p_edit.Location = new System.Drawing.Point(0, 24);
			this.p_edit.Name = "p_edit";
			this.p_edit.Size = new System.Drawing.Size(176, 83);
			// 
			// txt_placememo
			// 
			this.txt_placememo.Dock = System.Windows.Forms.DockStyle.Top;
			this.txt_placememo.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.txt_placememo.Location = new System.Drawing.Point(0, 59);
			this.txt_placememo.Multiline = true;
			this.txt_placememo.Name = "txt_placememo";
			this.txt_placememo.Size = new System.Drawing.Size(176, 20);
			this.txt_placememo.TabIndex = 2;
			this.txt_placememo.Text = "Memo of Place";
			this.txt_placememo.GotFocus += new System.EventHandler(this.txt_placememo_GotFocus);
			// 
			// lb_memo
			// 
			this.lb_memo.Dock = System.Windows.Forms.DockStyle.Top;
			this.lb_memo.Font = new System.Drawing.Font("Nina", 8F, System.Drawing.FontStyle.Bold);
			this.lb_memo.Location = new System.Drawing.Point(0, 39);
			this.lb_memo.Name = "lb_memo";
			this.lb_memo.Size = new System.Drawing.Size(176, 20);
			this.lb_memo.Text = "Memo:";
			// 
			// txt_place
			// 
			this.txt_place.Dock = System.Windows.Forms.DockStyle.Top;
			this.txt_place.Font = new System.Drawing.Font("Nina", 8F, System.Drawing.FontStyle.Regular);
			this.txt_place.Location = new System.Drawing.Point(0, 20);
			this.txt_place.Name = "txt_place";
			this.txt_place.Size = new System.Drawing.Size(176, 19);
			this.txt_place.TabIndex = 1;
			this.txt_place.Text = "New Place";
			this.txt_place.GotFocus += new System.EventHandler(this.txt_place_GotFocus);
			// 
			// label5
			// 
			this.label5.Dock = System.Windows.Forms.DockStyle.Top;
			this.label5.Font = new System.Drawing.Font("Nina", 8F, System.Drawing.FontStyle.Bold);
			this.label5.Location = new System.Drawing.Point(0, 0);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(176, 20);
			this.label5.Text = "PlaceName:";
			// 
			// panel32
			// 
			this.panel32.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel32.Location = new System.Drawing.Point(0, 20);
			this.panel32.Name = "panel32";
			this.panel32.Size = new System.Drawing.Size(176, 4);
			// 
			// p_top
			// 
			this.p_top.Controls.Add(this.label7);
			this.p_top.Dock = System.Windows.Forms.DockStyle.Top;
			this.p_top.Location = new System.Drawing.Point(0, 0);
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
			this.label7.Text = "  Places";
			// 
			// FormPlaces
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.ClientSize = new System.Drawing.Size(176, 180);
			this.Controls.Add(this.p_back);
			this.Menu = this.mainMenu1;
			this.Text = "Places";
			this.Name = "FormPlaces";
			this.Load += new System.EventHandler(this.FormPlaces_Load);
			this.Closed += new System.EventHandler(this.FormPlaces_Closed);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FormPlaces_Closing);
			this.p_back.ResumeLayout(false);
			this.p_list.ResumeLayout(false);
			this.p_edit.ResumeLayout(false);
			this.p_top.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Form that opened this one; it is shown again on Closed and refreshed after a save.
		/// </summary>
		private Form parent;
		/// <summary>
		/// The parent's own collection, so adds, renames and removals here change the parent's data
		/// at once; only the write to file waits for SavePlaces.
		/// </summary>
		private Places places;

		public FormPlaces(Form pform)
		{
			InitializeComponent();
			// Docked here, after InitializeComponent, so p_back resizes with the form instead of
			// keeping its designer size of 176 by 272.
			p_back.Dock =  DockStyle.Fill;
				parent = pform;
				// A task form reaches the shared places through its parentForm, so both parents
				// end up using the same collection.
				if(parent is FormMain)
					places = (parent as FormMain).workingtasks.places;
				else if(parent is FormTask)
					places = (parent as FormTask).parentForm.workingtasks.places;
		}

		#region Self Created Methods

		#region Event Handling

		/// <summary>
		/// When Form begins loading, System will run this method
		/// to initialize elements
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void FormPlaces_Load(object sender, System.EventArgs e)
		{
			GetPlaces();
			// Opened from the main form, the list shows first; opened from a task, the entry panel
			// for a new place shows first.
			if(parent is FormMain)
				this.SetAddPlace();
			else if(parent is FormTask)
				this.SetSavePlace();
			/// Create Menu Items
			editPlace = new System.Windows.Forms.MenuItem();
			editPlace.Text = "Edit Place";
			editPlace.Click += new System.EventHandler(this.editPlace_Click);
			delePlace = new System.Windows.Forms.MenuItem();
			delePlace.Text = "Delete Place";
			delePlace.Click += new System.EventHandler(this.DelePlace);
			m_close = new System.Windows.Forms.MenuItem();
			m_close.Text = ConstantValue.MenuClose;
			m_close.Click += new System.EventHandler(this.m_close_Click);
			m_saveclose = new System.Windows.Forms.MenuItem();
			m_saveclose.Text = ConstantValue.MenuSaveClose;
			m_saveclose.Click += new System.EventHandler(this.m_saveclose_Click);
			m_span = new System.Windows.Forms.MenuItem();
			m_span.Text = "-";

			// Items are added in this order, with the "-" item drawn as a separator line between
			// the edit commands and the close commands.
			m_menu.MenuItems.Add(this.editPlace);
			m_menu.MenuItems.Add(this.delePlace);
			m_menu.MenuItems.Add(m_span);
			m_menu.MenuItems.Add(this.m_saveclose);
			m_menu.MenuItems.Add(this.m_close);
			// Edit and delete stay disabled until a list row is selected.
			this.SetMenu(false,false);
			// Filling the list is not a change, so closing right away asks nothing.
			placesupdate = false;
		}

		private System.Windows.Forms.MenuItem editPlace;
		private System.Windows.Forms.MenuItem delePlace;
		private System.Windows.Forms.MenuItem m_span;
		private System.Windows.Forms.MenuItem m_close;
		private System.Windows.Forms.MenuItem m_saveclose;

		private void editPlace_Click(object sender, System.EventArgs e)
		{
			this.SetEditPlace();
		}


		private void m_saveclose_Click(object sender, System.EventArgs e)
		{
			// SavePlaces clears placesupdate, so the Closing prompt that follows Close does not
			// ask again.
			this.SavePlaces();
			Close();
		}

		private void m_close_Click(object sender, System.EventArgs e)
		{
			Close();
		}
		#endregion

		/// <summary>
		/// Rebuilds the list from places and keeps each Place in its item's Tag; the edit, delete
		/// and duplicate checks read the Place back from that Tag.
		/// </summary>
		private void GetPlaces()
		{
			lv_places.Items.Clear();
			lv_places.BeginUpdate();
			foreach(Place p in places)
			{
				ListViewItem item = new ListViewItem(p.Name);
				lv_places.Items.Add(item);
				item.Tag = p;
			}
			lv_places.EndUpdate();
		}

		private void SavePlaces()
		{
			if(placesupdate)
			{
				this.places.SaveToFile("");
				// After the write, the parent's own place lists are reloaded; a task parent also
				// gets its first list row selected, which is where AddPlace puts the newest place.
				if(parent is FormTask)
				{

					(parent as FormTask).GetPlaces();
					(parent as FormTask).cb_place.SelectedItem = lv_places.Items[0].Tag;
					(parent as FormTask).parentForm.GetPlaces();
				}
				else if(parent is FormMain)
				{
					(parent as FormMain).GetPlaces();
				}
				placesupdate = false;
			}
		}

		private void txt_place_GotFocus(object sender, System.EventArgs e)
		{
			txt_place.SelectAll();
		}


		/// <summary>
		/// Changes the selected Place object directly; that object is the one held in places, so
		/// the collection needs no separate update.
		/// </summary>
		private void EditPlace(object sender, System.EventArgs e)
		{
			if(lv_places.SelectedIndices.Count == 0 || lv_places.Items[lv_places.SelectedIndices[0]] == null)
			{
				MessageBox.Show("Select a Place you want to modify");
				return;
			}
			Place selectedplace =  (Place)lv_places.Items[lv_places.SelectedIndices[0]].Tag;
			// A place whose Key matches ctAnyPlace cannot be renamed; DelePlace keeps the same
			// rule for deletion.
			if(selectedplace.Key == ConstantValue.ctAnyPlace.Key)
			{
				MessageBox.Show("Can not Modify a Defalt Place","Operate Error",MessageBoxButtons.OK,MessageBoxIcon.Asterisk,MessageBoxDefaultButton.Button1);
				return;
			}
			// The new name is checked as AddPlace checks it: not empty, and no other place's name.
			if(txt_place.Text == "" || (txt_place.Text != selectedplace.Name && !CheckPlace(new Place(txt_place.Text))))
			{
				MessageBox.Show("Place Name is Empty or has been add in","Operate Error",MessageBoxButtons.OK,MessageBoxIcon.Asterisk,MessageBoxDefaultButton.Button1);
				return;
			}
			if(selectedplace!=null)
			{
				selectedplace.Name = txt_place.Text;
				selectedplace.Memo = txt_placememo.Text;
				this.placesupdate = true;
				// Only the row's text changes, so the list keeps its order.
				lv_places.Items[lv_places.SelectedIndices[0]].Text = selectedplace.Name;
			}
		}

		/// <summary>
		/// Adds a new place to the collection and inserts it at the top of the list, unless the
		/// name is empty or already listed.
		/// </summary>
		private void AddPlace(object sender, System.EventArgs e)
		{
			Place p = new Place(txt_place.Text);
			p.Memo = txt_placememo.Text;
			if(txt_place.Text == "" || txt_place.Text == string.Empty)
			{
				MessageBox.Show("Place Name is Empty","Operate Error",MessageBoxButtons.OK,MessageBoxIcon.Asterisk,MessageBoxDefaultButton.Button1);
				return;
			}
			if(CheckPlace(p))
			{
				places.Add(p);
				ListViewItem item = new ListViewItem(p.Name);
				item.Tag = p;
				lv_places.Items.Insert(0,item);
				this.placesupdate = true;
			}
			else
			{
				DialogResult result = MessageBox.Show(p.Name + " has been add in", "Can not Add Place",MessageBoxButtons.OK,MessageBoxIcon.Asterisk,MessageBoxDefaultButton.Button1);
				if(DialogResult.OK == result)
				{
				}
			}
		}

		private void DelePlace(object sender, System.EventArgs e)
		{
			if(lv_places.SelectedIndices.Count > 0 && lv_places.Items[lv_places.SelectedIndices[0]] != null)
			{
				Place selectedplace =  (Place)lv_places.Items[lv_places.SelectedIndices[0]].Tag;
				if(selectedplace.Key == ConstantValue.ctAnyPlace.Key)
				{
					MessageBox.Show("Can not Delete a Defalt Place","Operate Error",MessageBoxButtons.OK,MessageBoxIcon.Asterisk,MessageBoxDefaultButton.Button1);
					return;
				}
				// Removed from both the collection and the list so the two stay in step; the menu
				// stays disabled until the next selection.
				places.Remove(selectedplace); 
				lv_places.Items.Remove(lv_places.Items[lv_places.SelectedIndices[0]]);
				this.SetMenu(false,false);
				this.placesupdate = true;
			}
		}

		/// <summary>
		/// Returns true when no list row already has p's name. The comparison is exact and
		/// case-sensitive, so with rows "Home" and "Office", "Home" gives false but "home" gives
		/// true.
		/// </summary>
		private bool CheckPlace(Place p)
		{
			if(p==null)
				return false;
			foreach( ListViewItem item in lv_places.Items)
			{
				Place tp = (Place)item.Tag;
				if(tp != null && p.Name == tp.Name)
					return false;
			}
			return true;
				
		}

		/// <summary>
		/// Copies a place's name and memo into the entry boxes, or blanks both boxes for null.
		/// </summary>
		private void GetPlace(Place p)
		{
			if(p!=null)
			{
				txt_place.Text = p.Name;
				txt_placememo.Text = p.Memo;
			}
			else
			{
				txt_place.Text = "";
				txt_placememo.Text = "";
			}
		}


		#endregion

		private void lb_places_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(lv_places.SelectedIndices.Count > 0)
				GetPlace((Place)lv_places.Items[lv_places.SelectedIndices[0]].Tag);
			// Both items are enabled on any selection change, even one that clears the selection;
			// EditPlace and DelePlace check the selection again themselves.
			this.SetMenu(true,true);
		}

		private void SetMenu(bool edit, bool dele)
		{
			editPlace.Enabled = edit;
			delePlace.Enabled = dele;
		}

		private void FormPlaces_Closed(object sender, System.EventArgs e)
		{
			// Shows the parent again and, for a task form, puts focus back on its place combo box.
			parent.Show();
			if(parent is FormTask)
			{
				(parent as FormTask).cb_place.Focus();
			}
		}

		private void FormPlaces_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Yes saves before the form goes. No skips the file write, but the shared places
			// object already holds the changes.
			if(this.placesupdate)
			{
				DialogResult result = MessageBox.Show("Save places and quit?","Save",MessageBoxButtons.YesNo,MessageBoxIcon.Asterisk,MessageBoxDefaultButton.Button1);
				if(result == DialogResult.Yes)
					this.SavePlaces();
				else if(result == DialogResult.No)
				{}
			}
		}

		private void txt_placememo_GotFocus(object sender, System.EventArgs e)
		{
			txt_placememo.SelectAll();
		}


		#region temp variables
		/// <summary>
		/// addplace shows the list. saveplace and editplace show the entry panel and decide whether
		/// its text is added as a new place or written to the selected one.
		/// </summary>
		public enum enuTag : int {addplace, editplace,saveplace}

		private enuTag placetag = enuTag.addplace;

		/// <summary>
		/// Set by each add, edit or delete and cleared by SavePlaces; it decides whether SavePlaces
		/// writes anything and whether closing asks.
		/// </summary>
		private bool placesupdate;
		#endregion

		private void link_newplace_Click(object sender, System.EventArgs e)
		{
			this.SetSavePlace();
		}

		public void SetAddPlace()
		{
			// Layout is suspended so hiding the panel and showing the list redraw as one step.
			p_back.SuspendLayout();
			p_edit.Visible = false;
			lv_places.Visible = true;
			placetag = enuTag.addplace;
			m_place.Text = ConstantValue.MenuNewPlace;
			p_back.ResumeLayout(false);
		}
		private void SetSavePlace()
		{
			p_edit.Visible = true;
			lv_places.Visible = false;
			placetag = enuTag.saveplace;
			m_place.Text = ConstantValue.MenuSavePlace;
		}

		private void SetEditPlace()
		{
			p_edit.Visible = true;
			lv_places.Visible = false;
			placetag = enuTag.editplace;
			m_place.Text = ConstantValue.MenuSavePlace;
		}

		/// <summary>
		/// With the list showing, one tap switches to saveplace; a second tap calls AddPlace with
		/// the box text and returns to the list, even when AddPlace refused the name. Edit Place
		/// sets editplace, so the next tap applies EditPlace instead.
		/// </summary>
		private void m_place_Click(object sender, System.EventArgs e)
		{
			if(placetag == enuTag.addplace)
				this.SetSavePlace();
			else if(placetag == enuTag.editplace)
			{
				this.EditPlace(null,EventArgs.Empty);
				this.SetAddPlace();
			}
			else if(placetag == enuTag.saveplace)
			{
				this.AddPlace(null,EventArgs.Empty);
				this.SetAddPlace();
			}
		}
	}
}
