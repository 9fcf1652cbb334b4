/*
 * Tests the menu-editing commands of MainViewModel and the index-checked edit methods of
 * MainModel. A new category or format is inserted just after the selected one with an empty title,
 * and delete removes the selected item. Indices outside the collection change nothing. The delete
 * and add-format commands raise CanExecuteChanged whenever their answer may change. NewCategory is
 * shared with DataTests.
 */
using System.Collections.ObjectModel;
using System.Linq;
using DocSort.Models;
using DocSort.ViewModels;
using Xunit;

namespace DocSort.Tests
{
    public class MenuTests
    {
        internal static Category NewCategory(string title, params string[] formats)
        {
            Category category = new Category { Title = title };
            foreach (string format in formats)
                category.Formats.Add(new Format { Title = format });
            return category;
        }

        static MainViewModel NewViewModel(params Category[] categories)
        {
            // The initializer sets Categories after the constructor has run, so the menu under
            // test replaces whatever the constructor loaded.
            return new MainViewModel { Categories = new ObservableCollection<Category>(categories) };
        }

        [Fact]
        public void CommandsEditTheMenuAfterTheSelectedItem()
        {
            MainViewModel vm = NewViewModel(NewCategory("Текст", "txt", "doc"), NewCategory("Фото", "jpg"));
            vm.SelectedCategory = 0;

            vm.AddCategoryCommand.Execute(null);
            // Selection 0 puts the new category at index 1, between the two existing ones.
            Assert.Equal(new[] { "Текст", "", "Фото" }, vm.Categories.Select(c => c.Title));
            // A new category starts with one empty format, not with none.
            Assert.Equal(new[] { "" }, Category.GetFormats(vm.Categories[1].Formats));

            vm.Categories[0].SelectedFormat = 0;
            vm.AddFormatCommand.Execute(null);
            // SelectedFormat 0 inserts after "txt", shifting "doc" to index 2.
            Assert.Equal(new[] { "txt", "", "doc" }, Category.GetFormats(vm.Categories[0].Formats));

            vm.Categories[0].SelectedFormat = 2;
            // Index 2 is now "doc", so "txt" and the new blank format remain.
            vm.DelFormatCommand.Execute(null);
            Assert.Equal(new[] { "txt", "" }, Category.GetFormats(vm.Categories[0].Formats));

            vm.SelectedCategory = 1;
            // Index 1 is the blank category added above, so the menu returns to its first two
            // entries.
            vm.DelCategoryCommand.Execute(null);
            Assert.Equal(new[] { "Текст", "Фото" }, vm.Categories.Select(c => c.Title));
        }

        [Fact]
        public void IndexOutOfRangeChangesNothing()
        {
            MainViewModel vm = NewViewModel(NewCategory("Текст", "txt", "doc"), NewCategory("Фото", "jpg"));
            // -1 means nothing is selected, so both commands must leave the menu as it was.
            vm.SelectedCategory = -1;
            vm.AddCategoryCommand.Execute(null);
            vm.DelCategoryCommand.Execute(null);
            Assert.Equal(2, vm.Categories.Count);

            // The model shares the view model's collection, so the counts read through vm show the
            // model's edits.
            MainModel model = new MainModel { Categories = vm.Categories };
            // With two categories, index 2 equals Count: it is out of range, and AddCategory does
            // not append there.
            model.AddCategory(2);
            model.RemoveCategory(2);
            // Category 0 has formats 0 and 1, so format index 2 is out of range. AddFormat(2, 0)
            // then tries a missing category.
            model.AddFormat(0, 2);
            model.RemoveFormat(0, -1);
            model.AddFormat(2, 0);
            Assert.Equal(2, vm.Categories.Count);
            Assert.Equal(new[] { "txt", "doc" }, Category.GetFormats(vm.Categories[0].Formats));
        }

        [Fact]
        public void DeleteButtonsFollowTheMenu()
        {
            MainViewModel vm = NewViewModel(NewCategory("Текст", "txt"));
            vm.SelectedCategory = 0;
            bool categoryRaised = false, formatRaised = false;
            vm.DelCategoryCommand.CanExecuteChanged += (sender, e) => categoryRaised = true;
            vm.DelFormatCommand.CanExecuteChanged += (sender, e) => formatRaised = true;
            // With only one category holding one format, neither delete is allowed, so a menu
            // keeps at least one of each.
            Assert.False(vm.DelCategoryCommand.CanExecute(null));
            Assert.False(vm.DelFormatCommand.CanExecute(null));

            // A second category makes deletion possible, so CanExecuteChanged must fire.
            vm.AddCategoryCommand.Execute(null);
            Assert.True(categoryRaised);
            Assert.True(vm.DelCategoryCommand.CanExecute(null));
            categoryRaised = false;
            vm.DelCategoryCommand.Execute(null);
            Assert.True(categoryRaised);
            Assert.False(vm.DelCategoryCommand.CanExecute(null));

            vm.AddFormatCommand.Execute(null);
            Assert.True(formatRaised);
            Assert.True(vm.DelFormatCommand.CanExecute(null));
            formatRaised = false;
            vm.DelFormatCommand.Execute(null);
            Assert.True(formatRaised);
            Assert.False(vm.DelFormatCommand.CanExecute(null));

            categoryRaised = false;
            // Swapping in a whole new collection also re-evaluates the delete command.
            vm.Categories = new ObservableCollection<Category> { NewCategory("Текст", "txt"), NewCategory("Фото", "jpg") };
            Assert.True(categoryRaised);
            Assert.True(vm.DelCategoryCommand.CanExecute(null));
        }

        [Fact]
        public void AddFormatNeedsASelectedCategory()
        {
            MainViewModel vm = NewViewModel(NewCategory("Текст", "txt", "doc"), NewCategory("Фото", "jpg"));
            bool raised = false;
            vm.AddFormatCommand.CanExecuteChanged += (sender, e) => raised = true;

            vm.SelectedCategory = -1;
            // Clearing the selection must raise CanExecuteChanged, since add-format then has no
            // target category.
            Assert.True(raised);
            Assert.False(vm.AddFormatCommand.CanExecute(null));

            vm.SelectedCategory = 1;
            Assert.True(vm.AddFormatCommand.CanExecute(null));
            vm.AddFormatCommand.Execute(null);
            // The blank format goes into the selected "Фото" category, after its only format.
            Assert.Equal(new[] { "jpg", "" }, Category.GetFormats(vm.Categories[1].Formats));
        }
    }
}
