using AlriVan.JaldeVio.WPF.DataAccesses;
using AlriVan.JaldeVio.WPF.Models;

using JaldeVio.Core.Utils;

using OpenQA.Selenium;
using OpenQA.Selenium.Support.UI;

using Prism.Commands;
using Prism.Mvvm;

using Serilog;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

using static SeleniumExtras.WaitHelpers.ExpectedConditions;

namespace AlriVan.JaldeVio.WPF.ViewModels
{
	/// <summary>
	/// Lists mailbox credentials from the database that are not yet in the local record file, and
	/// creates the selected ones in the hosting control panel through a Chrome session.
	/// </summary>
	public class AaaAppointmentGeneratorViewModel : BindableBase
	{
		private readonly string _filePath;
		private readonly CsiDataAccess _database;
		private bool _isBusy;
		private bool _isAllSelected;
		private BindableCredentialModel[] _items;
		private DelegateCommand _refreshCommand;
		private DelegateCommand _createCommand;

		public bool IsBusy
		{
			get => _isBusy;
			set
			{
				// Commands only re-query CanExecute when the value really changes, so both buttons
				// lock and unlock together with the busy flag.
				if (SetProperty(ref _isBusy, value))
				{
					RefreshCommand.RaiseCanExecuteChanged();
					CreateCommand.RaiseCanExecuteChanged();
				}
			}
		}

		public bool IsAllSelected
		{
			get => _isAllSelected;
			set
			{
				// A changed value overwrites every row's selection, including rows the user had
				// set by hand.
				if (SetProperty(ref _isAllSelected, value))
				{
					UpdateSelection(value);
				}
			}
		}

		public BindableCredentialModel[] Items
		{
			get => _items;
			set => SetProperty(ref _items, value);
		}

		private ILogger Log { get; } = Serilog.Log.ForContext<AaaAppointmentGeneratorViewModel>();

		public AaaAppointmentGeneratorViewModel(CsiDataAccess database)
		{
			_database = database;
			var outputFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "JaldeVio");

			if (!Directory.Exists(outputFolder))
			{
				Directory.CreateDirectory(outputFolder);
			}
			_filePath = Path.Combine(outputFolder, "credentials.txt");
		}

		public DelegateCommand RefreshCommand => _refreshCommand ?? (_refreshCommand = new DelegateCommand(ExecuteRefreshCommand, () => !IsBusy));

		private async void ExecuteRefreshCommand()
		{
			try
			{
				IsBusy = true;
				var bluehostCredentials = await Task.Run(() => _database.GetBluehostCredentials());
				var createdEmail = new List<string>();

				if (File.Exists(_filePath))
				{
					foreach (var line in File.ReadLines(_filePath))
					{
						createdEmail.Add(line);
					}
				}
				// Matching is exact and case-sensitive against whole lines, so a recorded line
				// with other casing or trailing spaces will not hide its account.
				Items = bluehostCredentials.Where(x => !createdEmail.Contains(x.RSPEmail))
					.Select(x => new BindableCredentialModel(x))
					.ToArray();
				IsBusy = false;
			}
			catch (Exception ex)
			{
				IsBusy = false;
				Log.Error(ex, "Failed to refresh credentials");
				MessageBox.Show(ex.Message, "Failed to refresh credentials", MessageBoxButton.OK, MessageBoxImage.Error);
			}
		}

		public DelegateCommand CreateCommand => _createCommand ?? (_createCommand = new DelegateCommand(ExecuteCreateCommand, () => !IsBusy));

