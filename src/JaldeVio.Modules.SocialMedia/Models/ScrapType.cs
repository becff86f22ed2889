/*
 * DisplayAttribute gives each member a readable label, such as "Car Fax" for CarFax.
 */
using System.ComponentModel.DataAnnotations;

namespace JaldeVio.Modules.SocialMedia.Models {
    /// <summary>
    /// Allowed scrap types for a social site
    /// </summary>
    public enum ScrapType {
        /// <summary>
        /// Starting at one leaves zero, the default, matching no member.
        /// </summary>
        [Display(Name = "Yelp")]
        Yelp = 1,
        [Display(Name = "Google")]
        Google,
        [Display(Name = "Facebook")]
        Facebook,
        [Display(Name = "Sure Critic")]
        SureCritic,
        [Display(Name = "Car Fax")]
        CarFax,
        [Display(Name = "Car Wise")]
        CarWise,
    }
}
