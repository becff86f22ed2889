/*
 * Drives a WPF sync page. A single Sync button starts the selected cron jobs and, while busy,
 * cancels them. One CancellationTokenSource per run is shared between the button, CancelCommand
 * and the jobs running on the thread pool. IsBusy, SyncText and ProgressValue are bound state that
 * each exit path resets.
 */
using JaldeVio.Core;
using JaldeVio.Data;
using JaldeVio.Modules.SocialMedia.CronJobs;
using JaldeVio.WPF.Core;
using Microsoft.Extensions.Configuration;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using Serilog;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace JaldeVio.Modules.SocialMedia.ViewModels;

public class SocialMediaSyncPageViewModel : BindableBase
{
    private readonly IConfigurationRoot _configuration;

    private CancellationTokenSource _cts;

    private bool _isVinDecoderSelected;

    private bool _isBusy;

    private double _progressValue;
    public SocialMediaSyncPageViewModel(IConfigurationRoot configuration)
    {
        _configuration = configuration;
    }
    public ILogger Log { get; } = Serilog.Log.ForContext< SocialMediaSyncPageViewModel >();

    private string _syncText = "SYNC";

    public bool IsVinDecoderSelected
    {
        get => _isVinDecoderSelected;
        set => SetProperty(ref _isVinDecoderSelected, value);
    }

    public bool IsBusy
    {
        get => _isBusy;
        set
        {
            // CanExecuteChanged is raised only when the value actually changes.
            if (SetProperty(ref _isBusy, value))
                SyncCommand.RaiseCanExecuteChanged();
        }
    }

    public double ProgressValue
    {
        get => _progressValue;
        set => SetProperty(ref _progressValue, value);
    }

    public string SyncText
    {
        get => _syncText;
        set => SetProperty(ref _syncText, value);
    }

    private DelegateCommand _syncCommand;
    public DelegateCommand SyncCommand
    {
        get
        {
            return _syncCommand ?? (_syncCommand = new DelegateCommand(ExecuteSyncCommand));
        }
    }
    /// <summary>
    /// While busy, the same command acts as cancel: it relabels the button, signals the token and
    /// returns without starting another run.
    /// </summary>
    async void ExecuteSyncCommand()
    {
        try
        {
            if (IsBusy)
            {
                SyncText = "CANCELLING...";

                if (_cts != null && !_cts.IsCancellationRequested)
                    _cts.Cancel();

                return;
            }

            SyncText = "CANCEL";

            // The previous run's source is disposed and replaced, so each run gets a fresh,
            // uncancelled token.
            _cts?.Dispose();
            _cts = new CancellationTokenSource();

            Log.Debug("Sync started");

            IsBusy = true;

            var cronJobs = new List<CronJobServiceBase>();

            var total = 0;
            // Only the VIN decoder job can be added. If it is unchecked the loop is empty, total
            // stays 0, no division happens and the run reports completion at once.
            if (IsVinDecoderSelected)
            {
                cronJobs.Add(new CronJobVinDecoder(this._configuration));
                total++;
            }
            
            var current = 0;
            foreach (var service in cronJobs)
            {
                current++;
                // This value counts down. With total 2, job one shows 50 and job two shows 0, and
                // a single job shows 0.
                var progressValue = (total - current) * 100.0 / total;
                ProgressValue = Math.Min(100, Math.Max(0, progressValue));

                // The jobs run one after another off the UI thread. The token is passed both to
                // Task.Run and to DoWork so a cancel can stop the next job before it starts or the
                // current one between items.
                await Task.Run(() => service.DoWork(_cts.Token), _cts.Token);
            }


            SyncText = "SYNC";

            IsBusy = false;

            Log.Debug("Sync completed");

            MessageBoxService.Instance.ShowInformation("Sync Complete", "Complete");


        }
        catch (TaskCanceledException tce)
        {
            // Both handlers restore the button label and idle state so another sync can start. A
            // cancellation that surfaces as TaskCanceledException reaches this handler and any
            // other failure reaches the next one.
            SyncText = "SYNC";
            IsBusy = false;
            Log.Error(tce, "sync cancelled");
            MessageBox.Show("Cancelled by user", "Sync cancelled");
        }
        catch (Exception ex)
        {
            SyncText = "SYNC";
            IsBusy = false;
            Log.Error(ex, "Failed to sync");
            MessageBox.Show(ex.Message, "Failed to sync");
        }
    }
    private DelegateCommand _cancelCommand;
    public DelegateCommand CancelCommand
    {
        get
        {
            return _cancelCommand ?? (_cancelCommand = new DelegateCommand(ExecuteCancelCommand));
        }
    }

    /// <summary>
    /// This only signals the token. The running sync restores the UI state when its await ends.
    /// </summary>
    void ExecuteCancelCommand()
    {
        _cts?.Cancel();
    }
}
