using System;
using Newtonsoft.Json;

namespace JaldeVio.Modules.SocialMedia.Models;

/// <summary>
/// Portal settings row; JsonProperty names must match the source keys exactly, including spaces and
/// symbols.
/// </summary>
public class RspSettingsItem : IRspSettingsItem
{
    [JsonProperty("ClubCode")]
    public string ClubCode { get; set; }
    [JsonProperty("specialist")]
    public string Specialist { get; set; }
    [JsonProperty("Facility Name")]
    public string FacilityName { get; set; }
    [JsonProperty("Facility State")]
    public string FacilityState { get; set; }
    [JsonProperty("SMS/DMS")]
    public string SMSDMS { get; set; }

    [JsonProperty("FirstConnected")]
    public DateTime? FirstConnected { get; set; }
    [JsonProperty("RSP Integration Status")]
    public string RSPIntegrationStatus { get; set; }
    [JsonProperty("Integration Mode")]
    public string IntegrationMode { get; set; }
    [JsonProperty("Inserted Walk-Ins")]
    public int? InsertedWalkIns { get; set; }
    [JsonProperty("Completed / App")]
    public int? CompletedApp { get; set; }
    [JsonProperty("Version#")]
    public string Version { get; set; }
    /// <summary>
    /// The key ends with a space; removing it would stop this field from binding.
    /// </summary>
    [JsonProperty("Hrs Last Check In ")]
    public string HrsLastCheckIn { get; set; }
    [JsonProperty("SMS/DMS Recent RO Date")]
    public DateTime? SMSDMSRecentRODate { get; set; }
    [JsonProperty("App Recent Update")]
    public DateTime? AppRecentUpdate { get; set; }

    [JsonProperty("PortalUserName")]
    public string PortalUserName { get; set; }
    [JsonProperty("PortalPassword")]
    public string PortalPassword { get; set; }
    [JsonProperty("bigid")]
    public string BigId { get; set; }
    /// <summary>
    /// Nullable numbers and dates let absent or null source values bind without failing.
    /// </summary>
    [JsonProperty("Auto Run RSP Sync")]
    public int? AutoRunRSPSync { get; set; }
    [JsonProperty("RSP Update Interval")]
    public int? RSPUpdateInterval { get; set; }
    [JsonProperty("Interval Type")]
    public string IntervalType { get; set; }
    [JsonProperty("Automate Priority Ready")]
    public string AutomatePriorityReady { get; set; }
    [JsonProperty("monday")]
    public string Monday { get; set; }
    [JsonProperty("tuesday")]
    public string Tuesday { get; set; }
    [JsonProperty("wednesday")]
    public string Wednesday { get; set; }
    [JsonProperty("thursday")]
    public string Thursday { get; set; }
    [JsonProperty("friday")]
    public string Friday { get; set; }
    [JsonProperty("saturday")]
    public string Saturday { get; set; }
    [JsonProperty("sunday")]
    public string Sunday { get; set; }
    [JsonProperty("SpecialistID")]
    public int? SpecialistID { get; set; }
    [JsonProperty("ID")]
    public int? ID { get; set; }

    /// <summary>
    /// No JsonProperty, so this binds by its own name.
    /// </summary>
    public int? RSPRec { get; set; }
}
