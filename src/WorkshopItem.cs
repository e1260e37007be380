using Steamworks;

/// <summary>
/// One Workshop level as the menu shows it; folder stays null until the item is installed.
/// </summary>
public class WorkshopItem
{
public PublishedFileId_t pid;
public string title;
public string img_url;
public string info_url;
public string folder;
public string file_name;
}
