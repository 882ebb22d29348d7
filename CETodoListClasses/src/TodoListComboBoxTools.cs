/*
 * Fills and selects WinForms combo box items that pair a display name with a value. EnumName holds
 * an enum member and ComboBoxString2Int holds an integer. ToString returns the name, so the box
 * shows it, and each select helper finds the item whose value matches.
 */
using System;
using System.Windows.Forms;

namespace Evravel.ToDoList
{
    public class EnumName
    {
        public Enum EmValue;
        public string Name;

        public EnumName(Enum e, string name)
        {
            this.EmValue = e;
            this.Name = name;
        }

        public override string ToString()
        {
            return this.Name;
        }

        /// <summary>
        /// valueNames="ONTIME|HALF HOUR BEFORE|ONE HOUR BEFORE|ONE DAY BEFORE|ONE WEEK BEFORE|ONE MONTH BEFORE"
        /// </summary>
        /// <param name="items"></param>
        /// <param name="enumType"></param>
        /// <param name="valueNames"></param>
        /// <param name="splitChars"></param>
        public static void AddToComboBoxList(
            ComboBox.ObjectCollection items, Type enumType
        , string valueNames,char[] splitChars)
        {

            // Parts alternate between enum member name and display text. By default both '|' and
            // ',' separate them, so "once|Once,duetime|Due time" yields two items.
            string[] izNames = valueNames.Split(splitChars);
            // An odd part count means a member has no display text, so the whole string is
            // rejected before any item is added.
            if (izNames.GetLength(0) % 2 != 0)
            {
                throw new Exception("valueNames string Error!");
            }
            bool isEnum = true;
            Enum em = null;
            foreach (string iz in izNames)
            {
                if (isEnum)
                {
                    // Parsing is case-sensitive. An unknown member name throws, but items from the
                    // pairs before it are already in the list.
                    em = (Enum)Enum.Parse(enumType, iz, false);
                    isEnum = false;
                }
                else
                {
                    items.Add(new EnumName(em,iz));
                    isEnum = true;
                }
            }
        }

        public static void AddToComboBoxList(
            ComboBox.ObjectCollection items, Type enumType , string valueNames)
        {
            char[] splitChars = new char[2] { '|', ',' };
            AddToComboBoxList(items, enumType , valueNames, splitChars);
        }

        /// <summary>
        /// Matches by member name, so the first item whose name equals value's name is selected and
        /// the loop stops. If no item matches, the selection is left unchanged.
        /// </summary>
        public static void ComboBoxSelectTheItem(ComboBox cbox, Type enumType, Enum value)
        {
            Enum em;
            foreach (EnumName en in cbox.Items)
            {
                em = (Enum)Enum.Parse(enumType, en.EmValue.ToString(), false);
                if (em.ToString() == value.ToString())
                {
                    cbox.SelectedItem = en;
                    break;
                }
            }

        }
    }

    public class ComboBoxString2Int
    {
        public string Name;
        public int No;

        public ComboBoxString2Int(string name, int no)
        {
            this.Name = name;
            this.No = no;
        }
        public override string ToString()
        {
            return this.Name;
        }

        /// <summary>
        /// Numbers are assigned in order from startindex: "Low|Mid|High" from 1 gives 1, 2, 3.
        /// Empty parts, such as one after a trailing separator, become items too.
        /// </summary>
        public static void AddToComboBoxList(ComboBox.ObjectCollection cbox, string stringlist, int startindex)
        {
            char[] splitChars = new char[2] { '|', ',' };
            string[] izNames = stringlist.Split(splitChars);
            foreach (string s in izNames)
            {
                cbox.Add(new ComboBoxString2Int(s, startindex++));
            }
        }

        /// <summary>
        /// Each match is selected in turn, so with duplicate numbers the last one wins. If the box
        /// still has no selection afterwards, the first item is chosen.
        /// </summary>
        public static void SelectItem(ComboBox cbox, int value)
        {
            foreach (ComboBoxString2Int c in cbox.Items)
            {
                if (c.No == value)
                {
                    cbox.SelectedItem = c;
                }
            }
            if (cbox.SelectedItem == null)
            {
                cbox.SelectedIndex = 0;
            }
        }
    }
}
