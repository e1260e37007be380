/*
 * Gives each test its own temporary folder and points the engine data paths and Steam Workshop
 * paths into it. Engine and Host state are static, so tests run serially and Host is reset in the
 * constructor. Dispose removes the folder. Helpers build scene objects, clips and messages, and
 * receiver records what a level object is sent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Each test starts a fresh world with its own data, streaming assets and Workshop folders.
public abstract class world : IDisposable
{
	/// <summary>
	/// A new temporary folder for each test instance.
	/// </summary>
	protected string dir = Directory.CreateTempSubdirectory().FullName;

	protected world()
	{
		Host.Reset();
		Application.persistentDataPath = dir + "/data";
		Application.streamingAssetsPath = dir + "/assets";
		Steamworks.SteamUGC.workshop_path = dir + "/workshop";
		Steamworks.SteamUGC.install_path = dir + "/installed";
		// Created up front because story level files are written here.
		Directory.CreateDirectory(dir + "/assets/levels");
		// Clears any gamepad input left by an earlier test.
		XInputDotNetPure.GamePad.SetState(XInputDotNetPure.PlayerIndex.One, default);
	}

	public void Dispose() => Directory.Delete(dir, true);

	// Builds a level's objects as a scene load would, then wakes them.
	protected static void Level(Action build)
	{
		// The builder runs when the scene loads, creating an EventSystem before the level's own
		// objects.
		SceneManager.builders["level"] = () => { new GameObject("EventSystem").AddComponent<EventSystem>(); build(); };
		SceneManager.LoadScene("level");
	}

	protected static GameObject Add(string name, GameObject parent = null, string tag = "Untagged")
	{
		var g = new GameObject(name) { tag = tag };
		g.transform.SetParent(parent?.transform);
		return g;
	}

	protected static T Add<T>(string name, GameObject parent = null, string tag = "Untagged") where T : Component, new() => Add(name, parent, tag).AddComponent<T>();
	/// <summary>
	/// Mono clip at 44100 samples per second; for example, seconds 2 gives 88200 samples.
	/// </summary>
	protected static AudioClip Clip(string name, int seconds = 1) => AudioClip.Create(name, 44100 * seconds, 1, 44100, false);
	protected static void Send(Component c, string message, object value = null) => c.gameObject.SendMessage(message, value);
	protected static void Frames(int n) { for (int i = 0; i < n; i++) Host.Frame(); }
}

// Records the messages a level object sends.
public class receiver : MonoBehaviour
{
	/// <summary>
	/// Message names in the order they arrived; Pause(true) records "Pause True".
	/// </summary>
	public List<string> got = new List<string>();
	void On() => got.Add("On");
	void Off() => got.Add("Off");
	void SaveStartPos() => got.Add("SaveStartPos");
	void Pause(bool p) => got.Add("Pause " + p);
	void ChoseObject(GameObject g) => got.Add("ChoseObject " + g.name);
	void OpenCategory(int c) => got.Add("OpenCategory " + c);
}
