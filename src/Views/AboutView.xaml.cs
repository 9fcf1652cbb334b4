/*
 * Code-behind for the about panel: clicking a hyperlink hands the link's absolute URI to
 * Process.Start, so the system's default handler opens it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Diagnostics;

namespace DocSort.Views
{
    public partial class AboutView : UserControl
    {
        public AboutView()
        {
            InitializeComponent();
        }

        private void OpenRef(string reference)
        {
            Process.Start(reference);
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            Hyperlink hyp = sender as Hyperlink;
            OpenRef(hyp.NavigateUri.AbsoluteUri);
        }
    }
}
