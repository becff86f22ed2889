/*
 * Shapes the result of one facility connection lookup as six separate sequences of rows, each with
 * its own row type. Every field of every row type is a string, including the dates, times, flags
 * and numbers. Callers therefore have to parse any value they need as something other than text.
 * Row1, Row2, Row4 and Row6 each carry a BigId string, but the model itself does no joining or
 * matching across the sequences.
 */
using System;
using System.Collections.Generic;
using JaldeVio.Modules.SocialMedia.Responses;
namespace JaldeVio.Modules.SocialMedia.Models;

/// <summary>
/// Each property is typed IEnumerable, so the model places no limit on row counts, and it does not
/// require a sequence to be non-null.
/// </summary>
public class FacilityConnectionInfoModel
{
    /// <summary>
    /// Row1 holds account name and address parts in the same shape as AccountDetailResponse, minus
    /// its AccountId.
    /// </summary>
    public IEnumerable<FacilityConnectionRow1> Row1 { get; set; }
    public IEnumerable<FacilityConnectionRow2> Row2 { get; set; }
    public IEnumerable<FacilityConnectionRow3> Row3 { get; set; }
    public IEnumerable<FacilityConnectionRow4> Row4 { get; set; }
    public IEnumerable<FacilityConnectionRow5> Row5 { get; set; }
    public IEnumerable<FacilityConnectionRow6> Row6 { get; set; }
}

public class FacilityConnectionRow1
{
    public string AccountFullName { get; set; }
    public string AccountAddress1 { get; set; }
    public string AccountCity { get; set; }
    public string AccountState { get; set; }
    public string AccountZip { get; set; }
    public string BigId { get; set; }
}

/// <summary>
/// Row2 describes an application connection for a BigId. It holds a connection string, a server, a
/// database, credentials, a file path and auto-send settings, all kept as text.
/// </summary>
public class FacilityConnectionRow2
{
    public string Id { get; set; }
    public string BigId { get; set; }
    public string ApplicationName { get; set; }
    public string IsAutoSend { get; set; }
    public string AutoSendTime { get; set; }
    public string FilePath { get; set; }
    public string ConnectionString { get; set; }
    public string DatabaseName { get; set; }
    public string ServerName { get; set; }
    public string DateTime { get; set; }
    public string IP { get; set; }
    public string Action { get; set; }
    public string CurrentVersion { get; set; }
    public string UserName { get; set; }
    public string Password { get; set; }
    public string ScrapingType { get; set; }
    public string SendAll { get; set; }
}

/// <summary>
/// Row3 holds one error log entry per row, stored with its message, machine, IP address and
/// version.
/// </summary>
public class FacilityConnectionRow3
{
    public string ErrorLogId { get; set; }
    public string Application { get; set; }
    public string ErrorMsg { get; set; }
    public string MacId { get; set; }
    public string CreatedOn { get; set; }
    public string AccountId { get; set; }
    public string IP { get; set; }
    public string AutoSend { get; set; }
    public string Version { get; set; }
}

/// <summary>
/// Row4 pairs a text flag for each weekday with a separate time string for that day, alongside the
/// portal sync times, the interval value and type, and several status flags.
/// </summary>
public class FacilityConnectionRow4
{
    public string Id { get; set; }
    public string PortalUserName { get; set; }
    public string PortalPassword { get; set; }
    public string PortalSyncTime { get; set; }
    public string PortalSyncEndTime { get; set; }
    public string IntervalValue { get; set; }
    public string IntervalType { get; set; }
    public string IsStatusReady { get; set; }
    public string MondayTime { get; set; }
    public string TuesdayTime { get; set; }
    public string WednesdayTime { get; set; }
    public string ThursdayTime { get; set; }
    public string FridayTime { get; set; }
    public string SaturdayTime { get; set; }
    public string SundayTime { get; set; }
    public string IsPortalUpdate { get; set; }
    public string BigId { get; set; }
    public string ApplicationName { get; set; }
    public string IsPortalSync { get; set; }
    public string Monday { get; set; }
    public string Tuesday { get; set; }
    public string Wednesday { get; set; }
    public string Thursday { get; set; }
    public string Friday { get; set; }
    public string Saturday { get; set; }
    public string Sunday { get; set; }
    public string IsAskBeforeStatusReady { get; set; }
    public string LocalPCTimeZone { get; set; }
    public string AutoUpdate100Match { get; set; }
    public string MacID { get; set; }
    public string UpdateDateTime { get; set; }
}

/// <summary>
/// Row5 is a simpler error record: an account, a message, the date it was inserted, an IP address
/// and a version.
/// </summary>
public class FacilityConnectionRow5
{
    public string Id { get; set; }
    public string AccountId { get; set; }
    public string ErrorMsg { get; set; }
    public string InsertedDate { get; set; }
    public string IP { get; set; }
    public string Version { get; set; }
}

/// <summary>
/// Row6 holds a per-BigId login and password pair, along with the date it was last updated.
/// </summary>
public class FacilityConnectionRow6
{
    public string Id { get; set; }
    public string BigId { get; set; }
    public string RSPLogin { get; set; }
    public string RSPPW { get; set; }
    public string DateUpdated { get; set; }
}
