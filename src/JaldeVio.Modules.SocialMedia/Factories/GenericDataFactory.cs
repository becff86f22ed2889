/*
 * Creates the generic data-access object from the AutoRepairSMS connection string in the
 * ConnectionStrings configuration section.
 */
using JaldeVio.Core;
using JaldeVio.Core.Contract.Data;
using JaldeVio.Data;
using Microsoft.Extensions.Configuration;

#nullable disable

namespace JaldeVio.Modules.SocialMedia.Factories;

internal static class GenericDataFactory
{
    public static IGenericDataAccess Create()
    {
        IConfigurationSection connectionStringsSection = AppSettings.Configuration.GetSection("ConnectionStrings");

        // If the key is absent the indexer returns null, and that null is passed straight to
        // GenericDataAccess.
        var connectionString = connectionStringsSection["AutoRepairSMS"];

        return new GenericDataAccess(connectionString);
    }
}
