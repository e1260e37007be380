// Does Unity's part for the first scene: builds the main_menu scene as its scene file holds it, with
// each button's OnClick wired to its script, clicks buttons and prints what the menu shows.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class main_menu_scene
{
	public static void Load()
	{
		// Build is registered under the name that is loaded on the next line.
		SceneManager.builders["main_menu"] = Build;
		SceneManager.LoadScene("main_menu");
	}

	/// <summary>
	/// canvas gets the "GUI" tag that Click, Print and constructor.LoadLevelsList look up. Objects
	/// added with false start inactive, so Click and Print skip them until a script shows them.
	/// </summary>
	static void Build()
	{
		Add("EventSystem").AddComponent<EventSystem>();
		var music = Add("music");
		music.AddComponent<AudioSource>();
		var mm = music.AddComponent<music_manager>();
		mm.main_menu_music = Clip("main_menu_music");
		mm.constructor_music = Clip("constructor_music");
		mm.levels_misics = new[] { Clip("level_music_1"), Clip("level_music_2") };
		Add("localizator").AddComponent<localizator>();
		Add("workshop_manager").AddComponent<workshop_manager>();
		Add("joystic_manager").AddComponent<joystic_manager>();

		var canvas = Add("canvas");
		canvas.tag = "GUI";
		canvas.AddComponent<AudioSource>();
		var menu = canvas.AddComponent<main_menu>();
		menu.levels_count = 3;
		menu.level_ico_lock_color = new Color(0.3f, 0.3f, 0.3f);
		menu.click = Clip("click", 0.1f);
		menu.window_up = Clip("window_up", 0.1f);

		// panel sits under main, so the game button's click path is main/panel/game.
		var panel = Add("panel", Add("main", canvas));
		Button("game", panel, menu, "OpenLevelsGUI");
		Button("editor", panel, menu, "LoadEditor");
		Button("quit", panel, menu, "QuaitGame");
		var levels = Add("levels", canvas, false);
		var tabs = Add("panel_buttons", levels);
		Button("story", tabs, menu, "OpenStoryLevels");
		Button("user", tabs, menu, "OpenUserLevels");
		Button("workshop", tabs, menu, "OpenWorkshopLevels");
		Button("back", tabs, menu, "CloseLevelsGUI");
		Add("buttons", Add("scroll", Add("panel", levels)));
		Add("downlod_from_workshop_shade", levels, false);
		Button("close", Add("download_error", levels, false), menu, "CloseDownloadError");
		Button("button", Add("story_mess", canvas, false), menu, "CloseStoryMess");
		Add("loading", canvas, false);

		// Prefabs never count as active, so their scripts get no Awake or Update and Print never
		// lists them. Clones lose the flag because GameObject.Copy does not carry it.
		var level = Add("level_button");
		level.prefab = true;
		level.AddComponent<Button>();
		Add("name", level).AddComponent<Text>();
		Add("ico", level).AddComponent<Image>();
		menu.levels_load_button = level;

		var item = Add("workshop_button");
		item.prefab = true;
		var lw = item.AddComponent<load_from_workshop>();
		item.AddComponent<Button>().onClick.AddPersistentListener(lw, "LoadLevel");
		// Print shows this item button as (locked) until it is made interactable.
		item.GetComponent<Button>().interactable = false;
		Add("name", item).AddComponent<Text>();
		Add("ico", item).AddComponent<Image>().color = menu.level_ico_lock_color;
		Add("wait", item);
		// Both buttons call SubUnsub, passing 1 and 0; unsubscrible starts hidden.
		Button("subscrible", item, lw, "SubUnsub", 1);
		Button("unsubscrible", item, lw, "SubUnsub", 0).SetActive(false);
		Button("download", item, lw, "Download");
		Button("info", item, lw, "OpenInfoURL");
		menu.workshop_button = item;
	}

	/// <summary>
	/// worldPositionStays false keeps the default local position and rotation; a null parent leaves
	/// a root object.
	/// </summary>
	static GameObject Add(string name, GameObject parent = null, bool active = true)
	{
		var g = new GameObject(name);
		g.SetActive(active);
		g.transform.SetParent(parent?.transform, false);
		return g;
	}

	/// <summary>
	/// Returns the object, not the Button, so callers can chain SetActive or use it as a parent.
	/// </summary>
	static GameObject Button(string name, GameObject parent, MonoBehaviour target, string method, object argument = null)
	{
		var g = Add(name, parent);
		g.AddComponent<Button>().onClick.AddPersistentListener(target, method, argument);
		return g;
	}

	// A blank placeholder clip.
	static AudioClip Clip(string name, float seconds = 120) => AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);

	// Clicks the button at a path of object names or shown texts under the canvas tagged "GUI".
	public static bool Click(string path)
	{
		// Each part of the path picks the first active direct child that has that name, or that
		// has an active Text below it showing that text. So "levels/panel_buttons/back" works only
		// once levels is active. A missing step, or a final object without a Button, gives false.
		var t = GameObject.FindGameObjectWithTag("GUI")?.transform;
		foreach (var part in path.Split('/'))
			t = t?.Cast<Transform>().FirstOrDefault(c => c.gameObject.activeSelf && (c.gameObject.name == part || c.GetComponentsInChildren<Text>().Any(x => x.text == part)));
		var button = t?.GetComponent<Button>();
		if (button == null) return false;
		button.Press();
		return true;
	}

	public static void Print()
	{
		// The music part is empty when no active music_manager or no clip is found.
		Console.WriteLine("scene: " + SceneManager.GetActiveScene().name + ", music: " + UnityEngine.Object.FindObjectOfType<music_manager>()?.GetComponent<AudioSource>().clip?.name);
		var gui = GameObject.FindGameObjectWithTag("GUI");
		if (gui != null) Print(gui.transform, "  ");
		Console.WriteLine("LevelForLoad: " + PlayerPrefs.GetString("LevelForLoad") + ", IsStoryLevel: " + PlayerPrefs.GetString("IsStoryLevel") + ", CurLevel: " + PlayerPrefs.GetInt("CurLevel"));
	}

	/// <summary>
	/// Prints depth first, adding two spaces of indent per level; inactive children and their
	/// subtrees are skipped.
	/// </summary>
	static void Print(Transform t, string indent)
	{
		var text = t.GetComponent<Text>()?.text;
		var button = t.GetComponent<Button>();
		Console.WriteLine(indent + t.gameObject.name + (text != null ? " \"" + text + "\"" : "") + (button != null && !button.interactable ? " (locked)" : ""));
		foreach (Transform c in t)
			if (c.gameObject.activeSelf) Print(c, indent + "  ");
	}
}
