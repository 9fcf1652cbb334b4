/*
 * Code-behind for the reference panel, working like the about panel: a hyperlink click passes the
 * link's absolute URI to Process.Start, which opens it with the system's default handler.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Diagnostics;

namespace DocSort.Views
{
    /// <summary>
    /// Логика взаимодействия для ReferenceView.xaml
    /// </summary>
    public partial class ReferenceView : UserControl
    {
        public ReferenceView()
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
