/*
 * Declares a read-only settings record: each member is a getter only, so code that holds just this
 * interface can read the values but not set them.
 */
using System;

namespace JaldeVio.Modules.SocialMedia.Models {
    public interface IRspSettingsItem {
        /// <summary>
        /// Dates and numbers are nullable, so an unset value shows as null rather than zero or a
        /// default date.
        /// </summary>
        DateTime? AppRecentUpdate { get; }
        string AutomatePriorityReady { get; }
        int? AutoRunRSPSync { get; }
        string BigId { get; }
        string ClubCode { get; }
        int? CompletedApp { get; }
        string FacilityName { get; }
        string FacilityState { get; }
        DateTime? FirstConnected { get; }
        /// <summary>
        /// Each weekday member is a plain string with no format fixed here.
        /// </summary>
        string Friday { get; }
        string HrsLastCheckIn { get; }
        int? ID { get; }
        int? InsertedWalkIns { get; }
        string IntegrationMode { get; }
        string IntervalType { get; }
        string Monday { get; }
        string PortalPassword { get; }
        string PortalUserName { get; }
        string RSPIntegrationStatus { get; }
        int? RSPUpdateInterval { get; }
        string Saturday { get; }
        string SMSDMS { get; }
        DateTime? SMSDMSRecentRODate { get; }
        string Specialist { get; }
        int? SpecialistID { get; }
        string Sunday { get; }
        string Thursday { get; }
        string Tuesday { get; }
        string Version { get; }
        string Wednesday { get; }
    }

}
