using System.Windows;

namespace JaldeVio.WPF.Core
{
    /// <summary>
    /// Message boxes for view-models, which hold no window of their own.
    /// </summary>
    public class MessageBoxService
    {
        public static MessageBoxService Instance { get; } = new MessageBoxService();

        public void ShowInformation(string message, string caption)
        {
            Application.Current.Dispatcher.Invoke(() => MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Information));
        }
    }
}
