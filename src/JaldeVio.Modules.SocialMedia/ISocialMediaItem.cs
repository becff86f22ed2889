/*
 * Shape of an item that carries its date as a string.
 */
#nullable disable

namespace JaldeVio.Modules.SocialMedia;

public interface ISocialMediaItem
{
    string Date { get; set; }
}
