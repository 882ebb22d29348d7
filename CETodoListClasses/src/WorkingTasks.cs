/*
 * Holds a task tree under a synthetic RootTask and converts it to and from an XML file. SaveToFile
 * writes a TaskList root and hands RootTask's children to TasksaveTraversing, which recurses
 * preorder and writes each Task with its fields and a nested SubTasks element for its children.
 * LoadFromFile reads that layout with a forward-only reader, keeping a stack of parent tasks that
 * grows on each non-empty SubTasks start tag and shrinks on its end tag, and assigns each text
 * node to the field named by the last element seen. TaskLoadTraversing reads the same layout from
 * already-parsed XmlNodes by recursion. Places are stored as keys and resolved through places,
 * which must be set before either loader runs.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using Evravel.ToDoList;

namespace Evravel.ToDoList
{
    public class WorkingTasks
    {
        /// <summary>
        /// the root task
        /// </summary>
        public Task RootTask;

        /// <summary>
        /// 全局的地点对象的集合
        /// </summary>
        public Places places;

        /// <summary>
        /// WorkingTasks构造函数
        /// </summary>
        public WorkingTasks()
        {
            // The root is level 0 and named "RootTask" but is never written itself; only its
            // children become top-level Task elements in the file.
            RootTask = new Task();
            RootTask.Level = 0;
            RootTask.Name = "RootTask";
        }

        /// <summary>
        /// Traversing the subtasks and save them to KVPair by preorderveral
        /// </summary>
        /// <param name="tasktree"></param>
        /// <param name="wt"></param>
        public void TasksaveTraversing(TaskTree tasktree,XmlWriter wt)
        {
            // Keeps the message box to one display per sibling list. Each recursive call starts
            // with its own false flag, so a nested list can show the message again.
            bool placeNotFind = false;
            foreach (Task t in tasktree)
            {
                wt.WriteStartElement("Task");
                // Name and Creatingtime are written as attributes and all other fields as child
                // elements. LoadFromFile reads the attributes through SetAttributeValue.
                wt.WriteAttributeString("Name", TodoGlobal.XmltextConvert(t.Name));
                wt.WriteAttributeString("Creatingtime", t.CreatingTime.ToString(ConstantValue.ConstCulture));
                wt.WriteElementString("Begintime", t.BeginTime.ToString(ConstantValue.ConstCulture));
                wt.WriteElementString("Importance", t.Importance.ToString());
                wt.WriteElementString("Urgency", t.Urgency.ToString());
                wt.WriteElementString("Effort", t.Effort.ToString());
                // Writing ctAnyPlace's key keeps a parseable key in every Place element, since
                // both loaders require one.
                if (t.Place == null)
                {
                    // 如果为null，保存ctAnyPlace
                    if (!placeNotFind)
                    {
                        MessageBox.Show("Places.xml not found!");
                    }
                    placeNotFind = true;
                    wt.WriteElementString("Place", TodoGlobal.XmltextConvert(ConstantValue.ctAnyPlace.Key.ToString()));
                }
                else
                {
                    // The key is written with ToString and read back with XmlConvert.ToGuid in
                    // TaskLoadTraversing, which accepts the standard hyphenated Guid form.
                    wt.WriteElementString("Place", TodoGlobal.XmltextConvert(t.Place.Key.ToString()));
                }
                wt.WriteElementString("Taskmethod", TodoGlobal.XmltextConvert(t.TmMethod.ToString()));
                wt.WriteElementString("IntervalValue", t.TmIntervalValue.ToString());
                wt.WriteElementString("IntervalUnit", t.TmIntervalUnit.ToString());
                wt.WriteElementString("LeadTimeValue", t.TmLeadTimeValue.ToString());
                // The tag is spelled "LeadTImeUnit" with a capital I, and both loaders match that
                // exact spelling, so all three places must change together.
                wt.WriteElementString("LeadTImeUnit", t.TmLeadTimeUnit.ToString());
                wt.WriteElementString("RemindValue", t.TmRemindValue.ToString());
                wt.WriteElementString("RemindUnit", t.TmRemindUnit.ToString());
                wt.WriteElementString("DoneStatus", t.DoneStatus.ToString());
                wt.WriteElementString("LastTime", t.TmLastTime.ToString(ConstantValue.ConstCulture));
                wt.WriteElementString("Note",TodoGlobal.XmltextConvert(t.Note));
                wt.WriteElementString("Delete", t.DeleteTag.ToString());
                wt.WriteElementString("Level", t.Level.ToString());
                
                // SubTasks is always written, so a task without children gets an element with no
                // content, which the writer emits in self-closing form. LoadFromFile relies on
                // that form to skip its parent push.
                wt.WriteStartElement("SubTasks");
                if (t.SubTasks.Count != 0)
                    TasksaveTraversing(t.SubTasks, wt);
                wt.WriteEndElement();
                wt.WriteEndElement();
            }
        }

        /// <summary>
        /// Every node in the list must be a Task element, or an exception is thrown. Any missing
        /// child element makes SelectSingleNode return null, so the InnerText access throws and the
        /// load stops partway.
        /// </summary>
        public void TaskLoadTraversing(XmlNodeList nodelist,Task parent)
        {
            foreach (XmlNode tn in nodelist)
            {
                if (tn.Name != "Task")
                    throw new Exception("Error Task Node");
                XmlElement te = (XmlElement)tn;
                Task t = new Task();
                t.Name = te.GetAttribute("Name");
                t.CreatingTime = DateTime.Parse(te.GetAttribute("Creatingtime"), ConstantValue.ConstCulture);

                t.BeginTime = DateTime.Parse(te.SelectSingleNode("Begintime").InnerText, ConstantValue.ConstCulture);
                t.Importance = Int32.Parse(te.SelectSingleNode("Importance").InnerText);
                t.Urgency = Int32.Parse(te.SelectSingleNode("Urgency").InnerText);
                t.Effort = Int32.Parse(te.SelectSingleNode("Effort").InnerText);
                t.DoneStatus = TodoGlobal.StringtoStatusEnum(te.SelectSingleNode("DoneStatus").InnerText);
                // The key is turned into a Guid before lookup, while LoadFromFile passes the raw
                // string to GetFromKey.
                Guid placeKey = XmlConvert.ToGuid(te.SelectSingleNode("Place").InnerText);
                t.Place = this.places.GetFromKey(placeKey);
                t.TmMethod = TodoGlobal.StringtoMethorEnum(te.SelectSingleNode("Taskmethod").InnerText);
                t.TmIntervalValue = Int32.Parse(te.SelectSingleNode("IntervalValue").InnerText);
                t.TmIntervalUnit = TodoGlobal.StringtoTimeEnum(te.SelectSingleNode("IntervalUnit").InnerText);
                t.TmRemindValue = Int32.Parse(te.SelectSingleNode("RemindValue").InnerText);
                t.TmRemindUnit = TodoGlobal.StringtoTimeEnum(te.SelectSingleNode("RemindUnit").InnerText);
                t.TmLeadTimeValue = Int32.Parse(te.SelectSingleNode("LeadTimeValue").InnerText);
                t.TmLeadTimeUnit = TodoGlobal.StringtoTimeEnum(te.SelectSingleNode("LeadTImeUnit").InnerText);
                t.TmLastTime = DateTime.Parse(te.SelectSingleNode("LastTime").InnerText, ConstantValue.ConstCulture);
                t.Note = te.SelectSingleNode("Note").InnerText;// 不要解码
                t.DeleteTag = Boolean.Parse(te.SelectSingleNode("Delete").InnerText);
                t.Level = Int32.Parse(te.SelectSingleNode("Level").InnerText);
                XmlNode SubTasksnode = te.SelectSingleNode("SubTasks");
                // t is attached under parent before its children are read, so the tree is built
                // top-down in document order.
                parent.SubTasks.Add(parent, t);
                if (SubTasksnode.HasChildNodes)
                    TaskLoadTraversing(SubTasksnode.ChildNodes, t);
            }
        }

        /// <summary>
        /// Save the tasks in the xml format
        /// </summary>
        public void SaveToFile(string filename)
        {
            // An empty name resolves to DefaultSavePath + "AllTasks.xml", the same first choice
            // LoadFromFile uses.
            if(filename == "" || filename == String.Empty)
            {
                filename = ConstantValue.DefaultSavePath + "AllTasks.xml";
            }
            if (!Directory.Exists(ConstantValue.DefaultSavePath))
            {
                Directory.CreateDirectory(ConstantValue.DefaultSavePath);
            }

            // XmlWriter.Create with a path replaces any existing file of that name.
            XmlWriter xw = XmlWriter.Create(filename);

            xw.WriteStartDocument();
            xw.WriteStartElement("TaskList");
            // The root task is skipped, and its children become the top-level Task elements under
            // TaskList.
            TasksaveTraversing(RootTask.SubTasks, xw);
            xw.WriteEndElement();
            xw.WriteEndDocument();
            // Closing flushes the buffered XML and releases the file.
            xw.Close();
        }

        /// <summary>
        /// Only the Creatingtime and Name attributes are applied; any other attribute name leaves
        /// the task unchanged.
        /// </summary>
        private void SetAttributeValue(Task    t, string xmlname, string xmlvalue)
        {
            if (xmlname == "Creatingtime")
            {
                try
                {
                    // Parsed with the fixed culture the save uses. When parsing fails the creation
                    // time is left at what new Task() set.
                    t.CreatingTime = DateTime.Parse(xmlvalue, ConstantValue.ConstCulture);
                }
                catch
                {
                    ;
                }
            }
            else if (xmlname == "Name")
            {
                // The attribute value is stored as the reader returns it, without a reverse of
                // XmltextConvert.
                t.Name = xmlvalue;
            }
        }

        /// <summary>
        /// Load the tasks from the xml file
        /// </summary>
        /// <param name="filename"></param>
        /// <returns>
        /// true if successful, false if not
        /// </returns>
        public bool LoadFromFile(string filename)
        {
            // if no filename
            if (filename == "" || filename == String.Empty)
            {
                filename = ConstantValue.DefaultSavePath + "AllTasks.xml";
            }

            // if file do NOT exist, load from bak file
            if (!File.Exists(filename))
            {
                // As in Setting.Load, the fallback covers any missing name, and a null name also
                // ends here because File.Exists returns false for null.
                filename = ConstantValue.AppPath + "AllTasks.bak";
            }

            // if file do NOT exist, return false
            if (!File.Exists(filename))
            {
                return false;
            }


            FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);

            // A zero-length file counts as success and returns before the clear below, so the tree
            // keeps whatever it held.
            if (fs.Length <= 0)
            {
                fs.Close();
                return true;
            }

            // Existing tasks are dropped only after a non-empty file is found. An exception later
            // on leaves the tree holding just the tasks read so far.
            RootTask.SubTasks.Clear();
            
            XmlReader xr = null;
            // Stack of parents: the last entry receives each new Task. For a TaskList holding A,
            // whose SubTasks holds B with an empty SubTasks, the stack goes [Root], A is added
            // under Root, then [Root, A], B is added under A, the empty SubTasks adds nothing, and
            // A's SubTasks end tag brings it back to [Root].
            List<Task> parents = new List<Task>();
            // Starts as a throwaway task so that text arriving before the first Task element has
            // somewhere to go.
            Task currentTask=new Task();
            string namestring = string.Empty;
            
            try
            {
                // File loaded
                xr = new XmlTextReader(fs);

                while (xr.Read())
                {
                    // notice that no schema validation is performed.
                    switch (xr.NodeType)
                    {
                        case XmlNodeType.Element:
                            // save the node name
                            // 1. if it is "TaskList"
                            if (xr.Name == "TaskList")
                            {
                                // no attributes, no childnode
                                // add the default root task
                                parents.Add(RootTask);
                            }
                            // 2. if it is a Task type
                            else if (xr.Name == "Task")
                            {
                                Task tempTask = new Task();
                                // Each attribute is visited by index, and xr.Name and xr.Value
                                // then give that attribute's name and value.
                                int attributeCount = xr.AttributeCount;
                                if (attributeCount > 0)
                                {
                                    for (int i = 0; i < attributeCount; ++i)
                                    {
                                        xr.MoveToAttribute(i);
                                        SetAttributeValue(tempTask, xr.Name, xr.Value);
                                    }
                                }
                                // The task joins the tree before its field elements are read; the
                                // Text case below fills its fields through currentTask.
                                RootTask.SubTasks.Add(parents[parents.Count - 1], tempTask);

                                if (xr.IsEmptyElement)
                                {
                                    // A self-closing Task element is rejected with an exception,
                                    // after the task was already added to the tree.
                                    throw new Exception("tasks file error");
                                }
                                else
                                    currentTask = tempTask;
                            }
                            else if (xr.Name == "Begintime")
                                namestring = xr.Name;
                            else if (xr.Name == "Importance")
                                namestring = xr.Name;
                            else if (xr.Name == "Urgency")
                                namestring = xr.Name;
                            else if (xr.Name == "Effort")
                                namestring = xr.Name;
                            else if (xr.Name == "Place")
                                namestring = xr.Name;
                            else if (xr.Name == "Taskmethod")
                                namestring = xr.Name;
                            else if (xr.Name == "IntervalValue")
                                namestring = xr.Name;
                            else if (xr.Name == "IntervalUnit")
                                namestring = xr.Name;
                            else if (xr.Name == "LeadTimeValue")
                                namestring = xr.Name;
                            else if (xr.Name == "LeadTImeUnit")
                                namestring = xr.Name;
                            else if (xr.Name == "RemindValue")
                                namestring = xr.Name;
                            else if (xr.Name == "RemindUnit")
                                namestring = xr.Name;
                            else if (xr.Name == "DoneStatus")
                                namestring = xr.Name;
                            else if (xr.Name == "LastTime")
                                namestring = xr.Name;
                            else if (xr.Name == "Note")
                                namestring = xr.Name;
                            else if (xr.Name == "Delete")
                                namestring = xr.Name;
                            else if (xr.Name == "Level")
                                namestring = xr.Name;
                            else if (xr.Name == "SubTasks")
                            {
                                // Only a non-empty SubTasks pushes, because a self-closing element
                                // produces no EndElement node to pop it again.
                                if (!xr.IsEmptyElement)
                                    parents.Add(currentTask);
                            }
                            else
                                continue;
                            break;

                        case XmlNodeType.EndElement:
                            // On an end tag IsEmptyElement is false, so every SubTasks end tag
                            // pops one entry, balancing the push made at its start tag.
                            if (xr.Name == "SubTasks")
                            {
                                if (!xr.IsEmptyElement)
                                {
                                    parents.RemoveAt(parents.Count - 1);
                                }
                            }
                            else if (xr.Name == "TaskList")
                                continue;
                            else
                                continue;
                            break;
                        case XmlNodeType.XmlDeclaration:
                            break;
                        case XmlNodeType.Comment:
                            break;
                        // namestring selects the field, and the text is assigned to the task most
                        // recently opened. An empty element such as a self-closing Note produces
                        // no Text node, so that field keeps the value new Task() gave it.
                        case XmlNodeType.Text:
                            switch (namestring)
                            {
                                case "Begintime":
                                    currentTask.BeginTime = DateTime.Parse(xr.Value, ConstantValue.ConstCulture);
                                    break;
                                case "Importance":
                                    currentTask.Importance = Int32.Parse(xr.Value);
                                    break;
                                case "Urgency":
                                    currentTask.Urgency = Int32.Parse(xr.Value);
                                    break;
                                case "Effort":
                                    currentTask.Effort = Int32.Parse(xr.Value);
                                    break;
                                case "Place":
                                    // Here the key is passed as the raw string, not converted to a
                                    // Guid first.
                                    currentTask.Place = places.GetFromKey(xr.Value);
                                    break;
                                case "Taskmethod":
                                    currentTask.TmMethod = TodoGlobal.StringtoMethorEnum(xr.Value);
                                    break;
                                case "IntervalValue":
                                    currentTask.TmIntervalValue = Int32.Parse(xr.Value);
                                    break;
                                case "IntervalUnit":
                                    currentTask.TmIntervalUnit = TodoGlobal.StringtoTimeEnum(xr.Value);
                                    break;
                                case "LeadTimeValue":
                                    currentTask.TmLeadTimeValue = Int32.Parse(xr.Value);
                                    break;
                                case "LeadTImeUnit":
                                    currentTask.TmLeadTimeUnit = TodoGlobal.StringtoTimeEnum(xr.Value);
                                    break;
                                case "RemindValue":
                                    currentTask.TmRemindValue = Int32.Parse(xr.Value);
                                    break;
                                case "RemindUnit":
                                    currentTask.TmRemindUnit = TodoGlobal.StringtoTimeEnum(xr.Value);
                                    break;
                                case "DoneStatus":
                                    currentTask.DoneStatus = TodoGlobal.StringtoStatusEnum(xr.Value);
                                    break;
                                case "LastTime":
                                    currentTask.TmLastTime = DateTime.Parse(xr.Value, ConstantValue.ConstCulture);
                                    break;
                                case "Note":
                                    currentTask.Note = xr.Value;
                                    break;
                                case "Delete":
                                    currentTask.DeleteTag = Boolean.Parse(xr.Value);
                                    break;
                                case "Level":
                                    currentTask.Level = Int32.Parse(xr.Value);
                                    break;
                            }
                            break;
                        case XmlNodeType.Attribute:
                            break;
                    }
                }
            }
            catch(XmlException e)
            {
                // Both catch blocks rethrow, so a malformed file reaches the caller as an
                // exception and not as a false result.
                throw e;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // The reader is closed before the stream it wraps, and both run whether parsing
                // succeeded or threw.
                xr.Close();
                fs.Close();
            }



            // True is returned once a file was found and read; this includes the zero-length case
            // handled earlier.
            return true;
        }

        /// <summary>
        /// To Save the tasks to the xml string stream
        /// </summary>
        /// <returns>
        /// true if successful, false if not
        /// </returns>
        public bool SaveToStream()
        {
            // Returns false unconditionally; nothing is written.
            return false;
        }

        /// <summary>
        /// To Load the tasks from the xml string stream
        /// </summary>
        /// <returns>
        /// true if successful, false if not
        /// </returns>
        public bool LoadFromStream()
        {
            // Returns false unconditionally; the task tree is left as it was.
            return false;
        }
    }
}
