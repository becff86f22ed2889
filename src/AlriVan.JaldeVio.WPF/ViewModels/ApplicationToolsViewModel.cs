using Microsoft.Extensions.Configuration;

using Prism.Commands;
using Prism.Mvvm;

using Serilog;

using System;
using System.Diagnostics;
using System.Linq;
using System.ServiceProcess;
using System.Windows;

namespace AlriVan.JaldeVio.WPF.ViewModels
{
	/// <summary>
	/// Reports and controls the state of the AlriVanService Windows service and ends running
	/// processes named by configuration.
	/// </summary>
	public class ApplicationToolsViewModel : BindableBase
	{
		private const string SERVICE_NAME = "AlriVanService";

		private readonly string appName;
		private ServiceControllerStatus _serviceStatus;
		private bool _isServiceInstalled;
		private bool _isBusy;
		private bool _hasRunningApp;
		private DelegateCommand _startServiceCommand;
		private DelegateCommand _stopServiceCommand;
		private DelegateCommand _killCommand;
		private DelegateCommand _refreshCommand;

		public ServiceControllerStatus ServiceStatus
		{
			get => _serviceStatus;
			set
			{
				if (SetProperty(ref _serviceStatus, value))
				{
					StartServiceCommand.RaiseCanExecuteChanged();
					StopServiceCommand.RaiseCanExecuteChanged();
				}
			}
		}

		public bool IsServiceInstalled
		{
			get => _isServiceInstalled;
			set => SetProperty(ref _isServiceInstalled, value);
		}

		public bool IsBusy
		{
			get => _isBusy;
			set
			{
				if (SetProperty(ref _isBusy, value))
				{
					RefreshCommand.RaiseCanExecuteChanged();
					StartServiceCommand.RaiseCanExecuteChanged();
					StopServiceCommand.RaiseCanExecuteChanged();
					KillCommand.RaiseCanExecuteChanged();
				}
			}
		}

		public bool HasRunningApp
		{
			get => _hasRunningApp;
			set
			{
				if (SetProperty(ref _hasRunningApp, value))
				{
					KillCommand.RaiseCanExecuteChanged();
				}
			}
		}

		public ILogger Log { get; } = Serilog.Log.ForContext<ApplicationToolsViewModel>();

		public ApplicationToolsViewModel(IConfiguration configuration)
		{
			appName = configuration.GetValue<string>("ApplicationName");
		}

		/// <summary>
		/// Enabled only when the service exists, nothing else is running, and the last known status
		/// is not Running.
		/// </summary>
		public DelegateCommand StartServiceCommand => _startServiceCommand ?? (_startServiceCommand = new DelegateCommand(ExecuteStartServiceCommand,
			() => IsServiceInstalled && !IsBusy && ServiceStatus != ServiceControllerStatus.Running));

		private void ExecuteStartServiceCommand()
		{
			try
			{
				IsBusy = true;
				Log.Debug("Starting service");
				using (var sc = new ServiceController(SERVICE_NAME))
				{
					// A service that is already starting is left alone, so Start is never called
					// twice.
					if (sc.Status == ServiceControllerStatus.Running || sc.Status == ServiceControllerStatus.StartPending)
					{
						Log.Debug("Service already started");
					}
					else
					{
						sc.Start();
						// A service that does not reach Running in time throws, and the catch below
						// clears busy and shows the error.
						sc.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromMinutes(1));
						// Runs while busy is still set, so its CanExecute is false; the status is
						// set directly just below.
						RefreshCommand.Execute();
					}

					ServiceStatus = sc.Status;
					Log.Debug("Service Status: {0}", sc.Status);
				}

				IsBusy = false;
			}
			catch (Exception ex)
			{
				IsBusy = false;
				Log.Error(ex, "Failed to start service");
				MessageBox.Show(ex.Message);
			}
		}

		public DelegateCommand StopServiceCommand => _stopServiceCommand ?? (_stopServiceCommand = new DelegateCommand(ExecuteStopServiceCommand,
			() => IsServiceInstalled && !IsBusy && ServiceStatus != ServiceControllerStatus.Stopped));

		private void ExecuteStopServiceCommand()
		{
			try
			{
				IsBusy = true;
				Log.Debug("Stopping service");
				using (var sc = new ServiceController(SERVICE_NAME))
				{
					// A pending stop counts as stopped, so Stop is not requested a second time.
					if (sc.Status == ServiceControllerStatus.Stopped || sc.Status == ServiceControllerStatus.StopPending)
					{
						Log.Debug("Service already stopped");
					}
					else
					{
						sc.Stop();
						sc.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromMinutes(1));
						RefreshCommand.Execute();
					}

					ServiceStatus = sc.Status;
					Log.Debug("Service status: {0}", ServiceStatus);
				}
				IsBusy = false;
			}
			catch (Exception ex)
			{
				IsBusy = false;
				Log.Error(ex, "Failed to stop service");
				MessageBox.Show(ex.Message);
			}
		}

		public DelegateCommand KillCommand => _killCommand ?? (_killCommand = new DelegateCommand(ExecuteKillCommand, () => !IsBusy && HasRunningApp));

		private void ExecuteKillCommand()
		{
			try
			{
				IsBusy = true;
				Log.Debug("Killing AlriVan Processes");
				// The name comes from the "ApplicationName" setting; if the setting is missing the
				// lookup runs with null.
				var processes = Process.GetProcessesByName(appName);

				foreach (var process in processes)
				{
					// A process that has exited since the listing, or cannot be killed, is logged
					// and the loop goes on to the rest.
					try
					{
						process.Kill();
						Log.Debug("{0} process killed", process.Id);
					}
					catch (Exception ex)
					{
						Log.Warning(ex, "Failed to kill process {0}", process.Id);
					}
				}
				// Checks again right after the kill calls; processes that have not yet finished
				// exiting still count as running.
				HasRunningApp = Process.GetProcessesByName(appName).Length > 0;
				Log.Debug("Has Running app: {0}", HasRunningApp);

				IsBusy = false;
			}
			catch (Exception ex)
			{
				IsBusy = false;
				Log.Error(ex, "Failed to kill apps");
				MessageBox.Show(ex.Message);
			}
		}

		public DelegateCommand RefreshCommand => _refreshCommand ?? (_refreshCommand = new DelegateCommand(ExecuteRefreshCommand, () => !IsBusy));

		private void ExecuteRefreshCommand()
		{
			try
			{
				IsBusy = true;
				Log.Debug("Refreshing service status");

				// The name has to match exactly, letter case included, because the comparison is
				// ordinal.
				IsServiceInstalled = ServiceController.GetServices().Any(x => x.ServiceName.Equals(SERVICE_NAME, StringComparison.Ordinal));

				// When the service is missing, HasRunningApp keeps its previous value and is not
				// checked.
				if (!IsServiceInstalled)
				{
					Log.Debug("Service({0}) not installed", SERVICE_NAME);
					IsBusy = false;
					return;
				}

				using (var sc = new ServiceController(SERVICE_NAME))
				{
					ServiceStatus = sc.Status;
					Log.Debug("Service status: {0}", sc.Status);
				}
				// The same configured application name that killing uses.
				HasRunningApp = Process.GetProcessesByName(appName).Length > 0;
				Log.Debug("Has running app: {0}", HasRunningApp);

				IsBusy = false;
			}
			catch (Exception ex)
			{
				IsBusy = false;
				Log.Error(ex, "Failed to refresh");
			}
		}
	}
}
