/*
 * Keeps a set of named places keyed by Guid and saves them to, or loads them from, an XML file.
 * Places wraps a Hashtable that maps Key to Place, and Add overwrites any entry with the same key,
 * so each key is stored at most once. SaveToFile writes an AppPlaces root with one Place element
 * per entry, each holding PlaceName, PlaceMemo and PlaceKey children. LoadFromFile walks the same
 * layout with a forward-only reader, builds a Place per element and adds it when the element
 * closes. Loading adds to the existing entries, so call Clear first if only the file's contents
 * are wanted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Evravel.ToDoList
{
    public class Place
    {
        /// <summary>
        /// Identity of the place: Includes, and lookup and removal in Places, compare by this Guid,
        /// not by Name.
        /// </summary>
        public Guid Key;
        public string Name;
        public string Memo;

        public Place(Guid key, string name)
        {
            this.Key = key;
            this.Name = name;
            // Every constructor ends here, so a new place starts with the shared default memo from
            // ConstantValue.
            this.Memo = ConstantValue.ctPlaceMemo;
        }

        public Place(string name)
            : this(Guid.NewGuid(), name)
        {

        }
        /// <summary>
        /// key must be Guid text; otherwise the Guid constructor throws FormatException before any
        /// field is set.
        /// </summary>
        public Place(string key, string name)
            : this(new Guid(key), name)
        { }

        /// <summary>
        /// True when both carry the same key, even if Name or Memo differ.
        /// </summary>
        public bool Includes(Place place)
        {
            return this.Key == place.Key;
        }

        public override string ToString()
        {
            return this.Name;
        }
    }

    public class Places
    {
        public const string placename = "PlaceName";
        public const string placememo = "PlaceMemo";
        public const string placekey = "PlaceKey";
        public const string placenode = "Place";

        /// <summary>
        /// Maps Guid Key to Place. Hashtable enumeration order is not defined, so saved files and
        /// foreach need not follow insertion order.
        /// </summary>
        public Hashtable places;

        public Places()
        {
            this.places = new Hashtable();
        }

        public void SaveToFile(string fileName)
        {
            // An empty name selects AppPlaces.xml in the default save folder.
            if ((fileName == "") || (fileName == string.Empty))
            {
                fileName = ConstantValue.DefaultSavePath + @"AppPlaces.xml";
            }
            // Only the default folder is created here; the folder of any other path given must
            // already exist.
            if (!Directory.Exists(ConstantValue.DefaultSavePath))
            {
                Directory.CreateDirectory(ConstantValue.DefaultSavePath);
            }


            // FileMode.Create truncates an existing file, so the old contents are gone as soon as
            // writing starts.
            FileStream fs = new FileStream(fileName, FileMode.Create);
            XmlWriter w;
            XmlWriterSettings ws = new XmlWriterSettings();
            ws.Indent = true;
            w = XmlWriter.Create(fs, ws);
            w.WriteStartDocument();
            w.WriteStartElement("AppPlaces");

            foreach (Place p in this.places.Values)
            {
                w.WriteStartElement(Places.placenode);
                w.WriteElementString(Places.placename, TodoGlobal.XmltextConvert(p.Name));
                w.WriteElementString(Places.placememo, TodoGlobal.XmltextConvert(p.Memo));
                w.WriteElementString(Places.placekey, p.Key.ToString());
                w.WriteEndElement();
            }

            w.WriteEndElement();
            w.WriteEndDocument();
            // Closing the writer flushes its buffer. With default settings it does not close fs,
            // hence the separate close that follows.
            w.Close();

            fs.Close();

        }

        public bool LoadFromFile(string fileName)
        {
            if ((fileName == "") || (fileName == string.Empty))
            {
                fileName = ConstantValue.DefaultSavePath + @"AppPlaces.xml";
            }

            // If the requested file is missing, the AppPlaces.bak file under ConstantValue.AppPath
            // is tried instead. An exception follows only if that is missing too.
            if (!File.Exists(fileName))
            {
                fileName = ConstantValue.AppPath + @"AppPlaces.bak";
            }

            if (!File.Exists(fileName))
            {
                throw new Exception(string.Format("file not found \"{0}\"", fileName));
            }

            FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);

            // A zero-length file counts as a successful load that adds no places.
            if (fs.Length <= 0) //Open a empty file.
            {
                fs.Close();
                return true;
            }

            XmlReader r = null;
            try
            {
                XmlTextReader textReader = new XmlTextReader(fs);
                // With no resolver, external resources referenced by the document are not fetched.
                textReader.XmlResolver = null;
                r = textReader;
                // place is the Place being built between its start and end tags. nodename records
                // which child element the next text node belongs to.
                Place place = null;
                string nodename = string.Empty;
                while (r.Read())
                {
                    XmlNodeType nType = r.NodeType;
                    switch (nType)
                    {
                        case XmlNodeType.Element:
                            if (r.Name == Places.placenode)
                            {
                                // The new Place gets a fresh Guid and a placeholder name; the
                                // PlaceKey and PlaceName texts replace them later. An empty Place
                                // element is never kept, because the reader gives it no end tag to
                                // trigger Add.
                                Place p = new Place("New Place");
                                bool isempty = r.IsEmptyElement; // Check if element is empty 
                                if (!isempty)
                                {
                                    place = p;
                                }
                            }
                            else if (r.Name == Places.placekey)
                            {
                                nodename = Places.placekey;
                            }
                            else if (r.Name == Places.placename)
                            {
                                nodename = Places.placename;
                                // An empty element has no text node, so the empty value is set here.
                                place.Name = string.Empty;
                            }
                            else if (r.Name == Places.placememo)
                            {
                                nodename = Places.placememo;
                                place.Memo = string.Empty;
                            }

                            break;
                        // Text is routed by the last child element seen; text before any child
                        // element throws. For example, the text inside PlaceKey replaces the fresh
                        // Guid given at the start tag.
                        case XmlNodeType.Text:
                            switch (nodename)
                            {
                                case Places.placename:
                                    place.Name = r.Value;
                                    break;
                                case Places.placememo:
                                    place.Memo = r.Value;
                                    break;
                                case Places.placekey:
                                    // The key text must parse as a Guid. If it does not, the load
                                    // stops, and the places added before it stay in the table.
                                    place.Key = new Guid(r.Value);
                                    break;
                                default:
                                    throw new Exception("places file error");
                            }
                            break;
                        case XmlNodeType.EndElement:
                            if (r.Name == Places.placenode)
                            {
                                // Add stores by Key, so a later Place in the file with the same
                                // key replaces an earlier one.
                                this.Add(place);
                                place = null;

                            }
                            break;
                        case XmlNodeType.Attribute:
                            break;
                        default:
                            break;
                    }

                }
            }
            catch (XmlException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The finally block closes the reader and the stream whether the loop ends
                // normally or throws.
                r.Close();
                fs.Close();
            }
            return true;
        }

        public int Count
        {
            get { return this.places.Count; }
        }

        public void Add(Place place)
        {

            // Assigning through the indexer inserts or replaces, whereas Hashtable.Add would throw
            // on a duplicate key.
            places[place.Key] = place;
        }

        public void Remove(Place place)
        {
            // Removing a key that is not present does nothing.
            places.Remove(place.Key);
        }

        /// <summary>
        /// Returns null rather than throwing when the key is unknown.
        /// </summary>
        public Place GetFromKey(Guid key)
        {
            if (places.ContainsKey(key))
            {
                return (Place)places[key];
            }
            else
            {
                return null;
            }
        }

        public Place GetFromKey(string key)
        {

            // key must be Guid text; a malformed string throws before the lookup.
            return this.GetFromKey(new Guid(key));
        }

        public void Clear()
        {
            places.Clear();
        }

        /// <summary>
        /// Exposes the Place values so that foreach works on Places directly, in the Hashtable's
        /// order.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return places.Values.GetEnumerator();
        }
    }
}
