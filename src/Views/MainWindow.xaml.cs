/*
 * Runs the main window with its own minimize, full-screen and close buttons. Full screen here
 * means stretching over the desktop work area instead of maximizing; the fullScreen flag and
 * prevWinPos together record whether the window is stretched and where to put it back. A system
 * maximize is caught and turned into the same stretch, and closing saves the view model's menu and
 * state.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace DocSort.Views
{
    public partial class MainWindow : Window
    {
        Rect prevWinPos;
        bool fullScreen = false;

        public MainWindow()
        {
            InitializeComponent();
            // Taken before layout, so ActualWidth and ActualHeight can still be zero; a real
            // snapshot is taken each time full screen is entered, before any restore uses it.
            prevWinPos = new Rect(Left, Top, ActualWidth, ActualHeight);
        }

        void FullScreen(bool isFullScreen)
        {
            if (!isFullScreen)
            {
                // Запись в созданную ранее структуру координат и размеров.
                Left = prevWinPos.Left;
                Top = prevWinPos.Top;
                Width = prevWinPos.Width;
                Height = prevWinPos.Height;
                ResizeMode = ResizeMode.CanResize;
                WindowState = WindowState.Normal;
            }
            else
            {
                // Запись в созданную структуру координат и размеров окна.
                prevWinPos = new Rect(Left, Top, ActualWidth, ActualHeight);

                Top = SystemParameters.WorkArea.Top;
                Left = SystemParameters.WorkArea.Left;
                Width = SystemParameters.WorkArea.Width;
                Height = SystemParameters.WorkArea.Height;

                // Resizing stays off while stretched and is turned back on by the restore branch.
                ResizeMode = ResizeMode.NoResize;
            }
        }

        private void ButtonSysHide_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void ButtonSysFull_Click(object sender, RoutedEventArgs e)
        {
            fullScreen = !fullScreen;
            FullScreen(fullScreen);
        }

        private void ButtonSysClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void DockPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Dragging is blocked in full screen so the window stays fitted to the work area.
            if(!fullScreen)
                DragMove();
        }

        /// <summary>
        /// Saves the menu and the chosen folder when the window closes.
        /// </summary>
        void Window_Closed(object sender, EventArgs e)
        {
            ViewModel.MenuSave();
            ViewModel.SaveStateSettings();
        }

        void Window_StateChanged(object sender, EventArgs e)
        {
            // A maximize is reverted to Normal and replaced by the work-area stretch, which keeps
            // the fullScreen flag in step with the window.
            if (WindowState == WindowState.Maximized)
            {
                WindowState = WindowState.Normal;
                fullScreen = true;
                FullScreen(fullScreen);
            }
        }
    }
}
