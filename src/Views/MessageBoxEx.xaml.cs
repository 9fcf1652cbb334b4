/*
 * Shows a custom modal message box with up to four answer buttons and an optional system icon. The
 * constructor hides buttons according to the MessageBoxExButton choice and turns the chosen
 * System.Drawing system icon into a WPF image; each click handler records a MessageBoxExResult and
 * closes the window. The static Show overloads build the box, block in ShowDialog and return the
 * recorded result, which stays No if the window closes without a button press.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using bdr = System.Drawing;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
namespace DocSort.Views
{
    /// <summary>
    /// Логика взаимодействия для MessageBoxEx.xaml
    /// </summary>
    public partial class MessageBoxEx : Window
    {
        public MessageBoxExResult ExResult { get; set; } = MessageBoxExResult.No;
        /// <summary>
        /// Kept so NoBtn can tell whether it is acting as Ok or as No.
        /// </summary>
        private MessageBoxExButton ExButton { get; set; } = MessageBoxExButton.Ok;
        public MessageBoxEx(string message, string title , MessageBoxExButton button, MessageBoxImage image)
        {
            InitializeComponent();
            Title = title;
            Message.Text = message;
            ExButton = button;

            switch (ExButton)
            {
                // Single-button mode: only NoBtn stays visible, relabelled Ok, and its handler
                // then reports Ok.
                case (MessageBoxExButton.Ok):

                    YesAllBtn.Visibility = Visibility.Collapsed;
                    NoAllBtn.Visibility = Visibility.Collapsed;
                    YesBtn.Visibility = Visibility.Collapsed;
                    NoBtn.Content = "Ok";

                    break;

                // Yes/No mode keeps YesBtn and NoBtn; YesNoYesAllNoAll falls to default and leaves
                // all four buttons untouched.
                case (MessageBoxExButton.YesNo):

                    YesAllBtn.Visibility = Visibility.Collapsed;
                    NoAllBtn.Visibility = Visibility.Collapsed;

                    break;

                default: break;
            }

            switch (image)
            {
                case (MessageBoxImage.Error):

                    // Converts the Win32 icon handle into a BitmapSource at full size; None or any
                    // other value leaves ImageMessage.Source unchanged.
                    ImageMessage.Source = Imaging.CreateBitmapSourceFromHIcon(bdr.SystemIcons.Error.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());

                    break;

                case (MessageBoxImage.Question):

                    ImageMessage.Source = Imaging.CreateBitmapSourceFromHIcon(bdr.SystemIcons.Question.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());

                    break;

                case (MessageBoxImage.Warning):

                    // Warning uses the Exclamation system icon, and Information below uses
                    // Asterisk.
                    ImageMessage.Source = Imaging.CreateBitmapSourceFromHIcon(bdr.SystemIcons.Exclamation.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());

                    break;

                case (MessageBoxImage.Information):

                    ImageMessage.Source = Imaging.CreateBitmapSourceFromHIcon(bdr.SystemIcons.Asterisk.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());

                    break;

                default: break;
            }
        }

        private void YesAllBtn_Click(object sender, RoutedEventArgs e)
        {
            ExResult = MessageBoxExResult.YesAll;
            Close();
        }

        private void NoAllBtn_Click(object sender, RoutedEventArgs e)
        {
            ExResult = MessageBoxExResult.NoAll;
            Close();
        }

        private void YesBtn_Click(object sender, RoutedEventArgs e)
        {
            ExResult = MessageBoxExResult.Yes;
            Close();
        }

        private void NoBtn_Click(object sender, RoutedEventArgs e)
        {
            // One button serves both roles, so the mode decides whether it reports Ok or No.
            if (ExButton == MessageBoxExButton.Ok)
                ExResult = MessageBoxExResult.Ok;
            else
                ExResult = MessageBoxExResult.No;
            Close();
        }
        /// <summary>
        /// Открывает диалоговое окно<see cref="MessageBoxEx"/> с указанной заменой текста сообщения, заголовка, кнопки и значка.
        /// </summary>
        /// <param name="messageBoxText">Текст сообщения.</param>
        /// <param name="caption">Заголовок сообщения.</param>
        /// <param name="button">Кнопки сообщения.</param>
        /// <param name="icon">Значок сообщения.</param>
        [System.Security.SecurityCritical]
        public static MessageBoxExResult Show(String messageBoxText, String caption, MessageBoxExButton button, MessageBoxImage icon)
        {
            MessageBoxEx messageBoxEx = new MessageBoxEx(messageBoxText, caption, button, icon);
            // ShowDialog blocks until a handler calls Close, so ExResult is final when read.
            messageBoxEx.ShowDialog();
            return messageBoxEx.ExResult; 
        }
        /// <summary>
        /// Открывает диалоговое окно<see cref="MessageBoxEx"/> с указанной заменой текста сообщения, заголовка, кнопки.
        /// </summary>
        /// <param name="messageBoxText">Текст сообщения.</param>
        /// <param name="caption">Заголовок сообщения.</param>
        /// <param name="button">Кнопки сообщения.</param>
        [System.Security.SecurityCritical]
        public static MessageBoxExResult Show(String messageBoxText, String caption, MessageBoxExButton button)
        {
            // Same flow as the overload above, with no icon.
            MessageBoxEx messageBoxEx = new MessageBoxEx(messageBoxText, caption, button, MessageBoxImage.None);
            messageBoxEx.ShowDialog();
            return messageBoxEx.ExResult;
        }
    }

    public enum MessageBoxExResult
    {
        Ok = 4,
        Yes = 6,
        No = 7,
        YesAll = 10,
        NoAll = 12
    }

    public enum MessageBoxExButton
    {
        Ok = 0x00000002,
        YesNo = 0x00000004,
        YesNoYesAllNoAll = 0x00000008
    }
}