		private void ExecuteCreateCommand()
		{
			try
			{
				if (Items == null || Items.Length == 0)
				{
					return;
				}
				var credentials = Items.Where(x => x.IsSelected).ToList();

				if (credentials.Count == 0)
				{
					MessageBox.Show("No item selected. Please select at least one item to create email", "No item selected", MessageBoxButton.OK, MessageBoxImage.Information);
					return;
				}
				IsBusy = true;

				var createdEmails = new List<BindableCredentialModel>();
				// Runs on the UI thread, so the window stays unresponsive until every selected
				// account has been tried and the driver is disposed.
				using (var driver = SeleniumUtils.GetChromeWebDriver())
				{
					driver.Navigate().GoToUrl("https://www.aaa.com/autorepair/shop/example-shop");
					driver.FindElement(By.Id("ldomain")).SendKeys("<USERNAME>");
					var passwordfld = driver.FindElement(By.Id("lpass"));
					passwordfld.SendKeys("<PASSWORD>");
					passwordfld.Submit();

					driver.Navigate().GoToUrl("https://my.bluehost.com//web-hosting/cplogin?goto_uri=/frontend/bluehost/email_accounts/index.html#/list");
					// One wait of up to 300 seconds is shared by the panel load and every
					// per-account step.
					var wait = new WebDriverWait(driver, TimeSpan.FromSeconds(300));
					wait.Until(ElementToBeClickable(By.Id("btnCreateEmailAccount")));
					var createButton = driver.FindElement(By.Id("btnCreateEmailAccount"));

					createButton.Click();
					// The domain picker is changed only when the domain differs from the previous
					// account, so selecting items grouped by domain avoids needless switches.
					var old_domain = "";
					var index = 1;

					foreach (var credential in credentials)
					{
						try
						{
							// An address without '@' makes parts[1] throw; the per-item catch logs
							// it and moves on.
							var parts = credential.RSPEmail.Split('@');

							if (!old_domain.Equals(parts[1]))
							{
								driver.FindElement(By.Id("ddlDomain_chosen")).Click();
								wait.Until(ElementIsVisible(By.XPath("//*[@id=\"ddlDomain_chosen\"]/div/div/input")));

								driver.FindElement(By.XPath("//*[@id=\"ddlDomain_chosen\"]/div/div/input")).SendKeys(parts[1] + Keys.Enter);
								driver.FindElement(By.Id("stay")).Click();
							}

							var emailField = driver.FindElement(By.Id("txtUserName"));
							emailField.Clear();
							emailField.SendKeys(parts[0]);

							var passwordField = driver.FindElement(By.Id("txtEmailPassword"));
							passwordField.Clear();
							passwordField.SendKeys(credential.EmailPassword);

							// The button is looked up again for every account so each click uses
							// the element currently on the page.
							createButton = driver.FindElement(By.Id("btnCreateEmailAccount"));
							createButton.Click();
							wait.Until(ElementToBeClickable(createButton));
							Thread.Sleep(1000);
							// The address is appended after the create click and before the
							// counters are read, so an account already submitted is recorded and
							// skipped on the next refresh even if reading the counters then
							// throws.
							File.AppendAllLines(_filePath, new List<string> { credential.RSPEmail });
							createdEmails.Add(credential);
							old_domain = parts[1];
							var available = driver.FindElement(By.Id("lblAvailable")).Text;
							var used = driver.FindElement(By.Id("lblUsed")).Text;

							Log.Debug("({0}/{1})-{2}: {3}/{4} Available", index++, credentials.Count, parts[0], used, available);
						}
						catch (Exception ex)
						{
							Log.Error(ex, "Failed to create email for {0}", credential.RSPEmail);
						}
					}
					IsBusy = false;
					// Removes only the accounts that went through; failed ones stay listed and
					// selected for another attempt.
					Items = Items.Except(createdEmails).ToArray();
				}
			}
			catch (Exception ex)
			{
				IsBusy = false;
				Log.Error(ex, "Failed to create emails");
				MessageBox.Show(ex.Message, "Failed to create emails", MessageBoxButton.OK, MessageBoxImage.Error);
			}
		}

		private void UpdateSelection(bool value)
		{
			if (Items == null || Items.Length == 0)
			{
				return;
			}

			foreach (var item in Items)
			{
				item.IsSelected = value;
			}
		}
	}
}
