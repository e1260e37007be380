/*
 * Runs the main menu: the main and level windows, one scroll area listing story, user or Workshop
 * levels, and the hand-off of the chosen level to the story_level scene through the PlayerPrefs
 * keys LevelForLoad and IsStoryLevel. Awake prepares the save folders and progress keys before the
 * menu is used. Workshop requests go to workshop_manager. GetWorkshopItems, OnSubUnsub and
 * ItemDownloded take workshop results and update the load_from_workshop entries kept in
 * workshop_buttons_list.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.IO;
using Steamworks;

public class main_menu : MonoBehaviour
{

GameObject main_window;
GameObject levels_window;
GameObject level_scroll;
public GameObject levels_load_button;
public Color level_ico_lock_color;
public int levels_count;

public GameObject workshop_button;

Button main_game_button;
Button levels_first_button;
GameObject download_from_workshop_shade;
GameObject download_error;

GameObject loading_window;
GameObject story_ready_message;

workshop_manager wp_manager;

AudioSource aud;
public AudioClip click;
public AudioClip window_up;

void Awake()
{
aud=GetComponent<AudioSource>();
wp_manager=FindObjectOfType<workshop_manager>();
main_window=transform.Find("main").gameObject;
main_game_button=main_window.transform.Find("panel/game").GetComponent<Button>();
levels_window=transform.Find("levels").gameObject;
levels_first_button=levels_window.transform.Find("panel_buttons/story").GetComponent<Button>();
download_from_workshop_shade=levels_window.transform.Find("downlod_from_workshop_shade").gameObject;
download_error=levels_window.transform.Find("download_error").gameObject;

level_scroll=levels_window.transform.Find("panel/scroll/buttons").gameObject;

story_ready_message=transform.Find("story_mess").gameObject;

loading_window=transform.Find("loading").gameObject;

// CheckStoryReady must come after SetFirstCurLevel, since it reads CurLevel, which is set to 1 on
// a first run.
CheckDerictories();
CheckLevelPrefs();
SetFirstCurLevel();
SetAllLevelsCount();
CheckStoryReady();
}

void CheckDerictories()
{
if(Directory.Exists(Application.persistentDataPath+"/user_levels")==false)
{
Directory.CreateDirectory(Application.persistentDataPath+"/user_levels");
}

if(Directory.Exists(Application.persistentDataPath+"/story_levels")==false)
{
Directory.CreateDirectory(Application.persistentDataPath+"/story_levels");
}

}

void CheckLevelPrefs()
{
// Clears any level choice left from an earlier visit, so only a fresh load call sets these keys.
if(PlayerPrefs.HasKey("LevelForLoad")==true)
{
PlayerPrefs.DeleteKey("LevelForLoad");
}

if(PlayerPrefs.HasKey("IsStoryLevel")==true)
{
PlayerPrefs.DeleteKey("IsStoryLevel");
}
}

void SetFirstCurLevel()
{
if(PlayerPrefs.HasKey("CurLevel")==false)
{
PlayerPrefs.SetInt("CurLevel",1);
}
}

void SetAllLevelsCount()
{
PlayerPrefs.SetInt("LevelsCount",levels_count);
}

void CheckStoryReady()
{
// With levels_count 10, a CurLevel of 11 shows the message; storing StoryMess keeps it from
// showing on later visits.
if(PlayerPrefs.GetInt("CurLevel")>levels_count && PlayerPrefs.HasKey("StoryMess")==false)
{
PlayerPrefs.SetInt("StoryMess",1);
main_window.SetActive(false);
story_ready_message.SetActive(true);
aud.PlayOneShot(window_up);
}
}

public void CloseStoryMess()
{
main_window.SetActive(true);
story_ready_message.SetActive(false);
aud.PlayOneShot(click);
}

public void OpenLevelsGUI()
{
aud.PlayOneShot(click);
main_window.SetActive(false);
levels_window.SetActive(true);
levels_first_button.Select();


OpenStoryLevels();
}

public void CloseLevelsGUI()
{
aud.PlayOneShot(click);
// Empties the scroll and destroys the Workshop entries, so the next opening starts from an empty
// list.
constructor.ClearLoadScroll(level_scroll);

CloseWorkshop();
main_game_button.Select();
main_window.SetActive(true);
levels_window.SetActive(false);
}

public void LoadEditor()
{
aud.PlayOneShot(click);
LoadScene("constructor");
}


public void LoadLevelStory(string file_name)
{
aud.PlayOneShot(click);
PlayerPrefs.SetInt("IsStoryLevel",1);
PlayerPrefs.SetString("LevelForLoad",file_name);
LoadScene("story_level");
}

public void LoadLevelUser(string file_name)
{
aud.PlayOneShot(click);
PlayerPrefs.SetInt("IsStoryLevel",0);
PlayerPrefs.SetString("LevelForLoad",file_name);
LoadScene("story_level");
}

void LoadScene(string s)
{
loading_window.SetActive(true);
StartCoroutine(Load(s));
}
IEnumerator Load(string s)
{
// The loading window stays up for a fixed three seconds before the scene starts loading in the
// background.
yield return new WaitForSeconds(3.0f);
SceneManager.LoadSceneAsync(s);
}

public void OpenStoryLevels()
{
aud.PlayOneShot(click);
CloseWorkshop();
// Story levels are read from the streaming assets folder with true and the lock color; user levels
// below are read from persistent data with false and black.
constructor.LoadLevelsList(Application.streamingAssetsPath+"/levels",level_scroll,levels_load_button,"LoadLevelStory",true,level_ico_lock_color);
}

public void OpenUserLevels()
{
aud.PlayOneShot(click);
CloseWorkshop();
constructor.LoadLevelsList(Application.persistentDataPath+"/user_levels",level_scroll,levels_load_button,"LoadLevelUser",false,Color.black);
}

public void QuaitGame()
{
aud.PlayOneShot(click);
Application.Quit();
}

public void OpenWorkshopLevels()
{
aud.PlayOneShot(click);
constructor.ClearLoadScroll(level_scroll);
wp_manager.GetAllWorkshopItems();
}

List<load_from_workshop> workshop_buttons_list=new List<load_from_workshop>();

public void LoadLevelFromWorkshop(string fol, string f)
{
// For example, folder items/42 and file bridge give items/42/bridge.lev; unlike the story and user
// loaders, this loads at once, without the loading window or delay.
string an=fol+"/"+f+".lev";
print(an);
PlayerPrefs.SetInt("IsStoryLevel",0);
PlayerPrefs.SetString("LevelForLoad",an);
SceneManager.LoadScene("story_level");
}

public void GetWorkshopItems(List<WorkshopItem> items)
{
for(int a=0;a<items.Count;a++)
{
GameObject o=Instantiate(workshop_button,level_scroll.transform);
load_from_workshop l=o.GetComponent<load_from_workshop>();
l.Init(items[a]);
// Init already set file_folder for installed items; the level file name is found here by scanning
// that folder, replacing what Init copied.
if(l.file_folder!=null)
{
l.file_name=GetFileFromFolder(l.file_folder);
}
workshop_buttons_list.Add(l);
}
}

/// <summary>
/// Returns the name without extension of the first .lev file that GetFiles lists, or null if there
/// is none; a folder that does not exist makes GetFiles throw.
/// </summary>
string GetFileFromFolder(string folder)
{
DirectoryInfo dinfo=new DirectoryInfo(folder);
foreach(FileInfo file in dinfo.GetFiles())
{
if(file.Extension==".lev")
{
return Path.GetFileNameWithoutExtension(file.Name);
}
}

return null;
}

public void SubUnsub(int s,PublishedFileId_t pid)
{
aud.PlayOneShot(click);
wp_manager.SubUnsub(s,pid);
}

public void OnSubUnsub(PublishedFileId_t pid, int s)
{
// Each entry whose pid matches gets the new state; nothing changes if the item is not listed.
for(int a=0;a<workshop_buttons_list.Count;a++)
{
if(pid==workshop_buttons_list[a].pid)
{
workshop_buttons_list[a].OnSubUnsib(s);
}
}
}

public void DowloadItem(PublishedFileId_t pid)
{
aud.PlayOneShot(click);
wp_manager.DownloadItem(pid);
// The shade stays up until ItemDownloded hides it, whatever the result.
download_from_workshop_shade.SetActive(true);
}

public void ItemDownloded(WorkshopItem wi, bool result)
{
download_from_workshop_shade.SetActive(false);
if(result==true)
{
for(int a=0;a<workshop_buttons_list.Count;a++)
{
if(wi.pid==workshop_buttons_list[a].pid)
{
// The folder is scanned so wi.file_name is filled before the entry copies it.
wi.file_name=GetFileFromFolder(wi.folder);
print(wi.folder);
workshop_buttons_list[a].ItemDowloaded(wi);
}
}
}
else
{
aud.PlayOneShot(window_up);
download_error.SetActive(true);
}
}

public void CloseDownloadError()
{
aud.PlayOneShot(click);
download_error.SetActive(false);
}

public void OpenWorkshopItemInfoURL(PublishedFileId_t pid)
{
aud.PlayOneShot(click);
string url="https://steamcommunity.com/sharedfiles/filedetails/?id=";
// Appends the numeric Workshop id to the item page address and opens that page in the Steam
// overlay browser.
url+=pid.m_PublishedFileId.ToString();
print(url);
SteamFriends.ActivateGameOverlayToWebPage(url);
}

public void CloseWorkshop()
{
// Only Workshop entries are destroyed here; story and user buttons in the scroll are cleared by
// constructor.ClearLoadScroll.
for(int a=0;a<workshop_buttons_list.Count;a++)
{
Destroy(workshop_buttons_list[a].gameObject);
}
workshop_buttons_list.Clear();
}


}
