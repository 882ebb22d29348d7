/*
 * Shared layout numbers, colours and display strings for drawing the task list. The three
 * notify-choice strings must equal the combo box entries and the cases NotifyForm switches on,
 * because both sides compare them as plain strings.
 */
using System.Drawing;

namespace Evravel.ToDoList
{
    class Const
    {
        public const string FontName = "Arial";
        public const float FontSize = 8.0f;
        public const int IconSize = 16;
        public const int CheckIconSize = 15;
        public const int Span = 2;
        public const int SummaryTextLimit = 20;
        public const int TaskNameTextLimit = 12;
        public const string stringtoday = "Today-";
        public const int ColCheckbox = 20;
        public const int ScrollBarWidth = 14;
        public const int ProgressHeight = 8;
        public const int ProgressWidth = 72;
        /// <summary>
        /// DrawItems compares an item's Status with this value to choose the normal text brush; any
        /// other status is drawn in ClosedForeColor.
        /// </summary>
        public const string StatusOpen = "Todo";
        public const string Done = "Done now";
        public const string Second10 = "After 1 minute";
        public const string Second20 = "After 2 minute";
        public const string menu0 = "Show Date";
        public const string menu1 = "-";
        public const string menu2 = "Show Urgency";


        public static Color ForeColor = SystemColors.WindowText;
        public static Color BackColor = SystemColors.Window;
        public static Color SelBackColor = SystemColors.Highlight;
        public static Color SelForeColor = SystemColors.HighlightText;
        public static Color ClosedForeColor = Color.Gray;
        public static Color SepLine = Color.DarkGray;
        public static Color ProgressColor = Color.Peru;
        public static Color ProgressCompleteColor = Color.Gray;
        public static Color ProgressFrameColor = Color.Gray;
        /// <summary>
        /// This is the urgency that fills the whole bar. The filled width is urgency *
        /// ProgressWidth / ProgressMaxNum, so urgency 3 gives 3*72/5 = 43 pixels.
        /// </summary>
        public static int ProgressMaxNum = 5;

        public Const()
        {
        }




    }
}
