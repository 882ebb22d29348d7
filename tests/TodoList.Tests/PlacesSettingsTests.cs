/*
 * Drives FormPlaces from the Places menu and from the task editor's New Place entry, and drives
 * FormSettings from the Settings menu. Results are checked in the form lists, in the main window,
 * and in the raw XML of AppPlaces.xml and AppSettings.xml in the save folder. The default Anyplace
 * entry must refuse edit and delete. Settings are read back through ConstantValue's static members
 * after each save.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Evravel.ToDoList;
using TodoList_for_SP;
using Xunit;

namespace TodoList.Tests
{
    /// <summary>
    /// Places... (and [New Place...] in the task editor), and Settings...
    /// </summary>
    public class PlacesSettingsTests : IDisposable
    {
        /// <summary>
        /// Not readonly, because NewEditDeleteAndSaveAndCloseKeepThePlaces closes the window and
        /// starts a new one.
        /// </summary>
        FormMain main;

        public PlacesSettingsTests()
        {
            Ui.ClearSaveFolder();
            main = Ui.StartMain();
        }

        public void Dispose()
        {
            // Closes the window only if it is still shown.
            if (main.Visible)
                Ui.Close(main);
        }

        /// <summary>
        /// Texts of the lv_places rows, sorted, so place order never matters.
        /// </summary>
        static string[] Places(FormPlaces f)
        {
            ListView list = (ListView)Ui.Field(f, "lv_places");
            return Ui.Get(f, () => list.Items.Cast<ListViewItem>().Select(i => i.Text).OrderBy(n => n).ToArray());
        }

        static void Type(Form f, string place)
        {
            Ui.Do(f, () => ((TextBox)Ui.Field(f, "txt_place")).Text = place);
        }

        static void Pick(FormPlaces f, string place)
        {
            // Every other row is deselected, so a selection left by an earlier step cannot carry
            // over.
            ListView list = (ListView)Ui.Field(f, "lv_places");
            // as a tap does: that row alone
            Ui.Do(f, delegate
            {
                foreach (ListViewItem i in list.Items)
                    i.Selected = i.Text == place;
            });
        }

        /// <summary>
        /// Raw text of AppPlaces.xml, for substring checks.
        /// </summary>
        static string SavedPlaces()
        {
            return File.ReadAllText(Path.Combine(Ui.SaveFolder, "AppPlaces.xml"));
        }

        [Fact]
        public void NewEditDeleteAndSaveAndCloseKeepThePlaces()
        {
            Ui.Click(main, "m_places");
            FormPlaces f = Ui.Wait<FormPlaces>();
            // The sequence shows m_place both starting a new place and committing the typed name.
            Ui.Click(f, "m_place");
            Type(f, "Office");
            Ui.Click(f, "m_place");
            Assert.Equal(new[] { "Anyplace", "Office" }, Places(f));

            Pick(f, "Office");
            // editPlace followed by m_place renames Office to Work.
            Ui.Click(f, "editPlace");
            Type(f, "Work");
            Ui.Click(f, "m_place");
            Assert.Equal(new[] { "Anyplace", "Work" }, Places(f));

            Pick(f, "Anyplace");
            Ui.Click(f, "delePlace");
            // Anyplace can be neither deleted nor changed, and each refusal has its own message.
            Assert.Equal("Can not Delete a Defalt Place", Ui.Answer("OK"));
            Ui.Click(f, "editPlace");
            Ui.Click(f, "m_place");
            Assert.Equal("Can not Modify a Defalt Place", Ui.Answer("OK"));

            // Gym is added and then deleted, leaving the list as it was.
            Ui.Click(f, "m_place");
            Type(f, "Gym");
            Ui.Click(f, "m_place");
            Pick(f, "Gym");
            Ui.Click(f, "delePlace");
            Assert.Equal(new[] { "Anyplace", "Work" }, Places(f));

            MainWindowTests.Press(f, "m_saveclose");
            // Save and close writes Work and leaves Gym out. The main window's cb_place lists Work
            // at once.
            Assert.Contains("<PlaceName>Work</PlaceName>", SavedPlaces());
            Assert.DoesNotContain("Gym", SavedPlaces());
            ComboBox mainPlaces = (ComboBox)Ui.Field(main, "cb_place");
            Assert.Contains("Work", Ui.Get(main, () => mainPlaces.Items.Cast<object>().Select(o => o.ToString()).ToArray()));

            Ui.Close(main);
            // The new window reads its places back from the file, which must hold exactly Anyplace
            // and Work.
            main = Ui.StartMain();
            Assert.Equal(new[] { "Anyplace", "Work" }, main.workingtasks.places.places.Values.Cast<Place>().Select(p => p.Name).OrderBy(n => n).ToArray());
        }

        [Fact]
        public void CloseWithChangesAsksToSave()
        {
            Ui.Click(main, "m_places");
            FormPlaces f = Ui.Wait<FormPlaces>();
            Ui.Click(f, "m_place");
            Type(f, "Shop");
            Ui.Click(f, "m_place");
            Ui.Click(f, "m_close");
            // Closing with an unsaved new place asks first, and Yes writes Shop to the file.
            Assert.Equal("Save places and quit?", Ui.Answer("Yes"));
            MainWindowTests.WaitClosed(f);
            Assert.Contains("<PlaceName>Shop</PlaceName>", SavedPlaces());
        }

        [Fact]
        public void NewPlaceInTheTaskEditorAddsThePlaceAndSelectsIt()
        {
            FormTask editor = MainWindowTests.Editor(main, "m_addtaskbef");
            ComboBox place = (ComboBox)Ui.Field(editor, "cb_place");
            // The editor's cb_place ends with ConstantValue.NewPlace.
            Assert.Equal(ConstantValue.NewPlace, Ui.Get(editor, () => place.Items[place.Items.Count - 1]));
            // Posted with BeginInvoke so this thread does not wait on the selection and can go on
            // to drive the FormPlaces it brings up.
            editor.BeginInvoke(new MethodInvoker(delegate { place.SelectedItem = ConstantValue.NewPlace; }));
            FormPlaces f = Ui.Wait<FormPlaces>();
            Type(f, "Garden");
            Ui.Click(f, "m_place");
            MainWindowTests.Press(f, "m_saveclose");
            // After save and close, the editor has the new place Garden selected.
            Assert.Equal("Garden", Ui.Get(editor, () => place.SelectedItem.ToString()));

            MainWindowTests.Set(editor, "Dig");
            MainWindowTests.Press(editor, "m_save");
            // The task saved from the editor keeps Garden as its place.
            Assert.Equal("Garden", MainWindowTests.Saved(main).RootTask.SubTasks.Tasks[0].Place.Name);
        }

        [Fact]
        public void SettingsSaveAndSetDefault()
        {
            Ui.Click(main, "m_setting");
            FormSettings f = Ui.Wait<FormSettings>();
            Ui.Do(f, delegate
            {
                ComboBoxString2Int.SelectItem((ComboBox)Ui.Field(f, "cb_factor"), 3);
                ComboBoxString2Int.SelectItem((ComboBox)Ui.Field(f, "cb_remind"), 7);
                ((CheckBox)Ui.Field(f, "chk_notification")).Checked = true;
                ((CheckBox)Ui.Field(f, "chk_playsound")).Checked = true;
            });
            MainWindowTests.Press(f, "m_save");
            // After save, FactorImpotant reads 3 and both FactorUrgency and ctRemindValue read 7.
            Assert.Equal(3, ConstantValue.FactorImpotant);
            Assert.Equal(7, ConstantValue.FactorUrgency);
            Assert.Equal(7, ConstantValue.ctRemindValue);
            Assert.True(ConstantValue.Notification && ConstantValue.NotifyByRing);
            string saved = File.ReadAllText(Path.Combine(Ui.SaveFolder, "AppSettings.xml"));
            Assert.Contains("<FactorImpotant>3</FactorImpotant>", saved);
            Assert.Contains("<Notification>True</Notification>", saved);

            Ui.Click(main, "m_setting");
            f = Ui.Wait<FormSettings>();
            Assert.True(Ui.Get(f, () => ((CheckBox)Ui.Field(f, "chk_notification")).Checked));
            // made taller than its content, it shows it all from the top
            Ui.Do(f, () => f.ClientSize = new System.Drawing.Size(f.ClientSize.Width, 1000));
            Ui.Do(f, () => ((CheckBox)Ui.Field(f, "chk_notification")).Focus());
            Assert.Equal(0, Ui.Get(f, () => ((Panel)Ui.Field(f, "p_back")).Top));
            // Default unticks Notification, and Close saves FactorImpotant 5 and Notification
            // false.
            Ui.Click(f, "m_default");
            Assert.False(Ui.Get(f, () => ((CheckBox)Ui.Field(f, "chk_notification")).Checked));
            // Close saves too
            MainWindowTests.Press(f, "m_close");
            Assert.Equal(5, ConstantValue.FactorImpotant);
            Assert.False(ConstantValue.Notification);
            Assert.Contains("<FactorImpotant>5</FactorImpotant>", File.ReadAllText(Path.Combine(Ui.SaveFolder, "AppSettings.xml")));
        }
    }
}
