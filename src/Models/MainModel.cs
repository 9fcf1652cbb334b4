/*
 * Holds the editable sorting menu, a list of categories that each carry their own list of file
 * formats, plus helpers that split a path into name and extension and create a folder without
 * clashing with an existing one. The add and remove methods take positions from the caller, check
 * them against the current collections and silently do nothing when they are out of range.
 * Category, Format and NumHeader raise change notifications through SetProperty so bound views
 * refresh.
 */
using System.IO;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DocSort.Models
{
    public class MainModel: NotificationObject
    {
        public ObservableCollection<Category> Categories;

        /// <summary>
        /// Inserts a new category just after InsertIndex, seeded with one empty format; with 3
        /// categories, index 2 appends at position 3, while index 3 or an empty list does nothing.
        /// </summary>
        public void AddCategory(int InsertIndex)
        {
            if (InsertIndex > Categories.Count - 1 || InsertIndex < 0)
                return;
            Category NewCategory =new Category();
            NewCategory.Formats.Add(new Format());
            Categories.Insert(InsertIndex + 1, NewCategory);
        }

        public void RemoveCategory(int removeIndex)
        {
            if (removeIndex > Categories.Count - 1 || removeIndex < 0)
                return;
            Categories.RemoveAt(removeIndex);
        }

        /// <summary>
        /// Inserts an empty format after InsertIndex in the chosen category; both indices must
        /// point at existing items, so a category with no formats cannot receive one here.
        /// </summary>
        public void AddFormat(int categoryIndex, int InsertIndex)
        {
            if (categoryIndex > Categories.Count - 1 || categoryIndex < 0)
                return;
            if (InsertIndex > Categories[categoryIndex].Formats.Count - 1 || InsertIndex < 0)
                return;
            Categories[categoryIndex].Formats.Insert(InsertIndex + 1, new Format());
        }

        public void RemoveFormat(int categoryIndex ,int removeIndex)
        {
            if (categoryIndex > Categories.Count - 1 || categoryIndex < 0)
                return;
            if (removeIndex > Categories[categoryIndex].Formats.Count - 1 || removeIndex < 0)
                return;
            Categories[categoryIndex].Formats.RemoveAt(removeIndex);
        }

        /// <summary>
        /// Scans backward for the last backslash and returns what follows it: for "C:\docs\a.txt"
        /// the backslash at index 7 gives Substring(8, 5) = "a.txt"; with no backslash the result
        /// is empty.
        /// </summary>
        public string FileName (string path)
        {
            for (int i = path.Length - 1; i > 0; i--)
            {
                if (path[i] == '\\')
                    return path.Substring(i + 1, path.Length - 1 - i);
            }
            return "";
        }
         
        /// <summary>
        /// Same backward scan for the last dot, so "a.tar.gz" gives "gz" and a name without a dot
        /// gives an empty string.
        /// </summary>
        public string FileFormat(string file)
        {
            for (int i = file.Length - 1; i > 0; i--)
            {
                if (file[i] == '.')
                    return file.Substring(i + 1, file.Length - 1 - i);
            }
            return "";
        }




        /// <summary>
        /// Creates a subfolder of path and returns the name actually used; an empty or null name
        /// falls back to a fixed default.
        /// </summary>
        public string CreateDirectory(string path, string name = "", bool prefix = true)
        {
            if (string.IsNullOrEmpty(name))
                name = "Новая папка";
            if (!Directory.Exists(path + "\\" + name))
            {
                Directory.CreateDirectory(path + "\\" + name);
                return name;
            }
            else if (prefix)
            {
                // When the name is taken and prefix is set, the first free numbered variant is
                // used: if "Docs" and "Docs 1" exist, the loop stops at 2 and "Docs 2" is created.
                string foldername = name;
                int prefixNum = 1;
                while (Directory.Exists(path + "\\" + foldername + " " + prefixNum))
                    prefixNum++;
                foldername = foldername + " " + prefixNum;
                Directory.CreateDirectory(path + "\\" + foldername);
                return foldername;
            }
            // Name taken and numbering turned off: nothing is created and the empty string tells
            // the caller so.
            return string.Empty;
        }
    }

    public class Format: NotificationObject
    {
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                SetProperty(ref title, value, () => Title);
            }
        }

        private string title = string.Empty;
    }

    public class Category: NotificationObject
    {
        /// <summary>
        /// Position of the selected entry in Formats; starts at the first one.
        /// </summary>
        private int selectedFormat = 0;

        public int SelectedFormat { 
            get 
            { 
                return selectedFormat; 
            } 
            set 
            { 
                SetProperty(ref selectedFormat, value, () => SelectedFormat); 
            } 
        }

        public ObservableCollection<Format> Formats { get; set; } = new ObservableCollection<Format>();

        private bool isExpanded = true;
        public bool IsExpanded { 
            get 
            { 
                return isExpanded; 
            } 
            set 
            { 
                SetProperty(ref isExpanded, value, () => IsExpanded); 
            } 
        }
        public string title =  string.Empty;
        public string Title 
        { 
            get 
            { 
                return title; 
            } 
            set 
            { 
                SetProperty(ref title, value, () => Title);
            } 
        }

        /// <summary>
        /// Copies the format titles into an array in collection order; an empty collection gives an
        /// empty array.
        /// </summary>
        public static string[] GetFormats(ObservableCollection<Format> formats)
        {
            string[] FormatsString = new string[formats.Count];
            for (int i = 0;i< formats.Count; i++)
            {
                FormatsString[i] = formats[i].Title;
            }
            return FormatsString;
        }
    }
    public class NumHeader: NotificationObject
    {
        public string Header
        {
            get
            {
                return header;
            }
            set
            {
                SetProperty(ref header, value, () => Header);
            }
        }

        private string header = string.Empty;

        private int _value = 0;
        public int Value
        {
            get
            {
                return _value;
            }
            set
            {
                SetProperty(ref _value, value, () => Value);
            }
        }
    }

    public class DataSorting : NotificationObject
    {
        public string Directory { get; set;} = string.Empty;
        public List<string> Formats { get; set; } = new List<string>();

        public DataSorting()
        {

        }

        public DataSorting(string directory, List<string> formats)
        {
            Directory = directory;
            // The list reference is stored as given, so later changes the caller makes to it show
            // through here.
            Formats = formats;
        }
    }

    public class FileName
    {
        public FileName(string name, string format)
        {
            Name = name;
            Format = format;
        }

        public string Name { get; private set; }
        public string Format { get; private set; }
    }
}
