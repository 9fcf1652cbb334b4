/*
 * Backs the main window. It keeps the sorting menu of categories and their formats, the chosen
 * folder and the progress panel, and exposes commands that edit, import, export and run that menu.
 * The constructor reads the saved folder path from settings and the menu from sortdata.dsd in the
 * current directory, and MenuSave and SaveStateSettings write them back. StartCommand validates
 * the folder and the menu. SortStart then builds per-category format lists and a list of the
 * folder's files, and runs Sorting on a worker task, which moves each matching file into a
 * subfolder named after its category. SortStop, reached from Отмена, an error or an empty run,
 * clears the run state and recounts the folder.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Collections.ObjectModel;
using System.IO;
using System;
using System.Windows.Threading;
using DocSort.Properties;
using DocSort.Models;
using DocSort.Views;

namespace DocSort.ViewModels
{
    public class MainViewModel : NotificationObject
    {
        #region Модель
        /// <summary>
        /// Model holds the storage behind the Categories property and is called for menu edits, for
        /// each file's name and format, and for creating directories. DataModel reads and writes
        /// the menu to .dsd files.
        /// </summary>
        MainModel                                       Model       = new MainModel();
        SaveDataModel<ObservableCollection<Category>>  DataModel    = new SaveDataModel<ObservableCollection<Category>>();
        #endregion

        #region Кнопка Скрыть при запуске
        DelegateCommand hidenOneRunCommand;
        public DelegateCommand HidenOneRunCommand
        {
            get
            {
                // Every command here is created on first read and then reused, so the view and
                // RaiseMenuCanExecuteChanged work with the same instance.
                return hidenOneRunCommand ??
                   (hidenOneRunCommand = new DelegateCommand(() =>
                   {
                       // Stored in settings but not saved here; it is written to disk by
                       // SaveStateSettings when the window closes.
                       Settings.Default["OneRun"] = false;
                   }));
            }
        }
        #endregion

        #region Меню сортировки

        #region Загрузка и выгрузка Меню сортировки
        /// <summary>
        /// When DataModel.Load gives null, the menu falls back to a single new Category, so the
        /// view is not left without a menu when no file could be read.
        /// </summary>
        public void MenuLoad()
        {
            // Uses the same path as MenuSave, so a menu saved on close is read back here from the
            // current directory.
            ObservableCollection<Category> data = DataModel.Load(Environment.CurrentDirectory + "\\sortdata.dsd");
            if (data != null)
                Categories = data;
            else
                Categories = new ObservableCollection<Category>
                {
                    new Category()
                };
        }
        public void MenuSave()
        {
            DataModel.Save(Categories, Environment.CurrentDirectory + "\\sortdata.dsd");
        }
        #endregion

        #region Ячейки меню сортировки
        /// <summary>
        /// Reads and writes the collection held in Model, passing it by ref to SetProperty. A new
        /// collection, from loading or import, re-checks the menu buttons because their checks
        /// index it.
        /// </summary>
        public ObservableCollection<Category> Categories
        {
            get
            {
                return Model.Categories;
            }
            set
            {
                SetProperty(ref Model.Categories, value, () => Categories);
                RaiseMenuCanExecuteChanged();
            }
        }

        /// <summary>
        /// Обновляет доступность кнопок, проверки которых читают меню и выбранную категорию.
        /// </summary>
        void RaiseMenuCanExecuteChanged()
        {
            // Only these three commands have checks that read the menu or the selection;
            // AddCategoryCommand has no check to refresh.
            AddFormatCommand.RaiseCanExecuteChanged();
            DelFormatCommand.RaiseCanExecuteChanged();
            DelCategoryCommand.RaiseCanExecuteChanged();
        }
        #endregion

        #region Кнопки AddFormatCommand и DelFormatCommand
        DelegateCommand addFormatCommand;
        public DelegateCommand AddFormatCommand
        {
            get
            {
                // Passes the selected index and that category's SelectedFormat to Model.AddFormat.
                // The format count may change, so DelFormatCommand's check is refreshed
                // afterwards.
                return addFormatCommand ??
                    (addFormatCommand = new DelegateCommand(() =>
                    {
                        // Available only while a category is selected, so SelectedCategory is a
                        // valid index here.
                        Model.AddFormat(SelectedCategory, Categories[SelectedCategory].SelectedFormat);
                        RaiseMenuCanExecuteChanged();
                    }, () => SelectedCategory > -1));
            }
        }
        DelegateCommand delFormatCommand;
        public DelegateCommand DelFormatCommand
        {
            get
            {
                return delFormatCommand ??
                    (delFormatCommand = new DelegateCommand(() =>
                    {
                        Model.RemoveFormat(SelectedCategory, Categories[SelectedCategory].SelectedFormat);
                        RaiseMenuCanExecuteChanged();
                    }, () => {
                        // Enabled only when a category is selected and it holds more than one
                        // format, so this button cannot remove a category's last format. With two
                        // formats it stays on; after one is removed it turns off.
                        if (SelectedCategory > -1)
                        {
                            if (Categories[SelectedCategory].Formats.Count > 1)
                                return true;
                            return false;
                        }
                        return false;
                    })
                    );
            }
        }
        #endregion

        #region ComboBox выбранного компонента
        /// <summary>
        /// Index into Categories. The checks treat -1 as nothing selected, and the field starts at
        /// 0, the first category.
        /// </summary>
        int selectedCategory;
        public int SelectedCategory
        {
            get
            {
                return selectedCategory;
            }
            set
            {
                SetProperty(ref selectedCategory, value, () => SelectedCategory);
                // Runs even when SetProperty finds the value unchanged, so the buttons are
                // re-checked on every assignment.
                RaiseMenuCanExecuteChanged();
            }
        }
        #endregion

        #region Кнопки AddCategoryCommand и DelCategoryCommand
        DelegateCommand addCategoryCommand;
        public DelegateCommand AddCategoryCommand
        {
            get
            {
                return addCategoryCommand ??
                    (addCategoryCommand = new DelegateCommand(() =>
                    {
                        // Has no availability check, so Model.AddCategory receives whatever index
                        // is selected, including -1.
                        Model.AddCategory(SelectedCategory);
                        RaiseMenuCanExecuteChanged();
                    }));
            }
        }
        DelegateCommand delCategoryCommand;
        public DelegateCommand DelCategoryCommand
        {
            get
            {
                return delCategoryCommand ??
                    (delCategoryCommand = new DelegateCommand(() =>
                    {
                        Model.RemoveCategory(SelectedCategory);
                        RaiseMenuCanExecuteChanged();
                    }, () => {
                        // Allowed only while more than one category exists, so this button cannot
                        // remove the last one. With 2 categories it is on; with 1 it is off.
                        if (Categories.Count > 1)
                            return true;
                        return false;
                    }));
            }
        }
        #endregion

        #endregion

        #region Кнопки ExportCommand и ImportCommand
        DelegateCommand exportCommand;
        public DelegateCommand ExportCommand
        {
            get
            {
                return exportCommand ??
                    (exportCommand = new DelegateCommand(() =>
                   {
                       SaveFileDialog save = new SaveFileDialog();
                       save.Filter = "DocSort files (*.dsd)|*.dsd|All files (*.*)|*.*";
                       save.Title = "Экспорт файла";
                       // A cancelled dialog writes nothing. An accepted one writes the current
                       // menu through the same DataModel.Save used for sortdata.dsd.
                       if (save.ShowDialog() == DialogResult.OK && save.FileName != null)
                       {
                           DataModel.Save(Categories, save.FileName);
                       }
                   }));
            }
        }
        DelegateCommand importCommand;
        public DelegateCommand ImportCommand
        {
            get
            {
                return importCommand ??
                    (importCommand = new DelegateCommand(() =>
                   {
                       OpenFileDialog open = new OpenFileDialog();
                       open.Filter = "DocSort files (*.dsd)|*.dsd|All files (*.*)|*.*";
                       open.Title = "Импорт файла";
                       if (open.ShowDialog() == DialogResult.OK && open.FileName != null)
                       {
                           ObservableCollection<Category> data = DataModel.Load(open.FileName);
                           // If DataModel.Load returns null for the chosen file, the current menu
                           // stays as it is. A loaded menu goes through the Categories setter,
                           // which notifies the view and refreshes the buttons.
                           if (data != null)
                               Categories = data;
                       }
                   }));
            }
        }
        #endregion

        #region Progress Bar

        #region Property VisibleProgress
        /// <summary>
        /// Shows the progress panel. SortStart sets it to true and SortStop sets it back to false.
        /// </summary>
        bool visibleProgress;
        public bool VisibleProgress
        {
            get
            {
                return visibleProgress;
            }
            set
            {
                SetProperty(ref visibleProgress, value, () => VisibleProgress);
            }
        }
        #endregion

        #region Очердержание запущен ли прогресс
        /// <summary>
        /// Set true by SortStart and set false again by Sorting as soon as its loop begins. The
        /// private setter keeps changes inside this class.
        /// </summary>
        bool isLoading;
        public bool IsLoading
        {
            get
            {
                return isLoading;
            }
            private set
            {
                SetProperty(ref isLoading, value, () => IsLoading);
            }
        }
        #endregion

        #region Property ProgressValue
        /// <summary>
        /// Percent of files handled, from 0 to 100, computed with integer division. With 4 files it
        /// steps 25, 50, 75, 100; with 3 files it reads 33, 66, 100.
        /// </summary>
        int progressValue;
        public int ProgressValue
        {
            get
            {
                return progressValue;
            }
            set
            {
                SetProperty(ref progressValue, value, () => ProgressValue);
            }
        }
        #endregion

        #region /Model
        /// <summary>
        /// Holds one entry per category that received files during the run, each with its count of
        /// moved files. PPChangeValue fills it and SortStop clears it.
        /// </summary>
        ObservableCollection<NumHeader> progressProperties = new ObservableCollection<NumHeader>();
        public ObservableCollection<NumHeader> ProgressProperties
        {
            get
            {
                return progressProperties;
            }
        }
        #endregion

        #region Кнопка Отмена
        DelegateCommand stopCommand;
        public DelegateCommand StopCommand
        {
            get
            {
                return stopCommand ??
                    (stopCommand = new DelegateCommand(() =>
                   {
                       SortStop();
                   }));
            }
        }
        #endregion

        #endregion

        #region Interface ViewModels
        /// <summary>
        /// Starts as an empty string, so StartCommand's Length check has a value before any folder
        /// is chosen. Each assignment, from settings or from the folder dialog, recounts the
        /// folder's files through UpdateDirectoryInfo.
        /// </summary>
        string pathFolder = string.Empty;
        public string PathFolder
        {
            get
            {
                return pathFolder;
            }
            set
            {
                SetProperty(ref pathFolder, value, () => PathFolder);
                UpdateDirectoryInfo();
            }
        }
        /// <summary>
        /// UpdateDirectoryInfo clears this list and, when PathFolder exists, adds a single entry
        /// holding its file count.
        /// </summary>
        public ObservableCollection<NumHeader> folderProperties = new ObservableCollection<NumHeader>();
        public ObservableCollection<NumHeader> FolderProperties
        {
            get
            {
                return folderProperties;
            }
            set
            {
                SetProperty(ref folderProperties, value, () => FolderProperties);
            }
        }

        #region Кнопки FolderOpenCommand
        DelegateCommand folderOpenCommand;
        public DelegateCommand FolderOpenCommand
        {
            get
            {
                return folderOpenCommand ??
                    (folderOpenCommand = new DelegateCommand(() =>
                   {
                       // The dialog opens at the current folder, and only an OK result changes
                       // PathFolder.
                       using (var folderBrowserDialog = new FolderBrowserDialog() { SelectedPath = PathFolder })
                       {
                           if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                           {
                               PathFolder = folderBrowserDialog.SelectedPath;
                           }
                       }
                   }));
            }
        }
        #endregion

        #region Кнопка Поиск
        DelegateCommand startCommand;
        public DelegateCommand StartCommand
        {
            get
            {
                return startCommand ??
                    (startCommand = new DelegateCommand(() =>
                    {
                        // The checks run in order: empty path, missing folder, then the menu. Each
                        // failure shows its message and returns before SortStart.
                        if (pathFolder.Length < 1)
                        {
                            MessageBoxEx.Show("Укажите папку для сортировки!", "Ошибка!", MessageBoxExButton.Ok, MessageBoxImage.Error);
                            return;
                        }
                        if (!Directory.Exists(pathFolder))
                        {
                            MessageBoxEx.Show("Указанной папки для сортировки не существует!!!", "Ошибка!", MessageBoxExButton.Ok, MessageBoxImage.Error);
                            return;
                        }
                        // Once filled is false it never returns to true. For example, a titled
                        // category with formats pdf and an empty one breaks the inner loop with
                        // filled false; the title check passes, the outer loop moves on, and the
                        // message is shown after the loop ends.
                        bool filled = true;
                        for (int c = 0; c < Categories.Count; c++)
                        {
                            for (int f = 0; f < Categories[c].Formats.Count; f++)
                            {
                                // Only a menu of one category with one format, both empty, gets
                                // this separate message; it is checked before the empty-title
                                // check below ends the loop.
                                if (Categories.Count < 2 && Categories[c].Formats.Count < 2 && string.IsNullOrEmpty(Categories[c].Title) && string.IsNullOrEmpty(Categories[c].Formats[f].Title))
                                {
                                    MessageBoxEx.Show("Меню сортироки не заполнен!", "Ошибка", MessageBoxExButton.Ok, MessageBoxImage.Error);
                                    return;
                                }
                                if (string.IsNullOrEmpty(Categories[c].Formats[f].Title))
                                {
                                    filled = false;
                                    break;
                                }
                            }
                            // A category with an empty title stops the check, after its formats
                            // have been inspected.
                            if (string.IsNullOrEmpty(Categories[c].Title))
                            {
                                filled = false;
                                break;
                            }
                        }
                        if (!filled)
                        {
                            MessageBoxEx.Show("Не все поля заполнены!", "Ошибка", MessageBoxExButton.Ok, MessageBoxImage.Error);
                            return;
                        }
                        SortStart();
                    }));
            }
        }
        #endregion

        /// <summary>
        /// Counts only files directly inside the folder, not those in subfolders. A missing folder
        /// leaves the list empty.
        /// </summary>
        void UpdateDirectoryInfo()
        {
            FolderProperties.Clear();
            if (Directory.Exists(PathFolder))
                FolderProperties.Add(new NumHeader {
                    Header = "Всего файлов: ",
                    Value = Directory.GetFiles(PathFolder).Length
                });
        }
        #endregion

        #region Сортировка
        /// <summary>
        /// Index c matches Categories[c]. A category with an empty title or no formats still gets
        /// an empty DataSorting, so no file is matched to it.
        /// </summary>
        private List<DataSorting> SortDatas { get; set; }
        private List<FileName> files { get; set; }
        /// <summary>
        /// Must run before Sorting, which reads both lists. The file list is taken here, so files
        /// that appear in the folder later are not part of this run.
        /// </summary>
        void SortSetup()
        {
            SortDatas = new List<DataSorting>(Categories.Count);
            for (int c = 0; c < Categories.Count; c++)
            {
                string title = Categories[c].Title;
                ObservableCollection<Format> formats = Categories[c].Formats;
                SortDatas.Add(new DataSorting());
                if (!string.IsNullOrEmpty(title) && formats != null && formats.Count > 0)
                {
                    SortDatas[c].Directory = title;
                    SortDatas[c].Formats.AddRange(Category.GetFormats(formats));
                }
            }
            files = new List<FileName>(Directory.GetFiles(pathFolder).Length);
            foreach (string file in Directory.GetFiles(pathFolder))
            {
                // Model supplies each path's name and format. Sorting compares the format and
                // passes the name to FileMove.
                files.Add(new FileName(Model.FileName(file), Model.FileFormat(file)));
            }
        }
        /// <summary>
        /// Captured on the thread that constructs the view model, so code on the worker task can
        /// run work on that thread through Invoke.
        /// </summary>
        Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
        /// <summary>
        /// Adds addValue to the entry whose Header equals keyHeader, or, when none matches, appends
        /// a new entry on the dispatcher's thread. For example, moving files to Docs, Docs and Img
        /// leaves Docs at 2 and Img at 1.
        /// </summary>
        void PPChangeValue(string keyHeader, int addValue)
        {
            foreach (NumHeader item in ProgressProperties)
            {
                if (item.Header == keyHeader)
                {
                    item.Value += addValue;
                    return;
                }
            }
            dispatcher.Invoke(() =>
            {
                ProgressProperties.Add(new NumHeader
                {
                    Header = keyHeader,
                    Value = addValue
                });
            });
        }
        /// <summary>
        /// Paths are joined with backslashes. With folder D, category Docs and nameFile a.pdf, the
        /// file goes from D\a.pdf to D\Docs\a.pdf, and D\Docs is created first if it is missing.
        /// </summary>
        void FileMove(string directory, string newDirectory, string nameFile)
        {
            if (!Directory.Exists(directory + "\\" + newDirectory))
                Model.CreateDirectory(directory, newDirectory, true);
            File.Move(directory + "\\" + nameFile, directory + "\\" + newDirectory + "\\" + nameFile);
        }
        /// <summary>
        /// Runs on the worker task started by SortStart. For each file it updates the percent and
        /// waits 12 ms, then walks the categories in menu order and their formats. isSorting is
        /// read before every comparison, so Отмена takes effect at the next format checked.
        /// </summary>
        void Sorting()
        {
            IsLoading = false;
            for (int file = 0; file < files.Count; file++)
            {
                ProgressValue = ((file + 1) * 100) / files.Count;
                Task.Delay(12).Wait();
                foreach (var item in SortDatas)
                {
                    foreach (var ft in item.Formats)
                    {
                        if (!isSorting)
                            return;
                        // A file goes to the first category that lists its format.
                        if (files[file].Format == ft)
                        {
                            PPChangeValue(item.Directory, 1);
                            FileMove(PathFolder, item.Directory, files[file].Name);
                            goto nextFile;
                        }
                    }
                }
            // Reached after a move or when no format matched; a file with no matching format stays
            // where it is.
            nextFile:;
            }
        }
        /// <summary>
        /// Set on the window thread by SortStart and SortStop, and polled by the worker task.
        /// </summary>
        bool isSorting = false;
        public void SortStart()
        {
            // The order matters: SortSetup fills SortDatas and files before the task reads them,
            // and isSorting is set before the task starts so its first check passes.
            SortSetup();
            isSorting = true;
            VisibleProgress = true;
            IsLoading = true;
            ProgressValue = 0;
            // Sorting runs off the window thread, so the window stays responsive; message boxes
            // and SortStop are sent back through the dispatcher.
            Task.Factory.StartNew(() =>
            {
                if (!isSorting)
                    return;
                try
                {
                    Sorting();
                }
                catch (Exception e) when (isSorting)
                {
                    // A move that fails, e.g. onto a file of the same name, ends the run: the
                    // error is shown and the panel is closed on the window's thread. A run
                    // already stopped by Отмена is not reported.
                    dispatcher.Invoke(() =>
                    {
                        MessageBoxEx.Show("Сортировка остановлена: " + e.Message, "Ошибка!", MessageBoxExButton.Ok, MessageBoxImage.Error);
                        SortStop();
                    });
                    return;
                }
                // Progress stays 0 only when the folder had no files, so the panel is closed at
                // once in that case, on the window's thread that owns the bound lists.
                if (ProgressValue == 0)
                    dispatcher.Invoke(SortStop);
            });
           
        }
        /// <summary>
        /// Called by Отмена on the window thread and by the task through dispatcher.Invoke.
        /// Clearing isSorting first makes the worker loop return at its next check. The run's lists
        /// are then dropped and the folder is recounted, so the count shows what is left after the
        /// moves.
        /// </summary>
        public void SortStop()
        {
            isSorting = false;
            VisibleProgress = false;
            if (ProgressProperties != null)
                ProgressProperties.Clear();
            if (files != null)
            {
                files.Clear();
                files = null;
            }
            if (SortDatas != null)
            {
                SortDatas.Clear();
                SortDatas = null;
            }
            UpdateDirectoryInfo();
        }
        #endregion

        #region Сохранение пути папки
        private void LoadStateSettings()
        {
            // Reads the SAVEPATH setting as a string and assigns it through the PathFolder setter,
            // so the folder's file count appears at start-up.
            PathFolder = Settings.Default["SAVEPATH"] as string;
        }

        public void SaveStateSettings()
        {
            Settings.Default["SAVEPATH"] = PathFolder;
            // Saves every setting, including OneRun when HidenOneRunCommand has changed it.
            Settings.Default.Save();
        }
        #endregion

        public MainViewModel()
        {
            // Commands are created on first use, so the Categories setter inside MenuLoad creates
            // the three menu commands when it refreshes them.
            LoadStateSettings();
            MenuLoad();
        }
        /// <summary>
        /// The window saves through MenuSave and SaveStateSettings when it closes; the finalizer,
        /// which the runtime does not promise at process exit, saves once more if it runs.
        /// </summary>
        ~MainViewModel()
        {
            MenuSave();
            SaveStateSettings();
        }
    }
}
