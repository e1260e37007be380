/*
 * Drives the main menu scene through its windows and checks the resulting scene, PlayerPrefs and
 * widgets. The tests cover start-up, the story, user and Workshop level lists, the editor,
 * quitting and music. Each test builds its files in the per-test folder from the base class and
 * then loads the menu. Menu objects are reached by path under the GUI-tagged root. Clicks and Host
 * frames advance the menu, and timing matters: some results only appear a frame or two after a
 * click.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The main menu through the scene the example builds.
public class menu_tests : world
{
	/// <summary>
	/// Transform.Find returns null for an unknown path, so Shown and Name then throw instead of
	/// returning false.
	/// </summary>
	static Transform Gui(string path) => GameObject.FindGameObjectWithTag("GUI").transform.Find(path);
	static bool Shown(string path) => Gui(path).gameObject.activeInHierarchy;
	/// <summary>
	/// Enumerating a Transform yields its direct children in sibling order, so the assertions also
	/// check the order of the list.
	/// </summary>
	static List<Transform> List() => Gui("levels/panel/scroll/buttons").Cast<Transform>().ToList();
	static string Name(Transform t) => t.Find("name").GetComponent<Text>().text;
	static string Scene() => SceneManager.GetActiveScene().name;
	/// <summary>
	/// Asserting the result fails the test at the click itself when main_menu_scene.Click reports
	/// false.
	/// </summary>
	static void Click(string path) => Assert.True(main_menu_scene.Click(path));
	/// <summary>
	/// Writes empty level files into the streaming-assets folder that the base constructor created;
	/// J03 expects one button per file, named by its file name without extension.
	/// </summary>
	void Story(params string[] names) { foreach (var n in names) File.WriteAllText(dir + "/assets/levels/" + n + ".lev", ""); }

	// A published item: its level and a 16x8 preview; an installed one is copied to the install folder too.
	void Item(int id, string title, bool installed)
	{
		var png = new byte[33];
		png[1] = (byte)'P';
		png[19] = 16;
		png[23] = 8;
		// Installed items exist in both folders: J11 expects the path under the install folder,
		// while J09 deletes only the Workshop copy.
		foreach (var folder in installed ? new[] { "/workshop/", "/installed/" } : new[] { "/workshop/" })
		{
			Directory.CreateDirectory(dir + folder + id);
			File.WriteAllText(dir + folder + id + "/" + title + ".lev", "");
			File.WriteAllBytes(dir + folder + id + "/preview.png", png);
		}
	}

	/// <summary>
	/// Reloads the menu, opens the levels window and switches to the Workshop tab; the list is read
	/// only after two frames, as in J02.
	/// </summary>
	static List<Transform> Workshop()
	{
		main_menu_scene.Load();
		Click("main/panel/game");
		Click("levels/panel_buttons/workshop");
		Frames(2);
		return List();
	}

	[Fact]
	public void J01_start_up_prepares_folders_and_keys_and_shows_the_story_message_once()
	{
		// Leftover keys from an earlier level load, which start-up is expected to clear.
		PlayerPrefs.SetString("LevelForLoad", "old.lev");
		PlayerPrefs.SetInt("IsStoryLevel", 1);
		PlayerPrefs.SetInt("CurLevel", 4);
		main_menu_scene.Load();
		Assert.True(Directory.Exists(Application.persistentDataPath + "/user_levels"));
		Assert.True(Directory.Exists(Application.persistentDataPath + "/story_levels"));
		Assert.False(PlayerPrefs.HasKey("LevelForLoad") || PlayerPrefs.HasKey("IsStoryLevel"));
		Assert.Equal(3, PlayerPrefs.GetInt("LevelsCount"));
		// With CurLevel at 4 the story message replaces the main panel; J01_a shows that a first
		// start, with CurLevel 1, does not.
		Assert.True(Shown("story_mess") && !Shown("main"));
		Click("story_mess/button");
		Assert.True(Shown("main") && !Shown("story_mess"));
		// A second start no longer shows the message.
		main_menu_scene.Load();
		Assert.False(Shown("story_mess"));
	}

	[Fact]
	public void J01_a_first_start_sets_cur_level_to_one_without_the_story_message()
	{
		main_menu_scene.Load();
		Assert.Equal(1, PlayerPrefs.GetInt("CurLevel"));
		Assert.True(Shown("main") && !Shown("story_mess"));
	}

	[Fact]
	public void J02_the_levels_window_opens_on_the_story_list_and_closes_empty()
	{
		Story("1");
		Item(1001, "Bridge", true);
		main_menu_scene.Load();
		Click("main/panel/game");
		// The window switch is only checked after a frame.
		Host.Frame();
		Assert.True(Shown("levels") && !Shown("main"));
		Assert.Equal("1", Name(List().Single()));
		Click("levels/panel_buttons/workshop");
		Frames(2);
		Assert.Equal("Bridge", Name(List().Single()));
		// Going back clears the list as well as hiding the window.
		Click("levels/panel_buttons/back");
		Host.Frame();
		Assert.Empty(List());
		Assert.True(Shown("main") && !Shown("levels"));
	}

	[Fact]
	public void J03_story_levels_past_cur_level_are_locked_and_an_open_one_loads()
	{
		Story("1", "2", "3");
		PlayerPrefs.SetInt("CurLevel", 2);
		main_menu_scene.Load();
		Click("main/panel/game");
		Host.Frame();
		var list = List();
		Assert.Equal(new[] { "1", "2", "3" }, list.Select(Name));
		// CurLevel 2 unlocks levels 1 and 2 only, so the third button is disabled.
		Assert.Equal(new[] { true, true, false }, list.Select(b => b.GetComponent<Button>().interactable));
		// The locked level's icon is dimmed to a red channel of 0.3.
		Assert.Equal(0.3f, list[2].Find("ico").GetComponent<Image>().color.r);
		// Clicking a locked button still counts as a click but stores no level to load.
		Click("levels/panel/scroll/buttons/3");
		Assert.False(PlayerPrefs.HasKey("LevelForLoad"));
		Click("levels/panel/scroll/buttons/2");
		Assert.Equal(1, PlayerPrefs.GetInt("IsStoryLevel"));
		Assert.Equal(dir + "/assets/levels/2.lev", PlayerPrefs.GetString("LevelForLoad"));
		Assert.True(Shown("loading"));
		// The scene is still the menu after 2.9 seconds and is the level by 3.1, so the loading
		// delay falls between those times.
		Host.Run(2.9f);
		Assert.Equal("main_menu", Scene());
		Host.Run(0.2f);
		Assert.Equal("story_level", Scene());
	}

	[Fact]
	public void J04_user_levels_are_all_open_and_load_as_user_levels()
	{
		main_menu_scene.Load();
		Click("main/panel/game");
		Click("levels/panel_buttons/user");
		Host.Frame();
		Assert.Empty(List());
		// The user_levels folder exists because start-up creates it, as J01 checks.
		File.WriteAllText(Application.persistentDataPath + "/user_levels/a.lev", "");
		File.WriteAllText(Application.persistentDataPath + "/user_levels/b.lev", "");
		// The list is rebuilt only when the tab is clicked again.
		Click("levels/panel_buttons/user");
		Host.Frame();
		Assert.All(List(), b => Assert.True(b.GetComponent<Button>().interactable));
		Click("levels/panel/scroll/buttons/b");
		Assert.Equal(0, PlayerPrefs.GetInt("IsStoryLevel"));
		Assert.Equal(Application.persistentDataPath + "/user_levels/b.lev", PlayerPrefs.GetString("LevelForLoad"));
		// User levels still load through the story_level scene, flagged by IsStoryLevel 0.
		Host.Run(3.1f);
		Assert.Equal("story_level", Scene());
	}

	[Fact]
	public void J05_the_editor_loads_after_the_loading_window()
	{
		main_menu_scene.Load();
		Click("main/panel/editor");
		Assert.True(Shown("loading"));
		Host.Run(3.1f);
		Assert.Equal("constructor", Scene());
	}

	[Fact]
	public void J06_quit_quits_the_application()
	{
		// Cleared first so that the assertion proves this click set it.
		Application.hasQuit = false;
		main_menu_scene.Load();
		Click("main/panel/quit");
		Assert.True(Application.hasQuit);
	}

	[Fact]
	public void J07_the_workshop_list_shows_installed_items_playable_and_others_locked()
	{
		Item(1001, "Bridge", true);
		Item(1002, "Tower", false);
		var list = Workshop();
		Assert.Equal(new[] { "Bridge", "Tower" }, list.Select(Name));
		Assert.True(list[0].GetComponent<Button>().interactable);
		Assert.False(list[0].Find("download").gameObject.activeSelf);
		Assert.Equal(Color.white, list[0].Find("ico").GetComponent<Image>().color);
		// The icon's sprite comes from the item's preview image, 16 pixels wide.
		Assert.Equal(16, list[0].Find("ico").GetComponent<Image>().sprite.texture.width);
		// load_from_workshop keeps the title, without the .lev extension.
		Assert.Equal("Bridge", list[0].GetComponent<load_from_workshop>().file_name);
		Assert.False(list[1].GetComponent<Button>().interactable);
		Assert.True(list[1].Find("download").gameObject.activeSelf);
	}

	[Fact]
	public void J08_subscribing_and_unsubscribing_swap_the_buttons()
	{
		Item(1001, "Bridge", false);
		var item = Workshop()[0];
		Click("levels/panel/scroll/buttons/Bridge/subscrible");
		// The button swap is visible only after a frame.
		Host.Frame();
		Assert.True(item.Find("unsubscrible").gameObject.activeSelf && !item.Find("subscrible").gameObject.activeSelf);
		Assert.Contains(new PublishedFileId_t(1001), SteamUGC.subscribed);
		Click("levels/panel/scroll/buttons/Bridge/unsubscrible");
		Host.Frame();
		Assert.True(item.Find("subscrible").gameObject.activeSelf && !item.Find("unsubscrible").gameObject.activeSelf);
	}

	[Fact]
	public void J09_a_download_makes_the_item_playable()
	{
		Item(1001, "Bridge", false);
		var item = Workshop()[0];
		Click("levels/panel/scroll/buttons/Bridge/download");
		// The shade shows at once and is gone after one frame.
		Assert.True(Shown("levels/downlod_from_workshop_shade"));
		Host.Frame();
		Assert.False(Shown("levels/downlod_from_workshop_shade"));
		Assert.True(item.GetComponent<Button>().interactable);
		Assert.Equal("Bridge", item.GetComponent<load_from_workshop>().file_name);
	}

	[Fact]
	public void J09_a_failed_download_shows_the_error_and_the_item_stays_locked()
	{
		Item(1002, "Tower", false);
		var item = Workshop()[0];
		// The list was built before the item's files were removed, so the download that follows
		// fails.
		Directory.Delete(dir + "/workshop/1002", true);
		Click("levels/panel/scroll/buttons/Tower/download");
		Host.Frame();
		Assert.True(Shown("levels/download_error"));
		Assert.False(item.GetComponent<Button>().interactable);
		Click("levels/download_error/close");
		Assert.False(Shown("levels/download_error"));
	}

	[Fact]
	public void J10_the_item_page_opens_in_the_steam_overlay()
	{
		Item(1001, "Bridge", false);
		Workshop();
		var output = new StringWriter();
		var console = Console.Out;
		// The overlay request is observed through console output; the console is restored before
		// asserting.
		Console.SetOut(output);
		Click("levels/panel/scroll/buttons/Bridge/info");
		Console.SetOut(console);
		Assert.Contains("Steam overlay opens https://steamcommunity.com/sharedfiles/filedetails/?id=1001", output.ToString());
	}

	[Fact]
	public void J11_an_installed_workshop_level_loads_at_once()
	{
		Item(1001, "Bridge", true);
		Workshop();
		Click("levels/panel/scroll/buttons/Bridge");
		// No Host.Run is needed here: an installed Workshop level switches scene during the click
		// itself.
		Assert.Equal("story_level", Scene());
		Assert.Equal(dir + "/installed/1001/Bridge.lev", PlayerPrefs.GetString("LevelForLoad"));
		Assert.Equal(0, PlayerPrefs.GetInt("IsStoryLevel"));
	}

	[Fact]
	public void J12_music_follows_the_scene_and_a_level_track_follows_another()
	{
		main_menu_scene.Load();
		var aud = UnityEngine.Object.FindObjectOfType<music_manager>().GetComponent<AudioSource>();
		Assert.Equal("main_menu_music", aud.clip.name);
		SceneManager.LoadScene("constructor");
		Assert.Equal("constructor_music", aud.clip.name);
		SceneManager.LoadScene("story_level");
		Assert.StartsWith("level_music", aud.clip.name);
		// The source still plays after 121 calls to Host.Frame(1), which is how the test checks
		// that another level track follows.
		for (int i = 0; i < 121; i++) Host.Frame(1);
		Assert.True(aud.isPlaying);
	}
}
