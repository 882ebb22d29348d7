/*
 * Reads and writes the application's option values as a flat XML file whose element names are the
 * string constants of Setting, while the values themselves live in static fields of ConstantValue.
 * Load walks the file with a forward-only reader, remembers the last element name it recognised,
 * and parses the next text node into the matching ConstantValue field. Save writes those fields
 * back in a fixed order under an AppSettings root. Because both sides read and write
 * ConstantValue, whichever of them ran last decides what the rest of the program sees.
 * LoadSettings and LoadDefault only choose which file Load opens, and the two debug classes keep a
 * static list of tick counts.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;


namespace Evravel.ToDoList
{
    public class Setting
    {
        /// <summary>
        /// Root element name that Save writes. Load has no branch for it, so it lands in the
        /// unmatched branch and only clears the remembered name.
        /// </summary>
        public const string AppSettings = "AppSettings";
        
        /// <summary>
        /// Each ct constant is both the XML tag and a case label in Load's text switch. Renaming
        /// one changes the file format, and older files' elements with the old name then fall into
        /// the unmatched branch and are skipped.
        /// </summary>
        public const string ctName = "ctName";
        public const string ctPlace = "ctPlace";
        public const string ctPlaceMemo = "ctPlaceMemo";
        public const string ctNote = "ctNote";
        public const string ctImportance = "ctImportance";
        public const string ctUrgency = "ctUrgency";
        public const string ctTmMethod = "ctTmMethod";
        public const string ctTmIntervalValue = "ctTmIntervalValue";
        public const string ctTmIntervalUnit = "ctTmIntervalUnit";
        public const string ctRemindValue = "ctRemindValue";
        public const string ctRemindUnit = "ctRemindUnit";
        public const string ctTmLeadTimeValue = "ctTmLeadTimeValue";
        public const string ctTmLeadTimeUnit = "ctTmLeadTimeUnit";
        public const string ctEffort = "ctEffort";
        public const string ctDeleteTag = "ctDeleteTag";
        public const string ctLastTime = "ctLastTime";
        public const string ctBeginTime = "ctBeginTime";
        public const string ctLevel = "ctLevel";

        /// <summary>
        /// These are read and written like the ct values, except AppPath: Save writes it, but Load
        /// has no branch for it, so its text in the file is never assigned anywhere.
        /// </summary>
        public const string Notification = "Notification";
        public const string NotifyByRing = "NotifyByRing";
        public const string FactorImpotant = "FactorImpotant";
        public const string FactorUrgency = "FactorUrgency";
        public const string AppPath = "AppPath";

        /// <summary>
        /// DefaultPlace1 to DefaultPlace3 store only the Name of the matching ConstantValue place
        /// objects. DefaultSavePath, once loaded, also moves where later Save and LoadSettings
        /// calls look.
        /// </summary>
        public const string DefaultSavePath = "DefaultSavePath";
        public const string DefaultPlace1 = "DefaultPlace1";
        public const string DefaultPlace2 = "DefaultPlace2";
        public const string DefaultPlace3 = "DefaultPlace3";

        /// <summary>
        /// The class holds no instance state, so an instance only serves to call Load, Save and the
        /// two wrappers.
        /// </summary>
        public Setting()
        {
            
        }

        /// <summary>
        /// Returns false only when neither the resolved file nor the AppPath fallback exists.
        /// Malformed content throws instead of returning false, and fields parsed before the bad
        /// one keep their new values.
        /// </summary>
        public bool Load(string filename)
        {
            // A null name passes this test untouched, but File.Exists returns false for null, so
            // it still ends at the .bak fallback below.
            if(filename == "" || filename == String.Empty)
            {
                filename = ConstantValue.DefaultSavePath + "AppSettings.xml";
            }
            // The fallback applies to any missing file, not only the default one. For example,
            // LoadDefault asking for DefaultSettings.bak ends up reading AppPath +
            // "AppSettings.bak" when that file is absent.
            if(!File.Exists(filename))
            {
                filename = ConstantValue.AppPath + "AppSettings.bak";
            }
            if(!File.Exists(filename))
            {
                return false;
            }

            // Declared outside the try so the finally block can reach it.
            XmlReader xr = null;
            try 
	        {
                xr = new XmlTextReader(filename);
                
                // namestring carries the last recognised element name from its Element node to the
                // following Text node. nullvaluestring matches no case label in the text switch,
                // so assigning it makes the next text be ignored.
                string namestring =  string.Empty, nullvaluestring = string.Empty;

                while(xr.Read())
                {
                    // notice that no schema validation is performed.
                    switch (xr.NodeType)
                    {
                        // Any element not listed here, including AppSettings and AppPath, resets
                        // namestring, so text inside it is dropped rather than written into the
                        // previous field.
                        case XmlNodeType.Element:
                            // save the node name
                            // 1. if it is "ctName"
                            if (xr.Name == ctName)
                            {
                                // no attributes, no childnode
                                namestring = ctName;
                            }
                            else if (xr.Name == ctPlace)
                                namestring = ctPlace;
                            else if (xr.Name == ctPlaceMemo)
                                namestring = ctPlaceMemo;
                            else if (xr.Name == ctNote)
                                namestring = ctNote;
                            else if (xr.Name == ctImportance)
                                namestring = ctImportance;
                            else if (xr.Name == ctUrgency)
                                namestring = ctUrgency;
                            else if (xr.Name == ctTmMethod)
                                namestring = ctTmMethod;
                            else if (xr.Name == ctTmIntervalValue)
                                namestring = ctTmIntervalValue;
                            else if (xr.Name == ctTmIntervalUnit)
                                namestring = ctTmIntervalUnit;
                            else if (xr.Name == ctRemindValue)
                                namestring = ctRemindValue;
                            else if (xr.Name == ctRemindUnit)
                                namestring = ctRemindUnit;
                            else if (xr.Name == ctTmLeadTimeValue)
                                namestring = ctTmLeadTimeValue;
                            else if (xr.Name == ctTmLeadTimeUnit)
                                namestring = ctTmLeadTimeUnit;
                            else if (xr.Name == ctEffort)
                                namestring = ctEffort;
                            else if (xr.Name == ctDeleteTag)
                                namestring = ctDeleteTag;
                            else if (xr.Name == ctLastTime)
                                namestring = ctLastTime;
                            else if (xr.Name == ctBeginTime)
                                namestring = ctBeginTime;
                            else if (xr.Name == ctLevel)
                                namestring = ctLevel;
                            else if (xr.Name == Notification)
                                namestring = Notification;
                            else if (xr.Name == NotifyByRing)
                                namestring = NotifyByRing;
                            else if (xr.Name == FactorImpotant)
                                namestring = FactorImpotant;
                            else if (xr.Name == FactorUrgency)
                                namestring = FactorUrgency;
                            else if (xr.Name == DefaultSavePath)
                                namestring = DefaultSavePath;
                            else if (xr.Name == DefaultPlace1)
                                namestring = DefaultPlace1;
                            else if (xr.Name == DefaultPlace2)
                                namestring = DefaultPlace2;
                            else if (xr.Name == DefaultPlace3)
                                namestring = DefaultPlace3;
                            else 
                                namestring = nullvaluestring;
                            break;

                        // The parse calls throw FormatException on bad text, which ends the load
                        // at that element. Save writes bools with ToString, for example "True",
                        // and Boolean.Parse accepts that back.
                        case XmlNodeType.Text:
                            switch (namestring)
                            {
                                case ctName:
                                    ConstantValue.ctName = xr.Value;
                                    break;
                                // Save writes ctAnyPlace.Name under this tag, and no field is
                                // restored from it.
                                case ctPlace:
                                    // do nothing
                                    break;
                                case ctPlaceMemo:
                                    ConstantValue.ctPlaceMemo = xr.Value;
                                    break;
                                case ctNote:
                                    ConstantValue.ctNote = xr.Value;
                                    break;
                                case ctImportance:
                                    // Both Save's ToString and Int32.Parse use the current culture
                                    // for integers, so a file round-trips on the same machine.
                                    ConstantValue.ctImportance = Int32.Parse(xr.Value);
                                    break;
                                case ctUrgency:
                                    ConstantValue.ctUrgency = Int32.Parse(xr.Value);
                                    break;
                                case ctTmMethod:
                                    ConstantValue.ctTmMethod = TodoGlobal.StringtoMethorEnum(xr.Value);
                                    break;
                                case ctTmIntervalValue:
                                    ConstantValue.ctTmIntervalValue = Int32.Parse(xr.Value);
                                    break;
                                case ctTmIntervalUnit:
                                    ConstantValue.ctTmIntervalUnit = TodoGlobal.StringtoTimeEnum(xr.Value);
                                    break;
                                case ctTmLeadTimeValue:
                                    ConstantValue.ctTmLeadTimeValue = Int32.Parse(xr.Value);
                                    break;
                                case ctTmLeadTimeUnit:
                                    ConstantValue.ctTmLeadTimeUnit = TodoGlobal.StringtoTimeEnum(xr.Value);
                                    break;
                                case ctRemindValue:
                                    ConstantValue.ctRemindValue = Int32.Parse(xr.Value);
                                    break;
                                case ctRemindUnit:
                                    ConstantValue.ctRemindUnit = TodoGlobal.StringtoTimeEnum(xr.Value);
                                    break;
                                case ctEffort:
                                    ConstantValue.ctEffort = Int32.Parse(xr.Value);
                                    break;
                                case ctDeleteTag:
                                    ConstantValue.ctDeleteTag = Boolean.Parse(xr.Value);
                                    break;
                                case ctLastTime:
                                    // Parsed with ConstantValue.ConstCulture to match Save's
                                    // ToString(ConstantValue.ConstCulture), so the stored times do
                                    // not depend on the machine's regional settings.
                                    ConstantValue.ctLastTime = DateTime.Parse(xr.Value, ConstantValue.ConstCulture);
                                    break;
                                case ctBeginTime:
                                    ConstantValue.ctBeginTime = DateTime.Parse(xr.Value, ConstantValue.ConstCulture);
                                    break;
                                case ctLevel:
                                    ConstantValue.ctLevel = Int32.Parse(xr.Value);
                                    break;
                                case Notification:
                                    ConstantValue.Notification = Boolean.Parse(xr.Value);
                                    break;
                                case NotifyByRing:
                                    ConstantValue.NotifyByRing = Boolean.Parse(xr.Value);
                                    break;
                                case FactorImpotant:
                                    ConstantValue.FactorImpotant = Int32.Parse(xr.Value);
                                    break;
                                case FactorUrgency:
                                    ConstantValue.FactorUrgency = Int32.Parse(xr.Value);
                                    break;
                                case DefaultSavePath:
                                    // Replacing DefaultSavePath here redirects every later
                                    // default-named Save and LoadSettings call.
                                    ConstantValue.DefaultSavePath = xr.Value;
                                    break;
                                case DefaultPlace1:
                                    // Only the Name of the existing DefaultPlace objects is
                                    // changed, so those objects must already exist before Load
                                    // runs.
                                    ConstantValue.DefaultPlace1.Name = xr.Value;
                                    break;
                                case DefaultPlace2:
                                    ConstantValue.DefaultPlace2.Name = xr.Value;
                                    break;
                                case DefaultPlace3:
                                    ConstantValue.DefaultPlace3.Name = xr.Value;
                                    break;

                            }
                            break;
                        case XmlNodeType.Attribute:
                            break;
                        case XmlNodeType.EndElement:
                            break;
                        default:
                            break;
                    }
                }
	        }
	        catch(XmlException e)
	        {
                // Both catch blocks rethrow, so a parse error reaches the caller as an exception
                // and not as a false result.
                throw e;
	        }
	        catch (Exception e)
	        {
                throw e;
	        }
	        finally
            {
                // Runs on success and on error alike and releases the file handle the reader
                // opened.
                xr.Close();
            }
           
            // True means a file was found and read to its end.
            return true;
        }

        /// <summary>
        /// Writes every setting in a fixed order, whatever Load read. FileMode.Create replaces an
        /// existing file of the same name.
        /// </summary>
        public void Save(string filename)
        {
            // An empty name becomes DefaultSavePath + "AppSettings.xml", the same first choice
            // Load uses, so LoadSettings reads back what Save("") wrote.
            if(filename == "" || filename == String.Empty)
            {
                filename = ConstantValue.DefaultSavePath + "AppSettings.xml";
            }

            // Only DefaultSavePath is created. A caller-supplied name in another folder needs that
            // folder to exist already.
            if (!Directory.Exists(ConstantValue.DefaultSavePath))
            {
                Directory.CreateDirectory(ConstantValue.DefaultSavePath);
            }

            FileStream fs = new FileStream(filename, FileMode.Create);
            XmlWriter xw = XmlWriter.Create(fs);
            
            xw.WriteStartDocument();
            xw.WriteStartElement(AppSettings);
            xw.WriteElementString(ctName, TodoGlobal.XmltextConvert(ConstantValue.ctName));
            // The ctPlace tag holds the name of ctAnyPlace, which Load skips.
            xw.WriteElementString(ctPlace, TodoGlobal.XmltextConvert(ConstantValue.ctAnyPlace.Name));
            xw.WriteElementString(ctPlaceMemo, TodoGlobal.XmltextConvert(ConstantValue.ctPlaceMemo));
            xw.WriteElementString(ctNote, TodoGlobal.XmltextConvert(ConstantValue.ctNote));
            // Numbers, enums and bools are written with plain ToString, which gives the forms
            // Load's Parse calls and converters read.
            xw.WriteElementString(ctImportance, ConstantValue.ctImportance.ToString());
            xw.WriteElementString(ctUrgency, ConstantValue.ctUrgency.ToString());
            xw.WriteElementString(ctTmMethod, ConstantValue.ctTmMethod.ToString());
            xw.WriteElementString(ctTmIntervalValue, ConstantValue.ctTmIntervalValue.ToString());
            xw.WriteElementString(ctTmIntervalUnit, ConstantValue.ctTmIntervalUnit.ToString());
            xw.WriteElementString(ctRemindValue, ConstantValue.ctRemindValue.ToString());
            xw.WriteElementString(ctRemindUnit, ConstantValue.ctRemindUnit.ToString());
            xw.WriteElementString(ctTmLeadTimeValue, ConstantValue.ctTmLeadTimeValue.ToString());
            xw.WriteElementString(ctTmLeadTimeUnit, ConstantValue.ctTmLeadTimeUnit.ToString());
            xw.WriteElementString(ctEffort, ConstantValue.ctEffort.ToString());
            xw.WriteElementString(ctDeleteTag, ConstantValue.ctDeleteTag.ToString());
            // Times use ConstCulture so that Load's DateTime.Parse with the same culture can read
            // them.
            xw.WriteElementString(ctLastTime, ConstantValue.ctLastTime.ToString(ConstantValue.ConstCulture));
            xw.WriteElementString(ctBeginTime, ConstantValue.ctBeginTime.ToString(ConstantValue.ConstCulture));
            xw.WriteElementString(ctLevel, ConstantValue.ctLevel.ToString());
            xw.WriteElementString(Notification, ConstantValue.Notification.ToString());
            xw.WriteElementString(NotifyByRing, ConstantValue.NotifyByRing.ToString());
            xw.WriteElementString(FactorImpotant, ConstantValue.FactorImpotant.ToString());
            xw.WriteElementString(FactorUrgency, ConstantValue.FactorUrgency.ToString());
            // AppPath is written here, but Load never restores it.
            xw.WriteElementString(AppPath, TodoGlobal.XmltextConvert(ConstantValue.AppPath));
            xw.WriteElementString(DefaultSavePath, TodoGlobal.XmltextConvert(ConstantValue.DefaultSavePath));
            xw.WriteElementString(DefaultPlace1, TodoGlobal.XmltextConvert(ConstantValue.DefaultPlace1.Name));
            xw.WriteElementString(DefaultPlace2, TodoGlobal.XmltextConvert(ConstantValue.DefaultPlace2.Name));
            xw.WriteElementString(DefaultPlace3, TodoGlobal.XmltextConvert(ConstantValue.DefaultPlace3.Name));
            xw.WriteEndElement();
            xw.WriteEndDocument();
            // The writer is closed before the stream so its buffered output is flushed into fs
            // before the file is closed.
            xw.Close();
            fs.Close();

        }

        /// <summary>
        /// Looks for DefaultSettings.bak in AppPath. If that file is missing, Load falls back to
        /// AppSettings.bak, and it returns false only when both are absent.
        /// </summary>
        public bool LoadDefault()
        {
            return Load(ConstantValue.AppPath + "DefaultSettings.bak");
        }

        /// <summary>
        /// An empty name makes Load try DefaultSavePath + "AppSettings.xml" first and then AppPath
        /// + "AppSettings.bak".
        /// </summary>
        public bool LoadSettings()
        {
            return Load("");
        }
    }


    /// <summary>
    /// Only for debug
    /// </summary>
    public class DebugTool
    {
        /// <summary>
        /// Holds TickCount readings and also raw integers added through Addstr, in call order.
        /// </summary>
        public static List<int> Ticks = new List<int>();
        public static bool isDebug = true;

        /// <summary>
        /// Environment.TickCount counts milliseconds since system start and turns negative after
        /// about 24.9 days, so the difference between two entries gives elapsed milliseconds.
        /// </summary>
        public static int Gettick()
        {
            return Environment.TickCount;
        }

        public static void AddTick()
        {
            Ticks.Add(DebugTool.Gettick());
        }

        /// <summary>
        /// Appends the given integer to Ticks unchanged, mixing it with the tick readings.
        /// </summary>
        public static void Addstr(int s)
        {
            Ticks.Add(s);
        }
        public static void ShowResult(bool showmessage)
        {
        }
        /// <summary>
        /// Clearing and then adding a fresh reading makes Ticks[0] the baseline for later entries.
        /// </summary>
        public static void ReSet()
        {
            DebugTool.Ticks.Clear();
            DebugTool.AddTick();
        }
    }

    /// <summary>
    /// Only for debug
    /// </summary>
    public class DebugFile
    {
        public static void Add(string s)
        {
        }
    }
}
