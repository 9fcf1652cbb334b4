/*
 * Checks the file-system helpers of MainModel and MainViewModel. Setting PathFolder fills
 * FolderProperties with one file count. FileName and FileFormat split paths. CreateDirectory picks
 * a free folder name by appending numbers.
 */
using System.IO;
using DocSort.Models;
using DocSort.ViewModels;
using Xunit;

namespace DocSort.Tests
{
    public class FolderTests
    {
        [Fact]
        public void ChosenFolderShowsItsFileCount()
        {
            string folder = DataTests.NewFolder();
            File.WriteAllText(Path.Combine(folder, "a.txt"), "");
            File.WriteAllText(Path.Combine(folder, "b.jpg"), "");
            // The file in the subfolder must not be counted, so the expected total is 2, not 3.
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            File.WriteAllText(Path.Combine(folder, "sub", "c.txt"), "");
            MainViewModel vm = new MainViewModel();

            vm.PathFolder = folder;
            NumHeader count = Assert.Single(vm.FolderProperties);
            Assert.Equal("Всего файлов: ", count.Header);
            Assert.Equal(2, count.Value);

            // A folder that does not exist leaves the list empty rather than throwing.
            vm.PathFolder = Path.Combine(folder, "missing");
            Assert.Empty(vm.FolderProperties);
        }

        [Fact]
        public void FileNameAndFormatReadWindowsPaths()
        {
            MainModel model = new MainModel();
            Assert.Equal("отчёт.tar.gz", model.FileName(@"C:\Docs\отчёт.tar.gz"));
            // Without a backslash, FileName finds no name and returns an empty string.
            Assert.Equal("", model.FileName("отчёт.txt"));
            // Only the text after the last dot counts, so "gz" and not "tar.gz". A name with no
            // dot gives "".
            Assert.Equal("gz", model.FileFormat("отчёт.tar.gz"));
            Assert.Equal("", model.FileFormat("README"));
        }

        [Fact]
        public void CreateDirectoryNumbersTakenNames()
        {
            MainModel model = new MainModel();
            string folder = DataTests.NewFolder();
            Assert.Equal("Текст", model.CreateDirectory(folder, "Текст"));
            // Trace: the first call creates "Текст", and the second finds it taken and returns
            // "Текст 1". The third finds both taken and returns "Текст 2".
            Assert.Equal("Текст 1", model.CreateDirectory(folder, "Текст"));
            Assert.Equal("Текст 2", model.CreateDirectory(folder, "Текст"));
            Assert.True(Directory.Exists(Path.Combine(folder, "Текст 2")));
            // With false, a taken name is not numbered and the call returns "".
            Assert.Equal("", model.CreateDirectory(folder, "Текст", false));
            // With no name given, the default "Новая папка" is used, which is still free here.
            Assert.Equal("Новая папка", model.CreateDirectory(folder));
        }
    }
}
