// Stand-in for the Steam client (Steamworks.NET): the Workshop is a local folder (STEAM_WORKSHOP_PATH),
// one folder per published item named by its id, holding its .lev file (named as the item's title)
// and preview.png. Downloads are copied to STEAM_INSTALL_PATH. Call results and callbacks wait for
// SteamAPI.RunCallbacks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Steamworks
{
	public struct PublishedFileId_t
	{
		public ulong m_PublishedFileId;
		public PublishedFileId_t(ulong value) { m_PublishedFileId = value; }
		public static bool operator ==(PublishedFileId_t a, PublishedFileId_t b) => a.m_PublishedFileId == b.m_PublishedFileId;
		public static bool operator !=(PublishedFileId_t a, PublishedFileId_t b) => !(a == b);
		public override bool Equals(object o) => o is PublishedFileId_t p && p == this;
		public override int GetHashCode() => m_PublishedFileId.GetHashCode();
	}

	public struct SteamAPICall_t { public ulong m_SteamAPICall; }
	public struct UGCQueryHandle_t { public ulong m_UGCQueryHandle; }
	public struct AppId_t { public uint m_AppId; }
	public enum EResult { k_EResultOK = 1, k_EResultFail = 2 }
	public enum EUGCQuery { k_EUGCQuery_RankedByPublicationDate = 1 }
	public enum EUGCMatchingUGCType { k_EUGCMatchingUGCType_Items = 0 }

	public struct SteamUGCDetails_t { public PublishedFileId_t m_nPublishedFileId; public string m_rgchTitle; }
	public struct SteamUGCQueryCompleted_t { public UGCQueryHandle_t m_handle; public EResult m_eResult; public uint m_unNumResultsReturned; }
	public struct RemoteStorageSubscribePublishedFileResult_t { public EResult m_eResult; public PublishedFileId_t m_nPublishedFileId; }
	public struct RemoteStorageUnsubscribePublishedFileResult_t { public EResult m_eResult; public PublishedFileId_t m_nPublishedFileId; }
	public struct DownloadItemResult_t { public PublishedFileId_t m_nPublishedFileId; public EResult m_eResult; }

	public static class SteamAPI
	{
		static ulong last_call;
		static List<(ulong call, object result)> queue = new List<(ulong, object)>();
		internal static Dictionary<ulong, Action<object>> call_results = new Dictionary<ulong, Action<object>>();
		internal static List<Action<object>> callbacks = new List<Action<object>>();

		// A call result (for the call it returns) or, with call 0, a callback.
		internal static SteamAPICall_t Post(object result, bool callback = false)
		{
			queue.Add((callback ? 0 : ++last_call, result));
			return new SteamAPICall_t { m_SteamAPICall = last_call };
		}

		public static void RunCallbacks()
		{
			var due = queue.ToList();
			queue.Clear();
			foreach (var (call, result) in due)
			{
				if (call == 0) callbacks.ToList().ForEach(c => c(result));
				else if (call_results.Remove(call, out var handler)) handler(result);
			}
		}
	}

	public class CallResult<T>
	{
		public delegate void APIDispatchDelegate(T param, bool bIOFailure);
		APIDispatchDelegate func;

		public static CallResult<T> Create(APIDispatchDelegate func) => new CallResult<T> { func = func };
		/// <summary>
		/// Always passes false for bIOFailure in this stub, whereas Steam can report an I/O
		/// failure.
		/// </summary>
		public void Set(SteamAPICall_t call) => SteamAPI.call_results[call.m_SteamAPICall] = r => func((T)r, false);
	}

	public class Callback<T>
	{
		public delegate void DispatchDelegate(T param);

		public static Callback<T> Create(DispatchDelegate func)
		{
			SteamAPI.callbacks.Add(r => { if (r is T t) func(t); });
			return new Callback<T>();
		}
	}

	public static class SteamUtils
	{
		/// <summary>
		/// Gives app id 0 here, not the running game's id as Steam does.
		/// </summary>
		public static AppId_t GetAppID() => new AppId_t();
	}

	public static class SteamUGC
	{
		public static string workshop_path = Environment.GetEnvironmentVariable("STEAM_WORKSHOP_PATH") ?? Path.Combine(AppContext.BaseDirectory, "workshop");
		public static string install_path = Environment.GetEnvironmentVariable("STEAM_INSTALL_PATH") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "steam_workshop_content");
		public static HashSet<PublishedFileId_t> subscribed = new HashSet<PublishedFileId_t>();
		static Dictionary<ulong, string[]> queries = new Dictionary<ulong, string[]>();
		static ulong last_query;

		public static UGCQueryHandle_t CreateQueryAllUGCRequest(EUGCQuery query, EUGCMatchingUGCType type, AppId_t creator, AppId_t consumer, uint page)
		{
			var handle = ++last_query;
			// The query type, matching type, app ids and page are ignored in this stub. Every
			// numerically named folder is returned, sorted by path, rather than one ranked page
			// from Steam.
			queries[handle] = Directory.Exists(workshop_path) ? Directory.GetDirectories(workshop_path).Where(d => ulong.TryParse(Path.GetFileName(d), out _)).OrderBy(d => d).ToArray() : new string[0];
			return new UGCQueryHandle_t { m_UGCQueryHandle = handle };
		}

		public static SteamAPICall_t SendQueryUGCRequest(UGCQueryHandle_t handle)
		{
			var items = queries[handle.m_UGCQueryHandle];
			return SteamAPI.Post(new SteamUGCQueryCompleted_t { m_handle = handle, m_eResult = EResult.k_EResultOK, m_unNumResultsReturned = (uint)items.Length });
		}

		public static bool GetQueryUGCResult(UGCQueryHandle_t handle, uint index, out SteamUGCDetails_t details)
		{
			var folder = queries[handle.m_UGCQueryHandle][index];
			details = new SteamUGCDetails_t
			{
				m_nPublishedFileId = new PublishedFileId_t(ulong.Parse(Path.GetFileName(folder))),
				m_rgchTitle = Directory.GetFiles(folder, "*.lev").Select(Path.GetFileNameWithoutExtension).FirstOrDefault() ?? ""
			};
			return true;
		}

		public static bool GetQueryUGCPreviewURL(UGCQueryHandle_t handle, uint index, out string pchURL, uint cchURLSize)
		{
			pchURL = Path.Combine(queries[handle.m_UGCQueryHandle][index], "preview.png");
			return true;
		}

		public static bool ReleaseQueryUGCRequest(UGCQueryHandle_t handle) => queries.Remove(handle.m_UGCQueryHandle);

		public static SteamAPICall_t SubscribeItem(PublishedFileId_t id)
		{
			subscribed.Add(id);
			return SteamAPI.Post(new RemoteStorageSubscribePublishedFileResult_t { m_eResult = EResult.k_EResultOK, m_nPublishedFileId = id });
		}

		public static SteamAPICall_t UnsubscribeItem(PublishedFileId_t id)
		{
			subscribed.Remove(id);
			return SteamAPI.Post(new RemoteStorageUnsubscribePublishedFileResult_t { m_eResult = EResult.k_EResultOK, m_nPublishedFileId = id });
		}

		public static bool DownloadItem(PublishedFileId_t id, bool bHighPriority)
		{
			var result = EResult.k_EResultOK;
			try
			{
				var to = Directory.CreateDirectory(Path.Combine(install_path, id.m_PublishedFileId.ToString())).FullName;
				foreach (var f in Directory.GetFiles(Path.Combine(workshop_path, id.m_PublishedFileId.ToString())))
					File.Copy(f, Path.Combine(to, Path.GetFileName(f)), true);
			}
			catch (IOException)
			{
				result = EResult.k_EResultFail;
			}
			SteamAPI.Post(new DownloadItemResult_t { m_nPublishedFileId = id, m_eResult = result }, true);
			return true;
		}

		public static bool GetItemInstallInfo(PublishedFileId_t id, out ulong punSizeOnDisk, out string pchFolder, uint cchFolderSize, out uint punTimeStamp)
		{
			var folder = Path.Combine(install_path, id.m_PublishedFileId.ToString());
			var installed = Directory.Exists(folder) && Directory.EnumerateFiles(folder).Any();
			pchFolder = installed ? folder : null;
			// Size and timestamp are always 0 here, whereas Steam reports the installed item's
			// real values.
			punSizeOnDisk = 0;
			punTimeStamp = 0;
			return installed;
		}
	}

	public static class SteamFriends
	{
		/// <summary>
		/// Prints the URL instead of opening Steam's overlay.
		/// </summary>
		public static void ActivateGameOverlayToWebPage(string pchURL) => Console.WriteLine("Steam overlay opens " + pchURL);
	}

	public static class SteamUserStats
	{
		public static HashSet<string> achieved = new HashSet<string>();
		public static bool SetAchievement(string pchName) => achieved.Add(pchName) || true;
		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			pbAchieved = achieved.Contains(pchName);
			return true;
		}
		/// <summary>
		/// Does nothing here; Steam would upload the stats.
		/// </summary>
		public static bool StoreStats() => true;
	}
}
