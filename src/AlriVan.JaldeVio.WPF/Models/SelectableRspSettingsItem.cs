/*
 * Wraps an RspSettingsItem so a WPF list can mark it as selected while it still behaves as an
 * IRspSettingsItem, for example when passed to UpdateRspSettings. Only IsSelected has its own
 * state and change notification. Every interface member is a read-only pass-through to the wrapped
 * item, so it returns whatever that item holds when read, and changes made on the wrapped item
 * raise no notification here.
 */
using JaldeVio.Modules.SocialMedia.Models;
using Prism.Mvvm;

namespace AlriVan.JaldeVio.WPF.Models;
public class SelectableRspSettingsItem : BindableBase, IRspSettingsItem
{
    /// <summary>
    /// Items start unselected.
    /// </summary>
    private bool _isSelected = false;
    private readonly RspSettingsItem _item;

    public bool IsSelected
    {
        get { return _isSelected; }
        // SetProperty raises PropertyChanged only when the new value differs from the stored one.
        set { SetProperty(ref _isSelected, value); }
    }

    #region IRspSettingsItem Implementation
    /// <summary>
    /// All interface members below forward directly, with no copying or caching.
    /// </summary>
    public string ClubCode => _item.ClubCode;

    public string FacilityName => _item.FacilityName;

    public string BigId => _item.BigId;

    public string PortalUserName => _item.PortalUserName;

    public string PortalPassword => _item.PortalPassword;

    public int? RSPRec => _item.RSPRec;

    public DateTime? SMSDMSRecentRODate => _item.SMSDMSRecentRODate;

    public string SMSDMS => _item.SMSDMS;

    public DateTime? AppRecentUpdate => _item.AppRecentUpdate;

    public string AutomatePriorityReady => _item.AutomatePriorityReady;

    public int? AutoRunRSPSync => _item.AutoRunRSPSync;

    public int? CompletedApp => _item.CompletedApp;

    public int? InsertedWalkIns => _item.InsertedWalkIns;

    public string FacilityState => _item.FacilityState;

    public DateTime? FirstConnected => _item.FirstConnected;

    public string Friday => _item.Friday;

    public string HrsLastCheckIn => _item.HrsLastCheckIn;

    public int? ID => _item.ID;

    public string IntegrationMode => _item.IntegrationMode;

    public string IntervalType => _item.IntervalType;

    public string Monday => _item.Monday;

    public string RSPIntegrationStatus => _item.RSPIntegrationStatus;

    public int? RSPUpdateInterval => _item.RSPUpdateInterval;

    public string Saturday => _item.Saturday;

    public string Specialist => _item.Specialist;

    public int? SpecialistID => _item.SpecialistID;

    public string Sunday => _item.Sunday;

    public string Thursday => _item.Thursday;

    public string Tuesday => _item.Tuesday;

    public string Version => _item.Version;

    public string Wednesday => _item.Wednesday;
    #endregion
    public SelectableRspSettingsItem(RspSettingsItem item)
    {
        // The item is stored without a null check, so a null item fails on the first member read.
        _item = item;
    }
}
