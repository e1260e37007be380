using UnityEngine;
using Steamworks;

/// <summary>
/// Sets the Steam achievement named by the id of a found cat.
/// </summary>
public class steam_atchvments : MonoBehaviour
{
public void SetCat(obj_id cat_id)
{
SteamUserStats.SetAchievement(cat_id.id);
SteamUserStats.StoreStats();
}
}
