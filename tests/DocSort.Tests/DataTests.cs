/*
 * Checks how the category menu is stored and restored, and how start-up state is set up. A menu is
 * saved through SaveDataModel and read back. A missing or malformed file loads as null.
 * MainViewModel builds its categories from sortdata.dsd in the working directory. The
 * hide-at-start command clears the OneRun setting. Menu builds a known two-category menu and
 * AssertMenu checks a loaded one against it. Both the working directory and Settings.Default are
 * process-wide, so these tests change state that every other test sees.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using DocSort.Models;
using DocSort.Properties;
using DocSort.ViewModels;
using Xunit;

// Mono loads user settings without a lock, and the program reads them on one thread only.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DocSort.Tests
{
    public class DataTests
    {
        /// <summary>
        /// Each call gives a new empty folder under the temp path, named with a 32-digit hex GUID,
        /// so tests never read each other's files. FolderTests uses it too.
        /// </summary>
        internal static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "DocSort.Tests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        static ObservableCollection<Category> Menu()
        {
            // The order of categories and of formats inside them is part of what AssertMenu
            // checks.
            return new ObservableCollection<Category> { MenuTests.NewCategory("Текст", "txt", "doc"), MenuTests.NewCategory("Фото", "jpg") };
        }

        static void AssertMenu(ObservableCollection<Category> menu)
        {
            Assert.Equal(new[] { "Текст", "Фото" }, menu.Select(c => c.Title));
            // GetFormats turns a Format collection into its titles in order, so reordering would
            // fail here.
            Assert.Equal(new[] { "txt", "doc" }, Category.GetFormats(menu[0].Formats));
            Assert.Equal(new[] { "jpg" }, Category.GetFormats(menu[1].Formats));
        }

        [Fact]
        public void ExportedMenuImportsBack()
        {
            SaveDataModel<ObservableCollection<Category>> data = new SaveDataModel<ObservableCollection<Category>>();
            string file = Path.Combine(NewFolder(), "menu.dsd");
            data.Save(Menu(), file);
            AssertMenu(data.Load(file));
        }

        [Fact]
        public void LoadGivesNullForMissingOrMalformedFile()
        {
            SaveDataModel<ObservableCollection<Category>> data = new SaveDataModel<ObservableCollection<Category>>();
            string folder = NewFolder();
            Assert.Null(data.Load(Path.Combine(folder, "missing.dsd")));
            string bad = Path.Combine(folder, "bad.dsd");
            // The root element is never closed, so reading this file fails and Load must return
            // null rather than throw.
            File.WriteAllText(bad, "<ArrayOfCategory><Category>");
            Assert.Null(data.Load(bad));

            // A failed load releases the file, so a corrected menu can be written there at once.
            data.Save(Menu(), bad);
            AssertMenu(data.Load(bad));
        }

        [Fact]
        public void StartUpLoadsSortDataFromWorkingDirectory()
        {
            // The working directory is restored in finally so a failed assertion cannot leave
            // later tests running elsewhere.
            string saved = Environment.CurrentDirectory;
            try
            {
                string folder = NewFolder();
                new SaveDataModel<ObservableCollection<Category>>().Save(Menu(), Path.Combine(folder, "sortdata.dsd"));
                Environment.CurrentDirectory = folder;
                // The constructor finds sortdata.dsd by relative name, so it reads from the folder
                // set just above.
                AssertMenu(new MainViewModel().Categories);

                // A fresh folder has no sortdata.dsd, and the view model then falls back to a
                // single category with an empty title and no formats.
                Environment.CurrentDirectory = NewFolder();
                Category only = Assert.Single(new MainViewModel().Categories);
                Assert.Equal("", only.Title);
                Assert.Empty(only.Formats);
            }
            finally
            {
                Environment.CurrentDirectory = saved;
            }
        }

        [Fact]
        public void HideAtStartClearsOneRunAndNotifies()
        {
            // Setting it true first makes the command's clearing visible. The handler records the
            // last property name raised.
            Settings.Default.OneRun = true;
            string changed = null;
            Settings.Default.PropertyChanged += (sender, e) => changed = e.PropertyName;

            new MainViewModel().HidenOneRunCommand.Execute(null);
            Assert.Equal("OneRun", changed);
            Assert.False(Settings.Default.OneRun);
        }
    }
}
