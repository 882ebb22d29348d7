/*
 * Keeps program-wide defaults, element and option names, and display texts as static members of
 * one class, plus a helper that asks the device shell for a special folder path. Many members are
 * plain static fields rather than constants, so any code may change them at run time, and every
 * later reader sees the new value. The Task constructor copies the ct defaults into each new task.
 * Notifies reads NotifyByRing and Notification on every timer tick to decide whether to ring and
 * whether to show its pop-up.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Runtime.InteropServices;
using System.Reflection;
using System.IO;
using System.Globalization;
using OpenNETCF.Media.WaveAudio;

namespace Evravel.ToDoList
{
    public class ConstantValue
    {

        /// <summary>
        /// These folder identifiers are handed unchanged to SHGetSpecialFolderPath as its nFolder
        /// argument, so each value has to stay equal to the shell's own constant for that folder.
        /// Renumbering one would make the call return a different folder.
        /// </summary>
        public enum CSIDL { CSIDL_DESKTOP = 0x0,
            CSIDL_PROGRAMS = 0x0002,
            CSIDL_PERSONAL = 0x0005,
            CSIDL_FAVORITES_GRYPHON = 0x0006,
            CSIDL_STARTUP = 0x0007,
            CSIDL_APPDATA = 0x001a }

        /// <summary>
        /// Bound to coredll.dll, the Windows CE system library, so this call resolves only on a
        /// Windows CE device. The enum argument is marshalled as its underlying integer value.
        /// </summary>
        [DllImport("coredll.dll")]
        static extern bool SHGetSpecialFolderPath(int hwndOwner, string lpszPath, CSIDL nFolder, bool fCreate);

        /// <summary>
        /// Returns the path of the given folder. The result is read back from the string passed to
        /// the native call, then cut at the first null character, which ends the text the call
        /// wrote.
        /// </summary>
        public static string getSpecialFolderPath(CSIDL csidl)
        {
            // A 255-space string is passed as the output buffer, and its length sets the longest
            // path that can come back.
            string sb = "".PadLeft(255,' ');
            SHGetSpecialFolderPath(0, sb, csidl, false);
            // If the buffer holds no null character, the padded string is returned as it is,
            // trailing spaces included. Callers therefore get 255 spaces back when nothing was
            // written.
            if (sb.IndexOf('\0') > -1)
            {
                sb = sb.Substring(0, sb.IndexOf('\0'));
            }
            return sb;
        }

        //string
        public static string ctName = "Task name";
        public static string ctPlaceMemo = "Memo of place";

        /// <summary>
        /// This is one shared instance with a fixed identifier. The Task constructor assigns this
        /// same object to every new task, so changing its fields changes the default place of all
        /// such tasks at once.
        /// </summary>
        public static Place ctAnyPlace = new Place("ab3da184-9b5e-4ea0-92af-07c29b02b5fc", "Anyplace");
        public static string ctNote = "input notes";

        public const string stringoptionfilepath="filepath";
        public const string stringoptionapppath="apppath";
        public const string stringoptionregtype="regtype";
        public const string pcuploadtasksname = "AllTasksformpc.xml";
        public const string pcuploadplacesname = "AllPlacesformpc.xml";

        /// <summary>
        /// An empty culture name gives the invariant culture, which formats numbers and dates the
        /// same way whatever the device's regional settings are.
        /// </summary>
        public static readonly CultureInfo ConstCulture = new CultureInfo("");    
        /// <summary>
        /// Directory of the executing assembly, with a trailing slash so a file name can be
        /// appended directly.
        /// </summary>
        public static string AppPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "/";
        /// <summary>
        /// Computed when the class is first used, from the environment's application-data folder.
        /// </summary>
        public static string DefaultSavePath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "/Evravel/TodoList/";

        public static string productvertion = "1.2.0, Build 388";

        //const 
        public static int ctImportance = 3;
        /// <summary>
        /// Except for ctBeginTime and NotifyTraversingTime, these are the values the Task
        /// constructor copies into each new task, starting with ctImportance just above. Changing
        /// one at run time affects only tasks created afterwards.
        /// </summary>
        public static int ctUrgency = 1;
        public static Task.enuTmMethod ctTmMethod = Task.enuTmMethod.once;
        public static Task.enuStatus ctStatus = Task.enuStatus.Todo;
        public static int ctTmIntervalValue = 1;
        public static Task.enuTimeUnit ctTmIntervalUnit = Task.enuTimeUnit.Day;
        public static int ctTmLeadTimeValue = 5;
        public static Task.enuTimeUnit ctTmLeadTimeUnit = Task.enuTimeUnit.Minute;
        public static int ctRemindValue = 5;
        public static Task.enuTimeUnit ctRemindUnit = Task.enuTimeUnit.Minute;
        public static int ctEffort = 3;
        public static bool ctDeleteTag = false;
        /// <summary>
        /// New tasks start with TmLastTime at this fixed past date. Task.Overtime compares the
        /// current time with TmLastTime, so it is true for them until TmLastTime is moved forward.
        /// </summary>
        public static DateTime ctLastTime = new DateTime(2000,1,1);
        public static DateTime ctBeginTime = new DateTime(2000, 1, 1);
        public static int ctLevel = -1;
        public static TimeSpan NotifyTraversingTime = new TimeSpan(24, 0, 0);

        //xml
        public const string XmlRootNode = "TaskList";
        public const string XmlTaskNode = "Task";
        public const string XmlNameNode = "Name";
        public const string XmlDoneStatus = "DoneStatus";
        public const string XmlCreateingTimeNode = "Creatingtime";
        public const string XmlBegintimeNode = "Begintime";
        public const string XmlImportanceNode = "Importance";
        public const string XmlUrgencyNode = "Urgency";
        public const string XmlEffortNode = "Effort";
        public const string XmlPlaceNode = "Place";
        public const string XmlTaskmethodNode = "Taskmethod";
        public const string XmlIntervalValueNode = "IntervalValue";
        public const string XmlIntervalUnitNode = "IntervalUnit";
        public const string XmlLeadTimeValueNode = "LeadTimeValue";
        public const string XmlLeadTImeUnitNode = "LeadTImeUnit";
        public const string XmlRemindValueNode = "RemindValue";
        public const string XmlRemindUnitNode = "RemindUnit";
        public const string XmlLastTimeNode = "LastTime";
        public const string XmlNoteNode = "Note";
        public const string XmlDeleteNode = "Delete";
        public const string XmlLevelNode = "Level";
        public const string XmlSubTasksNode = "SubTasks";

        //places
        public static Place DefaultPlace1 = new Place("Company");
        /// <summary>
        /// Built from a name only, unlike ctAnyPlace, which is also given a fixed identifier
        /// string.
        /// </summary>
        public static Place DefaultPlace2 = new Place("Shopping");
        public static Place DefaultPlace3 = new Place("Home");

        /// <summary>
        /// Display texts for combo boxes, list columns, form titles and menu items. The
        /// cbImportant, cbEffort and cbUrgency groups hold five labels each, ordered from the
        /// lowest step to the highest.
        /// </summary>
        public static String NewPlace = "[New Place...]";
        public static String cbAllPlaces = "All Places";
        public static String cbAllMethod = "All";
        public static String cbImportant1 = "Not Important";
        public static String cbImportant2 = "Less Important";
        public static String cbImportant3 = "Important"; 
        public static String cbImportant4 = "Very Important";
        public static String cbImportant5 = "Most Important";
        public static String cbEffort1 = "No Effort";
        public static String cbEffort2 = "Less Effort";
        public static String cbEffort3 = "Effort";
        public static String cbEffort4 = "Good Effort";
        public static String cbEffort5 = "High Effort";
        public static String cbUrgency1 = "Not Urgency";
        public static String cbUrgency2 = "Less Urgency";
        public static String cbUrgency3 = "Urgency";
        public static String cbUrgency4 = "Very Urgency";
        public static String cbUrgency5 = "Most Urgency";

        public static String lvTodoColumnsName = "Task Name";
        public static String lvTodoColumnsDate = "Date";

        public static String lvDoneColumnsName = "Task Name";
        public static String lvDoneColumnsNote = "Remarks";
        public static String lvDoneColumnsDate = "Date";

        public static String FormTask = "Tasks";
        public static String FormToDo = "ToDo List";
        public static String FormDone = "Done List";
        public static String FormSearch = "Tasks Search";

        public static String MenuSearch = "Show Search";
        public static String MenuReturn = "Hide Search";
        public static String MenuToTask = "To Task List";
        public static String MenuToTodo = "To Todo List";
        public static String MenuToDone = "To Done List";
        public static String MenuToGeneral = "To General";
        public static String MenuToTime = "To Time";
        public static String MenuToNote = "To Note";
        public static String MenuCancel = "Cancel";
        public static String MenuTask = "Task";

        public static String MenuRight = "Menu";
        public static String MenuTaskView = "Edit Task";
        public static String MenuTaskSelect = "Select Task";
        public static String MenuTodoDone = "Done it";
        public static String MenuDonemove = "Undo it";
        public static String MenuRemove = "Remove Task";
        public static String MenuUnremove = "Unremove Task";
        public static String MenuMoveto = "Move to";
        public static String MenuMovebefore = "Move before";
        public static String MenuSetting = "Settings...";
        public static String MenuPlaces = "Places...";
        public static String MenuPosition = "Position";
        public static String MenuMoveUp = "Move Up";
        public static String MenuMoveDown = "Move Down";
        public static String MenuUpALevel = "Up a Level";
        public static String MenuDownALevel = "Down a Level";
        public static String MenuAbout = "About...";
        public static String MenuExit = "Exit";
        public static String MenuTry = "Try";
        public static String MenuReg = "Register";
        public static String MenuSavePlace = "Save Place";
        public static String MenuNewPlace = "New Place";

        public static String MenuClose = "Close";
        public static String MenuSaveClose = "Save And Close";

        public static int InputTimerInterval = 300;

        /// <summary>
        /// Both switches start off. A due reminder then still raises NotifyEventBegin, but it
        /// neither rings nor shows the pop-up until some other code sets them to true.
        /// </summary>
        public static bool NotifyByRing = false;
        public static bool Notification = false;

        public static string TaskStateDone = "The task is Done ,do you want to undone the task?";

        public static int FactorImpotant = 5;
        public static int FactorUrgency = 5;
        public static string TaskConfirm = "Task Change";

        //for reg
        public static string RegTimePath1 = "Software\\Evravel\\ToDoList";
        public static string RegTimePath2 = "Software\\Microsoft\\Inbox\\Settings";
        public static string RegTimeName = "SettingCode";
        public static string RegCodeName = "RegCode";

        public static string RegEvravelPath = "Software\\Evravel";
        public static string TimeOver = "Trial end and You can buy the product on www.evravel.example";
    }
}
