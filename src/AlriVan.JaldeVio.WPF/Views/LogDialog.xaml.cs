using AlriVan.JaldeVio.WPF.Models;
using System.Windows;
using System.Windows.Controls;

namespace AlriVan.JaldeVio.WPF.Views
{
    /// <summary>
    /// Interaction logic for LogDialog.xaml
    /// </summary>
    public partial class LogDialog : UserControl
    {
        public LogDialog(InMemorySink sink)
        {
            InitializeComponent();
            // Each entry goes to index 0, so later entries appear above earlier ones.
            sink.PublishLogs = PublishLogs;
            foreach (string log in sink.Events)
                LogListBox.Items.Insert(0, log);
        }

        private void PublishLogs(string message)
        {
            // Above 100 entries the bottom one is dropped first, so the list stays at 101.
            // Dispatcher.Invoke lets callers on other threads read and update the list.
            Dispatcher.Invoke(() =>
            {
                if (LogListBox.Items.Count > 100)
                {
                    LogListBox.Items.RemoveAt(LogListBox.Items.Count - 1);
                }

                LogListBox.Items.Insert(0, message);
            });
        }


    }
}
