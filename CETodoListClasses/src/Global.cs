/*
 * Holds process-wide settings as writable static fields, and adds helpers that load an embedded
 * bitmap and give the folder of the running assembly.
 */
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using System.Drawing;


namespace Evravel.ToDoList
{
    public static class Global
    {
             public static int NotifyFormNow = 604800; //1 weeks

             public static string skin = "";
             public static bool AutoStart = true;
             public static int Remindtime = 300; //5 minutes
             public static bool Notification = true;
             public static bool NotifyByRing = true;
             public static string WaveFileName = @"Music/Alarm1.wav";

        public static int Additem = 3;

             public static Bitmap LoadImage(string imageName)
             {
                 // The resource name is the fixed CETodoListClasses.Image. prefix plus imageName.
                 // A name with no matching resource gives a null stream rather than an image.
                 return (new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("CETodoListClasses.Image." + imageName)));
             }

        /// <summary>
        /// This is computed once, when the type is first used. It ends with a forward slash, so a
        /// file name can be appended to it directly.
        /// </summary>
        public static readonly string AppPath
            = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"/";
    }
}
