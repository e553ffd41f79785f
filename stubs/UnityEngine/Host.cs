// The host's calls: what the player (the example or a test) does to the stand-in engine and what
// it reads back. None of this is Unity's; the game never calls it.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Host
	{
		/// <summary>Registers the builder of the scene with this build index; it creates the scene's objects.</summary>
		public static void RegisterScene(int buildIndex, Action build) { Engine.SceneBuilders[buildIndex] = build; }

		/// <summary>Builds a prefab: the objects made by build are assets, never woken or found.</summary>
		public static GameObject Prefab(Func<GameObject> build)
		{
			bool was = Engine.BuildingAsset;
			Engine.BuildingAsset = true;
			try { return build(); }
			finally { Engine.BuildingAsset = was; }
		}

		/// <summary>Makes an asset loadable with Resources.Load under this path.</summary>
		public static void RegisterResource(string path, Object asset) { Resources.assets[path] = asset; }

		public static void RegisterLayer(string name, int index)
		{
			while (LayerMask.names.Count <= index) LayerMask.names.Add("");
			LayerMask.names[index] = name;
		}

		/// <summary>Sets persistentDataPath; the preferences are read again from there.</summary>
		public static void SetDataPath(string path)
		{
			Directory.CreateDirectory(path);
			Application.persistentDataPath = path;
			PlayerPrefs.Reload();
		}

		/// <summary>Loads the scene and runs the frame that builds it.</summary>
		public static void LoadScene(int buildIndex)
		{
			SceneManager.LoadScene(buildIndex);
			Frame();
		}

		public static void Frame() { Engine.Frame(); }

		/// <summary>Runs the game for this many seconds of real time, stopping early if it quits.</summary>
		public static void Wait(float seconds)
		{
			for (int i = Mathf.RoundToInt(seconds / Time.FrameLength); i > 0 && !Application.isQuitting; i--) Frame();
		}

		/// <summary>Set by Application.Quit; a test may clear it to go on with the session.</summary>
		public static bool QuitRequested { get { return Application.isQuitting; } set { Application.isQuitting = value; } }

		public static void PressKey(KeyCode key) { Input.pressed.Add(key); }

		/// <summary>Presses the IMGUI button with this label in the next frame.</summary>
		public static void PressGuiButton(string label) { GUI.pressed.Add(label.Trim()); }

		/// <summary>The IMGUI labels, fields and buttons drawn in the last frame.</summary>
		public static IReadOnlyList<string> GuiDrawn { get { return GUI.drawn; } }

		public static bool Click(UI.Button button) { return UI.UIHost.Click(button); }
		public static bool CanPress(UI.Selectable control) { return UI.UIHost.Usable(control); }
		public static bool SetToggle(UI.Toggle toggle, bool on) { return UI.UIHost.SetToggle(toggle, on); }
		public static bool Type(UI.InputField field, string text) { return UI.UIHost.Type(field, text); }

		public static void Tap(GameObject picked) { HedgehogTeam.EasyTouch.EasyTouch.RaiseTap(picked, Vector2.zero); }
		public static void Swipe(Vector2 delta) { HedgehogTeam.EasyTouch.EasyTouch.RaiseSwipe(delta); }
		public static void Pinch(float delta) { HedgehogTeam.EasyTouch.EasyTouch.RaisePinch(delta); }
		/// <summary>Holds a joystick at this axis value (-1..1) until it is released.</summary>
		public static void HoldStick(ETCJoystick stick, Vector2 axis) { ETCJoystick.HoldStick(stick, axis); }
		public static void ReleaseStick(ETCJoystick stick) { ETCJoystick.ReleaseStick(stick); }

		/// <summary>A second device connects to the running host, or leaves it.</summary>
		public static void ConnectSecondDevice() { Networking.NetworkManager.ConnectRemote(); }
		public static void DisconnectSecondDevice() { Networking.NetworkManager.DisconnectRemote(); }
		/// <summary>A LAN game's broadcast arrives from this address.</summary>
		public static void DeliverBroadcast(string address) { Networking.NetworkDiscovery.DeliverBroadcast(address, ""); }

		/// <summary>Makes a rewarded ad available (the ad service itself never fills one).</summary>
		public static void FillRewardAd() { GoogleMobileAds.Api.RewardBasedVideoAd.Fill(); }
		/// <summary>Reads a PNG file into a texture named after the file.</summary>
		public static Texture2D LoadPicture(string path) { return Texture2D.LoadPng(path); }
		public static int RewardAdsShown { get { return GoogleMobileAds.Api.RewardBasedVideoAd.shownCount; } }
		public static int RewardAdsRequested { get { return GoogleMobileAds.Api.RewardBasedVideoAd.requestCount; } }

		public static IEnumerable<GameObject> Objects { get { return Engine.LiveObjects(); } }
		/// <summary>The sources of the nav mesh data added last (a new list each build), or null.</summary>
		public static IReadOnlyList<AI.NavMeshBuildSource> NavMeshSources { get { return AI.NavMesh.added.Count == 0 ? null : AI.NavMesh.added[AI.NavMesh.added.Count - 1].sources; } }
	}
}
