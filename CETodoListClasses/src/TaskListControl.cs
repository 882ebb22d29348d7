/*
 * Owner-drawn, double-buffered list of TaskListItem rows, with a vertical scroll bar, a checkbox
 * column and a combo box for picking a notify choice on a row. Each paint resizes the back bitmap
 * if needed, recomputes row height and scroll position from the font in RecalcItems, draws the
 * visible rows into the bitmap and copies it to the screen. The index state lives in m_selItem,
 * m_topItem and m_scrollValue. The scroll bar's ValueChanged feeds m_scrollValue, and
 * m_scrollDirty makes the next paint push the row count and page size back into the bar. Mouse and
 * key handlers change the selection and ticks, then raise SelectItemChanged.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

namespace Evravel.ToDoList
{
    /// <summary>
    /// Summary description for TaskListControl.
    /// </summary>
    public class TaskListControl : System.Windows.Forms.Control
    {
        /// <summary>
        /// Holds TaskListItem rows; DrawItems casts each entry to TaskListItem.
        /// </summary>
        ArrayList m_list;
        /// <summary>
        /// Index of the first drawn row. RecalcItems copies it from m_scrollValue on every paint
        /// and may bump it by one.
        /// </summary>
        int m_topItem;
        /// <summary>
        /// Rows that fit, rounded up, so a partly visible last row still counts.
        /// </summary>
        int m_visibleCount;
        /// <summary>
        /// Two text lines plus 5 pixels. It is set only while painting, so it is 0 before the first
        /// paint.
        /// </summary>
        int m_itemHeight;
        int m_textHeight;
        /// <summary>
        /// Set when the scroll bar moves, and cleared only inside RecalcItems' scroll-bump branch.
        /// </summary>
        bool controlscroll = false;

        ComboBox SelectNotify;
        VScrollBar m_scrollBar;
        int m_scrollValue;
        /// <summary>
        /// -1 means no selection.
        /// </summary>
        int m_selItem = -1;
        Bitmap m_bmp;
        /// <summary>
        /// Slots 0 to 2 are the priority stars, 3 is the empty box and 4 is the ticked box.
        /// </summary>
        Bitmap[] m_icons;
        ImageAttributes m_iconAttributes;
        Font m_fontSummary;
        Font m_fontDetails;
        Pen m_penSep;
        Pen m_penProgress;
        SolidBrush m_brushText;
        SolidBrush m_brushClosedText;
        SolidBrush m_brushSelText;
        SolidBrush m_brushSelBack;
        SolidBrush m_brushProgress;
        SolidBrush m_brushProgressComplete;
        bool m_displayDate = true;
        bool m_checkBox = true;
        bool m_scrollDirty = true; // Scrollbar range or thumb size changed.

        public event EventHandler SelectItemChanged;
        /// <summary>
        /// Returns null when nothing is selected or the index falls outside the current list.
        /// </summary>
        public TaskListItem SelectedTask
        {
            get
            {
                if (m_selItem <= -1 || m_selItem > m_list.Count - 1)
                    return null;

                return m_list[m_selItem] as TaskListItem;
            }
        }
        /// <summary>
        /// The setter ignores out-of-range values, so -1 cannot clear the selection through it. It
        /// repaints only when the index actually changes.
        /// </summary>
        public int SelectedItem
        {
            set
            {
                if (value < 0 || value >= m_list.Count)
                    return;

                if (value != m_selItem)
                {
                    m_selItem = value;
                    this.Invalidate();
                }
            }
            get
            {
                return m_selItem;
            }

        }
        public bool DisplayDate
        {
            set
            {
                m_displayDate = value;
                Invalidate();
            }
            get { return m_displayDate; }
        }

        public bool CheckBox
        {
            set
            {
                m_checkBox = value;
                Invalidate();
            }
            get { return m_checkBox; }
        }

        /// <summary>
        /// Returns 1 rather than 0 when all rows fit. DrawItems and CreateMemoryBitmap subtract
        /// this width from the drawing area.
        /// </summary>
        public int ScrollBarWidth
        {
            get
            {
                if (CalShowScrollBar())
                    return Const.ScrollBarWidth;
                else
                    return 1;
            }
        }

        /// <summary>
        /// Example: 10 rows of 31 pixels make 310, which is more than a height of 268, so the bar
        /// is needed. Before the first paint m_itemHeight is 0, so this returns false.
        /// </summary>
        private bool CalShowScrollBar()
        {
            if (m_list.Count == 0)
                return false;

            if (m_list.Count * m_itemHeight > this.Height)
                return true;
            else return false;
        }

        public TaskListControl()
        {
            // ForeColor must be set before CreateGdiObjects, which builds m_brushText from it.
            this.BackColor = Const.BackColor;
            this.ForeColor = Const.ForeColor;
            InitNotifyComBox();
            CreateGdiObjects();
            m_icons = new Bitmap[5];
            m_icons[0] = Global.LoadImage("star_red.bmp");
            m_icons[1] = Global.LoadImage("star_blue.bmp");
            m_icons[2] = Global.LoadImage("star_green.bmp");
            m_icons[3] = Global.LoadImage("box_uncheck.bmp");
            m_icons[4] = Global.LoadImage("box_check.bmp");

            m_iconAttributes = new ImageAttributes();
            // White pixels in the icons are drawn as transparent.
            m_iconAttributes.SetColorKey(Color.White, Color.White);
            m_list = new ArrayList();

            m_scrollBar = new VScrollBar();
            m_scrollBar.ValueChanged += new EventHandler(scrollBar_ValueChanged);
            this.Controls.Add(m_scrollBar);

            // The second line shows the date (checked at first) or the urgency bar.
            this.ContextMenu = new ContextMenu(new MenuItem[] {
                new MenuItem(Const.menu0, new EventHandler(TaskListControl_Click1)),
                new MenuItem(Const.menu1),
                new MenuItem(Const.menu2, new EventHandler(TaskListControl_Click2)) });
            this.ContextMenu.MenuItems[0].Checked = m_displayDate;
        }

        /// <summary>
        /// Sets the urgency item to the opposite of the date item, so exactly one of the two stays
        /// ticked.
        /// </summary>
        private void TaskListControl_Click1(object sender, System.EventArgs e)
        {
            //Toggle Display Date
            this.ContextMenu.MenuItems[0].Checked = !this.ContextMenu.MenuItems[0].Checked;
            this.ContextMenu.MenuItems[2].Checked = !this.ContextMenu.MenuItems[0].Checked;
            DisplayDate = this.ContextMenu.MenuItems[0].Checked;
        }

        /// <summary>
        /// Mirrors TaskListControl_Click1 from the urgency item's side.
        /// </summary>
        private void TaskListControl_Click2(object sender, System.EventArgs e)
        {
            //Toggle Display Todo progress
            this.ContextMenu.MenuItems[2].Checked = !this.ContextMenu.MenuItems[2].Checked;
            this.ContextMenu.MenuItems[0].Checked = !this.ContextMenu.MenuItems[2].Checked;
            DisplayDate = !this.ContextMenu.MenuItems[2].Checked;
        }

        /// <summary>
        /// The entries must match Const.Done, Second10 and Second20 exactly, or the value-changed
        /// handler stores nothing.
        /// </summary>
        private void InitNotifyComBox()
        {
            SelectNotify = new ComboBox();
            SelectNotify.Width = 76;
            SelectNotify.Items.Add("Done now");
            SelectNotify.Items.Add("After 1 minute");
            SelectNotify.Items.Add("After 2 minute");
            SelectNotify.SelectedValueChanged += new EventHandler(SelectNotify_SelectedValueChanged);
            Controls.Add(SelectNotify);
            HideNotifyComBox();
        }

        private void HideNotifyComBox()
        {
            SelectNotify.Hide();
        }

        private void ShowNotifyComBox(TaskListItem item)
        {
            SelectNotify.Tag = item; //手动设置combox的值时被激发事件，所以这里要提前
            SelectNotify.Text = item.ComboBoxResult;
            // Puts the combo's bottom edge on the selected row's bottom edge. With selected row 3,
            // top row 1 and row height 31, the bottom is at (3 - 1 + 1) * 31 = 93.
            SelectNotify.Top = (m_selItem - m_topItem + 1) * m_itemHeight - SelectNotify.Height;
            // Right-aligned against the scroll bar, which takes ScrollBarWidth pixels.
            SelectNotify.Left = this.Width - SelectNotify.Width - ScrollBarWidth;
            SelectNotify.Show();
            SelectNotify.Focus();
            // Opening the combo also ticks the row.
            item.Checked = true;
        }

        /// <summary>
        /// Acts only while the combo is visible, so a Text change made while it is hidden is
        /// ignored. Only the three known strings are stored in ComboBoxResult, but any pick hides
        /// the combo.
        /// </summary>
        private void SelectNotify_SelectedValueChanged(object sender, EventArgs e)
        {
            if (SelectNotify.Visible && SelectNotify.Tag is TaskListItem)
            {
                TaskListItem item = (TaskListItem)SelectNotify.Tag;
                if (SelectNotify.SelectedItem != null && SelectNotify.SelectedItem is string)
                {
                    string valueselected = (string)SelectNotify.SelectedItem;
                    if (valueselected == Const.Done)
                    {
                        item.ComboBoxResult = valueselected;
                    }
                    else if (valueselected == Const.Second10)
                    {
                        item.ComboBoxResult = valueselected;
                    }
                    else if (valueselected == Const.Second20)
                    {
                        item.ComboBoxResult = valueselected;
                    }
                }
                HideNotifyComBox();
                Invalidate();
            }
        }

        public ArrayList Items
        {
            get { return m_list; }
            set
            {
                m_list = value;
                if (value != null)
                {
                    // A new list starts at its top with no row selected, as ClearList leaves it.
                    m_scrollValue = 0;
                    m_selItem = -1;
                    m_scrollDirty = true;
                }
            }
        }

        /// <summary>
        /// Does not repaint; the dirty flag makes the next paint update the scroll range.
        /// </summary>
        public void AddItem(TaskListItem item)
        {
            m_list.Add(item);
            m_scrollDirty = true;
        }

        public void ClearList()
        {
            m_list.Clear();
            m_selItem = -1;
            m_scrollValue = 0;
            m_scrollDirty = true;
            Invalidate();
        }

        /// <summary>
        /// Same state reset as ClearList, but the rows stay.
        /// </summary>
        public void ResetScrollPos()
        {
            this.m_scrollValue = 0;
            this.m_selItem = -1;
            this.m_scrollDirty = true;
            Invalidate();
        }

        /// <summary>
        /// Order matters here. CreateMemoryBitmap may move and resize the scroll bar, RecalcItems
        /// measures text on the screen graphics and sets the row height, and only then are the rows
        /// drawn into the bitmap and copied.
        /// </summary>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            CreateMemoryBitmap();
            RecalcItems(e.Graphics);
            Graphics g = Graphics.FromImage(m_bmp);
            DrawItems(g);
            g.Dispose();
            e.Graphics.DrawImage(m_bmp, 0, 0);
        }

        /// <summary>
        /// Left empty so the background is not erased before the bitmap is copied; DrawItems clears
        /// the bitmap itself.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Thou shalt not override Control.OnPaintBackground(), lest
            // thou be chastized on high by purity king flicker :)
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            int needbuttom = -1;
            Focus();
            // A press outside every row sets the selection to -1, clearing it.
            m_selItem = HitTest(e.X, e.Y, ref needbuttom);

            if (m_selItem != -1)
            {
                TaskListItem item = m_list[m_selItem] as TaskListItem;
                if (item != null)
                {
                    // The leftmost Const.ColCheckbox pixels of a row are the checkbox column.
                    if (CheckBox == true && e.X < Const.ColCheckbox)
                    {
                        item.Checked = !item.Checked;
                    }
                    // The combo opens when the press is in the right-hand strip as wide as the
                    // combo and in the lower half of the row. For a row bottom of 61 and a row
                    // height of 31, y must lie between 46 and 61.
                    if (CheckBox == true
                        && e.X > (this.Width - SelectNotify.Width)
                        && e.X < (this.Width)
                        && e.Y > needbuttom - m_itemHeight / 2
                        && e.Y < needbuttom)
                    {
                        //这个到item的boudaries就显示下拉框。
                        ShowNotifyComBox(item);
                        Invalidate();
                    }
                    else
                        HideNotifyComBox();

                }
            }
            Invalidate();
            this.Update();
            // Raised on every mouse press, with null sender and arguments, whether or not the
            // selection changed.
            if (SelectItemChanged != null)
                SelectItemChanged(null, null);
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Down:
                    // From -1, Down selects row 0.
                    if (m_selItem < m_list.Count - 1)
                    {
                        m_selItem++;
                        EnsureVisible(m_selItem);
                    }
                    break;
                case Keys.Up:
                    if (m_selItem > 0)
                    {
                        m_selItem--;
                        EnsureVisible(m_selItem);
                    }
                    break;
                case Keys.Return:
                    // Return toggles the tick and opens the combo only when the row becomes
                    // ticked; unticking leaves the combo as it is.
                    if (CheckBox == true && m_selItem != -1)
                    {
                        TaskListItem item = m_list[m_selItem] as TaskListItem;
                        if (item != null)
                        {
                            item.Checked = !item.Checked;
                            if (item.Checked)
                                ShowNotifyComBox(item);
                            Invalidate();
                            this.Update();
                        }
                    }
                    break;
                case Keys.Right:
                    break;
            }

            base.OnKeyDown(e);
            // Raised for every key, including keys this method does not handle.
            if (SelectItemChanged != null)
                SelectItemChanged(null, null);
        }
        /// <summary>
        /// make sure item(index) is in view
        /// </summary>
        /// <param name="index"></param>
        public void EnsureVisible(int index)
        {
            if (index <= m_scrollBar.Value)
            {
                m_scrollBar.Value = index;
            }
            else if (index > m_scrollBar.Value + this.DrawCount)
            {
                m_scrollBar.Value = index - DrawCount + 1;
            }
            Invalidate();
            this.Update();
        }
        /// <summary>
        /// actually displayed items from start page
        /// </summary>
        protected int DrawCount
        {
            get
            {
                if (m_scrollBar.Value + m_scrollBar.LargeChange > m_scrollBar.Maximum)
                {
                    return m_scrollBar.Maximum - m_scrollBar.Value + 1;
                }
                return m_scrollBar.LargeChange;
            }
        }

        void scrollBar_ValueChanged(object sender, EventArgs e)
        {
            // The combo is placed over a row, so it is hidden whenever the rows move.
            HideNotifyComBox();
            m_scrollValue = m_scrollBar.Value;
            controlscroll = true;
            Invalidate();
        }

        /// <summary>
        /// Example: a text height of 13 gives a row height of 13*2+5 = 31, and a height of 268
        /// gives (268+30)/31 = 9 visible rows.
        /// </summary>
        void RecalcItems(System.Drawing.Graphics g)
        {
            m_textHeight = g.MeasureString("W", m_fontSummary).ToSize().Height;
            m_itemHeight = m_textHeight * 2 + 5;

            m_topItem = m_scrollValue;
            m_visibleCount = (this.Height + m_itemHeight - 1) / m_itemHeight;

            //changes appearup
            if ((m_selItem - m_topItem + 1) * m_itemHeight > this.Height)
            {
                m_topItem++;
                m_scrollValue++;
                if (controlscroll == true)
                {
                    controlscroll = false;
                    m_scrollDirty = false;
                }
                else
                {
                    m_scrollDirty = true;
                }
            }
            if (m_scrollDirty == true)
                RecalcScrollBar();
        }
        /// <summary>
        /// Maximum is the row count and the page is the visible count, at least 1. The bar is
        /// enabled once the count exceeds visible - 1. Setting Value to a new number raises
        /// ValueChanged, which sets controlscroll and asks for another paint.
        /// </summary>
        void RecalcScrollBar()
        {
            m_scrollBar.Maximum = m_list.Count;
            m_scrollBar.LargeChange = Math.Max(m_visibleCount, 1);
            m_scrollBar.Enabled = (m_visibleCount - 1) < m_list.Count;
            m_scrollBar.Value = m_scrollValue;
            m_scrollDirty = false;
        }

        /// <summary>
        /// MeasureString's float width is truncated by ToSize.
        /// </summary>
        int GetTextPixels(string text, Graphics g, Font font)
        {
            SizeF size = g.MeasureString(text, font);
            return size.ToSize().Width;
        }

        /// <summary>
        /// Works on at most the first 20 characters and shortens the string by two characters per
        /// recursion, down to less than two.
        /// </summary>
        private int GetTextWidth(string text, int width, Graphics g, Font font)
        {
            string temptext;
            temptext = text;

            if (text.Length > 20)
                text = text.Substring(0, 20);
            if (temptext.Length < 2 || GetTextPixels(temptext, g, font) < width)   //文本总宽度小于指定宽度，退出，返回原来的返回长度
                return temptext.Length;
            else
                return GetTextWidth(text.Substring(0, text.Length - 2), width, g, font);
        }


        /// <summary>
        /// Each row has two lines laid out right to left. Line one holds the method text at the
        /// right edge, the priority icon to its left, and the name filling the space back to the
        /// checkbox column. Line two holds the tick choice, the date or the urgency bar on the
        /// right, and the note in the remaining width.
        /// </summary>
        void DrawItems(Graphics g)
        {
            g.Clear(BackColor);
            Rectangle rc = new Rectangle(0, 0, Width - ScrollBarWidth, Height - 1);
            SolidBrush brushText;
            int ColCheckbox;

            if (CheckBox)
                ColCheckbox = Const.ColCheckbox;
            else
                ColCheckbox = 2;

            int y = 0;
            int index = 0;
            for (int i = 0; i < m_visibleCount; ++i)
            {
                index = i + m_topItem;
                if (index >= m_list.Count)
                    break;
                bool item_selected = (m_selItem == index);
                if (item_selected)
                {
                    g.FillRectangle(m_brushSelBack, 0, y, rc.Width, m_itemHeight);
                }
                TaskListItem item = m_list[index] as TaskListItem;

                brushText = (item.Status == Const.StatusOpen) ? m_brushText : m_brushClosedText;
                /*绘制优先级，方法，进度信息*/
                string status;
                status = item.Method; //list line1
                int left = rc.Width - GetTextPixels(status, g, m_fontSummary) - 2;
                g.DrawString(status, m_fontSummary, ((item_selected) ? m_brushSelText : brushText), left, y + 2);

                int imageIndex = -1;
                // Priority 1 and 2 use slot 2, priority 3 uses slot 1, and 4, 5 and any other
                // value use slot 0.
                switch (item.Priority)
                {
                    case 1: { imageIndex = 2; break; }
                    case 2: { imageIndex = 2; break; }
                    case 3: { imageIndex = 1; break; }
                    case 4: { imageIndex = 0; break; }
                    case 5: { imageIndex = 0; break; }
                    default: { imageIndex = 0; break; }
                }

                left -= Const.IconSize + Const.Span;

                g.DrawImage(m_icons[imageIndex], new Rectangle(left, y, Const.IconSize, Const.IconSize),
                    0, 0, Const.IconSize, Const.IconSize, GraphicsUnit.Pixel, m_iconAttributes);

                /*绘制任务名字和概述*/

                string taskname = "";
                taskname = item.TaskName;

                int widthtask = left - ColCheckbox;
                if (GetTextPixels(taskname, g, m_fontSummary) > widthtask)
                {
                    // Drops 2 more characters to make room for "...". If 14 characters fit, 12 are
                    // kept, and negative lengths are clamped to 0.
                    int textlength = GetTextWidth(taskname, widthtask, g, m_fontSummary) - 2;
                    if (textlength < 0)
                        textlength = 0;
                    taskname = taskname.Substring(0, textlength) + "...";
                }
                g.DrawString(taskname, m_fontSummary, ((item_selected) ? m_brushSelText : brushText), ColCheckbox, y + 2);

                int urgent_y = y + this.m_textHeight + 3;
                /*绘制任务进度和概述2*/
                int progress_x = 0;
                if (!item.Checked)
                {
                    if (m_displayDate == true)
                    {
                        string status1 = "";
                        // A due date on today's date shows Const.stringtoday plus the time; any
                        // other date shows the date and the time.
                        if (item.DateDue.Date == DateTime.Now.Date)
                        {
                            status1 = Const.stringtoday + item.DateDue.ToShortTimeString(); //list line2
                        }
                        else
                            status1 = item.DateDue.ToShortDateString() + " " + item.DateDue.ToShortTimeString();
                        progress_x = rc.Width - GetTextPixels(status1, g, m_fontDetails) - 2;
                        g.DrawString(status1, m_fontDetails, ((item_selected) ? m_brushSelText : brushText), progress_x, urgent_y);

                    }
                    else
                    {
                        // The bar starts ProgressWidth + 4 pixels from the right edge. Its left
                        // position then limits how wide the note may be.
                        progress_x = rc.Width - Const.ProgressWidth - 4;
                        DrawProgress(g, item.Urgency, (item.Status == Const.StatusOpen), progress_x, urgent_y);
                    }
                }
                else
                {
                    // Ticked rows show the chosen notify option in place of the date or the
                    // urgency bar.
                    progress_x = rc.Width - GetTextPixels(item.ComboBoxResult, g, m_fontDetails) - 2;
                    g.DrawString(item.ComboBoxResult, m_fontDetails, ((item_selected) ? m_brushSelText : brushText), progress_x, urgent_y);
                }

                string summary = item.Note;
                int width = progress_x - ColCheckbox;
                if (GetTextPixels(summary, g, m_fontDetails) > width)
                {
                    int textlength = GetTextWidth(summary, width, g, m_fontDetails) - 2;
                    if (textlength < 0)
                        textlength = 0;
                    summary = summary.Substring(0, textlength) + "...";
                }
                g.DrawString(summary, m_fontDetails, ((item_selected) ? m_brushSelText : brushText), ColCheckbox, urgent_y);

                if (CheckBox)
                {
                    // Centres the box vertically: for a row height of 31, (31 - 16) >> 1 = 7
                    // pixels down.
                    int detalleft = (m_itemHeight - Const.IconSize) >> 1;
                    if (item.Checked)
                        g.DrawImage(m_icons[4], new Rectangle(2, y + detalleft, Const.CheckIconSize, Const.CheckIconSize),
                     0, 0, Const.CheckIconSize, Const.CheckIconSize, GraphicsUnit.Pixel, m_iconAttributes);
                    else
                        g.DrawImage(m_icons[3], new Rectangle(2, y + detalleft, Const.CheckIconSize, Const.CheckIconSize),
                         0, 0, Const.CheckIconSize, Const.CheckIconSize, GraphicsUnit.Pixel, m_iconAttributes);
                }

                y += m_itemHeight;
                // No separator is drawn at or past the bottom edge.
                if (y < Height)
                    g.DrawLine(m_penSep, 0, y, rc.Width, y);
            }
            Pen rectanglePen = new Pen(Color.Black);
            g.DrawRectangle(rectanglePen, rc);
            rectanglePen.Dispose();
        }
        void DrawProgress(
            Graphics g,
            int progress,
            bool enabled,
            int x, int y)
        {

            // The fill uses integer division, so urgency 3 fills 43 of the 72 pixels. A closed
            // status uses the complete colour.
            g.FillRectangle(
                (enabled) ? m_brushProgress : m_brushProgressComplete,
                x, y + 2,
                progress * Const.ProgressWidth / Const.ProgressMaxNum,
                Const.ProgressHeight);
            g.DrawRectangle(
            m_penProgress,
                x, y + 2, Const.ProgressWidth, Const.ProgressHeight);
        }

        /// <summary>
        /// A hit needs y strictly inside a row, so a press exactly on a row's top line misses. On a
        /// hit, itembuttom is set to the row's last pixel. An early -1 return leaves itembuttom
        /// unchanged, which is why the caller starts it at -1.
        /// </summary>
        int HitTest(int x, int y, ref int itembuttom)
        {
            int iY = 0;
            int index = 0;
            for (int i = 0; i < m_visibleCount; i++)
            {
                index = i + m_topItem;
                if (index >= m_list.Count)
                    return -1;
                if (y > iY && y < (iY + m_itemHeight))
                {
                    itembuttom = iY + m_itemHeight - 1;
                    return index;
                }
                iY += m_itemHeight;
                if (iY > this.Height)
                    return -1;
            }
            itembuttom = -1;
            return -1;
        }

        void CreateGdiObjects()
        {
            // The bold font draws names and method text; the regular font draws the date, choice
            // and note.
            m_fontSummary = new Font(
                      Const.FontName, Const.FontSize, FontStyle.Bold);
            m_fontDetails = new Font(
                      Const.FontName, Const.FontSize, FontStyle.Regular);
            m_brushText = new SolidBrush(ForeColor);
            m_brushClosedText = new SolidBrush(Const.ClosedForeColor);
            m_brushSelText = new SolidBrush(Const.SelForeColor);
            m_brushSelBack = new SolidBrush(Const.SelBackColor);
            m_penSep = new Pen(Const.SepLine);
            m_brushProgress = new SolidBrush(Const.ProgressColor);
            m_brushProgressComplete = new SolidBrush(Const.ProgressCompleteColor);
            m_penProgress = new Pen(Const.ProgressFrameColor);
        }

        void CreateMemoryBitmap()
        {
            // Rebuilds the bitmap only on a size mismatch. The bitmap is narrower than the control
            // by ScrollBarWidth, and the scroll bar fills that right-hand strip at full height.
            if (m_bmp == null
                || m_bmp.Width != this.Width
                || m_bmp.Height != this.Height)
            {
                m_bmp = new Bitmap(Width - this.ScrollBarWidth, Height);
                this.m_scrollBar.Left = Width - this.ScrollBarWidth;
                m_scrollBar.Top = 0;
                m_scrollBar.Width = this.ScrollBarWidth;
                m_scrollBar.Height = Height;
            }
        }
    }
}
