/*
 * Shapes the columns that RspSettingsGrid generates. A double-click on its BigId, PortalUserName
 * or PortalPassword column runs a command on the JetRSPUpdaterPageViewModel found in DataContext,
 * passing the clicked row. Errors from those commands are shown in a message box rather than
 * propagated.
 */
using AlriVan.JaldeVio.WPF.Models;
using AlriVan.JaldeVio.WPF.ViewModels;
using JaldeVio;
using JaldeVio.Modules.SocialMedia.Models;
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Extensions.Configuration;
using System.Data.SqlClient;

namespace AlriVan.JaldeVio.WPF.Views
{
	/// <summary>
	/// Interaction logic for JetRSPUpdaterPage.xaml
	/// </summary>
	public partial class JetRSPUpdaterPage : UserControl
    {
        public string AlriVanSMSAppLocation { get; set; }
        private readonly string _connectionString ="Data Source=203.0.113.10;Initial Catalog=AutoRepairSMS;User ID=<DB_USER>;Password=<DB_PASSWORD>";
        public JetRSPUpdaterPage()
        {
            InitializeComponent();
           
        }

         void DataGrid_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            if (Equals(e.Column.Header, "IsSelected"))
            {
                e.Cancel = true;
            }
            else
            {
                e.Column.IsReadOnly = true;
            }

            if (!e.Column.CanUserSort)
            {
                // this looks like there is no SortMemberPath so try to infere it from property type
                Type type = e.PropertyType;

                // Example: an int? property is Nullable<int>, a generic struct whose argument int
                // implements IComparable, so its column becomes sortable.
                if (type.IsGenericType &&
                    type.IsValueType &&
                    typeof(IComparable).IsAssignableFrom(
                        type.GetGenericArguments()[0]))
                {
                    e.Column.CanUserSort = true;
                }
            }
        }

        private void RspSettingsGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (RspSettingsGrid.SelectedItem == null || RspSettingsGrid.CurrentColumn == null)
                return;

            if (DataContext is not JetRSPUpdaterPageViewModel vm)
                return;

            if (RspSettingsGrid.CurrentColumn.SortMemberPath.Equals("BigId"))
            {
                try
                {
                    // The as cast yields null when the row is not a SelectableRspSettingsItem, and
                    // that null is still passed to the command.
                    var item = RspSettingsGrid.CurrentItem as SelectableRspSettingsItem;
                     vm.ExecuteProcedureCommand.Execute(item);
                }
                catch (Exception exception)
                {
                    // Only exceptions thrown synchronously by Execute are caught here.
                    MessageBox.Show(exception.Message, "Failed to execute procedure");
                }
            }
            else if (RspSettingsGrid.CurrentColumn.SortMemberPath.Equals("PortalUserName"))
            {
                try
                {
                    var item = RspSettingsGrid.CurrentItem as SelectableRspSettingsItem;
                    vm.UpdateRspSettingsCommand.Execute(item);
                }
                catch (Exception exception)
                {
                    MessageBox.Show(exception.Message, "Failed to open portal user");
                }
            }
            else if (RspSettingsGrid.CurrentColumn.SortMemberPath.Equals("PortalPassword"))
            {
                try
                {
                    var item = RspSettingsGrid.CurrentItem as SelectableRspSettingsItem;
                    vm.OpenChromeCommand.Execute(item);
                }
                catch (Exception exception)
                {
                    MessageBox.Show(exception.Message, "Failed to open portal user");
                }
            }


        }

        private SqlConnection GetSqlConnection()
        {
            return new SqlConnection(_connectionString);
        }
    }
}
