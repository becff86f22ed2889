using AlriVan.JaldeVio.WPF.Models;
using Dapper;
using JaldeVio.Core.Utils;
using Microsoft.Extensions.Configuration;
using OpenQA.Selenium;
using Prism.Commands;
using Prism.Mvvm;
using Serilog;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace AlriVan.JaldeVio.WPF.ViewModels
{
	/// <summary>
	/// The RSP settings rows from the AlriVan API, and what a double-click on a row's BigId,
	/// PortalUserName or PortalPassword cell does with that row.
	/// </summary>
	public class JetRSPUpdaterPageViewModel : BindableBase
	{
		private readonly string _connectionString;
		private readonly string _portalUrl;
		private SelectableRspSettingsItem[] _items;
		private DelegateCommand<SelectableRspSettingsItem> _executeProcedureCommand;
		private DelegateCommand<SelectableRspSettingsItem> _updateRspSettingsCommand;
		private DelegateCommand<SelectableRspSettingsItem> _openChromeCommand;

		private ILogger Log { get; } = Serilog.Log.ForContext<JetRSPUpdaterPageViewModel>();

		public SelectableRspSettingsItem[] Items
		{
			get => _items;
			set => SetProperty(ref _items, value);
		}

		public JetRSPUpdaterPageViewModel(IConfigurationRoot configuration)
		{
			_connectionString = configuration.GetConnectionString("AutoRepairSMS");
			_portalUrl = configuration.GetSection("RSP")["BaseUrl"];
			LoadItems();
		}

		private async void LoadItems()
		{
			try
			{
				var settings = await Task.Run(() => global::JaldeVio.Modules.SocialMedia.AlriVanClient.Instance.GetRspSettings());
				Items = settings?.Select(x => new SelectableRspSettingsItem(x)).ToArray();
			}
			catch (Exception ex)
			{
				Log.Error(ex, "Failed to load rsp settings");
			}
		}

		/// <summary>
		/// Resets the row's sync checkpoints on AutoRepairSMS, so its next sync starts over.
		/// </summary>
		public DelegateCommand<SelectableRspSettingsItem> ExecuteProcedureCommand => _executeProcedureCommand ?? (_executeProcedureCommand = new DelegateCommand<SelectableRspSettingsItem>(item =>
		{
			using var connection = new SqlConnection(_connectionString);
			var rows = connection.Execute("[dbo].[ResetSyncData]", new { item.BigId }, commandType: CommandType.StoredProcedure);
			Log.Information("Sync data reset for {0}: {1} row(s)", item.BigId, rows);
		}));

		public DelegateCommand<SelectableRspSettingsItem> UpdateRspSettingsCommand => _updateRspSettingsCommand ?? (_updateRspSettingsCommand = new DelegateCommand<SelectableRspSettingsItem>(item =>
			AlriVanSettingsHandler.UpdateRspSettings(item, Items?.Count(x => x.IsSelected) ?? 0)));

		/// <summary>
		/// Opens the portal in Chrome and signs in with the row's login; the browser stays open for
		/// the user.
		/// </summary>
		public DelegateCommand<SelectableRspSettingsItem> OpenChromeCommand => _openChromeCommand ?? (_openChromeCommand = new DelegateCommand<SelectableRspSettingsItem>(item =>
		{
			var driver = SeleniumUtils.GetChromeWebDriver();
			driver.Navigate().GoToUrl(_portalUrl);
			driver.FindElement(By.Name("username")).SendKeys(item.PortalUserName);
			var password = driver.FindElement(By.Name("password"));
			password.SendKeys(item.PortalPassword);
			password.Submit();
		}));
	}
}
