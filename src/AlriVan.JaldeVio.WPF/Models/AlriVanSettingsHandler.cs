/*
 * Keeps one machine-wide JSON settings file under the common application data folder, alongside a
 * backup copy. Backup and restore each copy one whole file over the other, overwriting the target.
 * UpdateRspSettings reads the settings as untyped JSON, writes in the selected item's account ID,
 * portal credentials and looked-up business name, and saves the file back. Every method logs and
 * swallows its failures.
 */
using System.Web;
using System.IO;
using Newtonsoft.Json;
using Serilog;
namespace AlriVan.JaldeVio.WPF.Models;
public class AlriVanSettingsHandler
{
    /// <summary>
    /// These paths are static settable properties, so reassigning one redirects every later call in
    /// this class.
    /// </summary>
    public static string SettingsPath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "AlriVan", "settings.json");
    public static string SettingsPathRsp { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "AlriVan", "settings.json.rsp");
    public static string SettingsPathBackup { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "AlriVan", "settings.bk.json");
    public static void BackupSettings()
    {
        try
        {
            // Overwrite is true, so an older backup is replaced; a missing settings file ends up
            // in the log rather than thrown to the caller.
            File.Copy(SettingsPath, SettingsPathBackup, true);
        }
        catch (Exception e)
        {
            Log.Error(e, "Failed to backup settings");
        }
    }
    public static void RestoreSettings()
    {
        try
        {
            File.Copy(SettingsPathBackup, SettingsPath, true);
        }
        catch (Exception e)
        {
            Log.Error(e, "Failed to restore settings");
        }
    }
    public static void UpdateRspSettings(global::JaldeVio.Modules.SocialMedia.Models.IRspSettingsItem item, int selectionCount)
    {
        try
        {

            // A null result from the lookup leaves BusinessInformation null through the ?.
            // operator below.
            var accountDetails = global::JaldeVio.Modules.SocialMedia.AlriVanClient.Instance.GetAccountDetails(item.BigId);

            // Working on dynamic JSON keeps any keys this method does not set when the file is
            // written back.
            dynamic content = JsonConvert.DeserializeObject<object>(File.ReadAllText(SettingsPath));
            content.AccountID = item.BigId;
            content.PortalUserName = item.PortalUserName;
            content.PortalPassword = item.PortalPassword;
            content.BusinessInformation = accountDetails?.BusinessName;
            // The flag stays true only if it was already true and exactly one item is selected;
            // with selectionCount 3 it becomes false.
            content.IsChromeOpen = (bool)content.IsChromeOpen && selectionCount == 1;

            var output = JsonConvert.SerializeObject(content);
            File.WriteAllText(SettingsPath, output);
        }
        catch (Exception e)
        {
            // Besides logging, the error text is shown to the user.
            Log.Error(e, "Failed to update rsp settings");
            System.Windows.MessageBox.Show(e.Message);
        }
    }
}
