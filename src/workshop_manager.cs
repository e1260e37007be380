/*
 * Bridges the main menu and the Steam UGC API. Query, subscribe and unsubscribe requests register
 * a CallResult, while downloads rely on the DownloadItemResult_t callback, and no handler runs
 * until Update pumps SteamAPI.RunCallbacks. OnQuery rebuilds the item list, including each item's
 * install folder, and gives it to the main_menu found in Awake. Subscribe, unsubscribe and
 * download results go back to that same menu.
 */
using UnityEngine;
using System.Collections.Generic;
using Steamworks;

/// <summary>
/// Asks the Steam Workshop for its items, subscriptions and downloads, and hands the answers to the
/// main menu.
/// </summary>
public class workshop_manager : MonoBehaviour
{
/// <summary>
/// Replaced whole by each OnQuery, and OnDownload looks items up here by id, so a download result
/// for an item outside the latest query is dropped.
/// </summary>
List<WorkshopItem> items=new List<WorkshopItem>();
main_menu menu;

CallResult<SteamUGCQueryCompleted_t> query_result;
CallResult<RemoteStorageSubscribePublishedFileResult_t> subscribe_result;
CallResult<RemoteStorageUnsubscribePublishedFileResult_t> unsubscribe_result;
Callback<DownloadItemResult_t> download_result;

void Awake()
{
menu=FindObjectOfType<main_menu>();
query_result=CallResult<SteamUGCQueryCompleted_t>.Create(OnQuery);
subscribe_result=CallResult<RemoteStorageSubscribePublishedFileResult_t>.Create(OnSubscribe);
unsubscribe_result=CallResult<RemoteStorageUnsubscribePublishedFileResult_t>.Create(OnUnsubscribe);
download_result=Callback<DownloadItemResult_t>.Create(OnDownload);
}

void Update()
{
SteamAPI.RunCallbacks();
}

public void GetAllWorkshopItems()
{
UGCQueryHandle_t query=SteamUGC.CreateQueryAllUGCRequest(EUGCQuery.k_EUGCQuery_RankedByPublicationDate,EUGCMatchingUGCType.k_EUGCMatchingUGCType_Items,SteamUtils.GetAppID(),SteamUtils.GetAppID(),1);
// The answer reaches OnQuery only when Update next runs SteamAPI.RunCallbacks.
query_result.Set(SteamUGC.SendQueryUGCRequest(query));
}

void OnQuery(SteamUGCQueryCompleted_t r,bool io_failure)
{
items=new List<WorkshopItem>();
for(uint a=0;a<r.m_unNumResultsReturned;a++)
{
SteamUGCDetails_t details;
SteamUGC.GetQueryUGCResult(r.m_handle,a,out details);
WorkshopItem wi=new WorkshopItem();
wi.pid=details.m_nPublishedFileId;
wi.title=details.m_rgchTitle;
SteamUGC.GetQueryUGCPreviewURL(r.m_handle,a,out wi.img_url,1024);
wi.info_url="https://steamcommunity.com/sharedfiles/filedetails/?id="+wi.pid.m_PublishedFileId;
wi.folder=GetFolder(wi.pid);
items.Add(wi);
}
SteamUGC.ReleaseQueryUGCRequest(r.m_handle);
menu.GetWorkshopItems(items);
}

/// <summary>
/// s>0 subscribes, otherwise unsubscribes.
/// </summary>
public void SubUnsub(int s,PublishedFileId_t pid)
{
if(s>0)
{
subscribe_result.Set(SteamUGC.SubscribeItem(pid));
}
else
{
unsubscribe_result.Set(SteamUGC.UnsubscribeItem(pid));
}
}

void OnSubscribe(RemoteStorageSubscribePublishedFileResult_t r,bool io_failure)
{
// Passes 1 for a subscribe and 0 for an unsubscribe, matching the s that SubUnsub was given.
menu.OnSubUnsub(r.m_nPublishedFileId,1);
}

void OnUnsubscribe(RemoteStorageUnsubscribePublishedFileResult_t r,bool io_failure)
{
menu.OnSubUnsub(r.m_nPublishedFileId,0);
}

public void DownloadItem(PublishedFileId_t pid)
{
// The outcome comes back through the DownloadItemResult_t callback to OnDownload, not through this
// return value.
SteamUGC.DownloadItem(pid,true);
}

void OnDownload(DownloadItemResult_t r)
{
WorkshopItem wi=items.Find(i=>i.pid==r.m_nPublishedFileId);
if(wi!=null)
{
// The folder is refreshed on failure too; GetFolder gives null when the item is not installed.
wi.folder=GetFolder(wi.pid);
menu.ItemDownloded(wi,r.m_eResult==EResult.k_EResultOK);
}
}

/// <summary>
/// The install folder, or null while the item is not installed.
/// </summary>
string GetFolder(PublishedFileId_t pid)
{
ulong size;
string folder;
uint time;
// Only the folder is used; size and time are read and dropped.
if(SteamUGC.GetItemInstallInfo(pid,out size,out folder,1024,out time))
{
return folder;
}
return null;
}
}
