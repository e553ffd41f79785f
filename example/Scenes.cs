// The scenes the engine would load from its scene files, built in code by build index:
// 0 start menu, 1 fight, 2 stage select, 3 map editor. Art is blank.
using System;
using System.Collections.Generic;
using System.Reflection;
using LorvoNia;
using TankMission;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>The PNG pictures the map generator turns into maps, from the command line.</summary>
		public static string[] Pictures = new string[0];
		/// <summary>MyNetworkManager's player tank, made with the fight scene's prefabs.</summary>
		public static GameObject PlayerPrefab;

		/// <summary>Registers the scenes, layers and prefabs, then loads scene 0.</summary>
		public static void Start(string dataPath, string[] pictures)
		{
			// When dataPath is null, SetDataPath is not called at all.
			if (dataPath != null) Host.SetDataPath(dataPath);
			// A null argument becomes an empty array, so code that reads Pictures can loop over it
			// without a null check.
			Pictures = pictures ?? new string[0];
			Host.RegisterLayer("NavMesh", 8);
			Host.RegisterScene(0, StartMenu);
			Host.RegisterScene(2, StageSelect);
			RegisterEditor();
			RegisterFight();
			// Scene 0 is loaded last, after the layer and the scene builders are registered.
			Host.LoadScene(0);
		}

		// ---- building blocks ----

		public static GameObject Make(string name, Transform parent = null, params Type[] components)
		{
			// The constructor adds the listed components. SetParent with false keeps the object's
			// default local position, rotation and scale under the parent instead of keeping its
			// world placement.
			GameObject go = new GameObject(name, components);
			if (parent != null) go.transform.SetParent(parent, false);
			return go;
		}

		/// <summary>
		/// RectTransform is passed to the constructor, so the transform is a RectTransform from the
		/// start, which At depends on. The other components are added afterwards, in the order
		/// listed.
		/// </summary>
		public static GameObject Ui(string name, Transform parent, params Type[] components)
		{
			GameObject go = new GameObject(name, typeof(RectTransform));
			if (parent != null) go.transform.SetParent(parent, false);
			foreach (Type t in components) go.AddComponent(t);
			return go;
		}

		public static Button MakeButton(string name, Transform parent, UnityAction onClick)
		{
			// The Image is added before the Button, so the button object already has a graphic
			// when the Button is attached.
			Button button = Ui(name, parent, typeof(Image)).AddComponent<Button>();
			button.onClick.AddListener(onClick);
			return button;
		}

		/// <summary>
		/// The text is white, and alpha sets only its opacity. For example, 0 gives a text that
		/// starts invisible.
		/// </summary>
		public static Text MakeText(string name, Transform parent, string content, float alpha = 1f)
		{
			Text text = Ui(name, parent).AddComponent<Text>();
			text.text = content;
			text.color = new Color(1, 1, 1, alpha);
			return text;
		}

		/// <summary>
		/// The cast throws InvalidCastException when the transform is a plain Transform, such as on
		/// an object built with Make. Returning the RectTransform lets a call chain straight after
		/// MakeButton or MakeText.
		/// </summary>
		public static RectTransform At(this GameObject go, float x, float y)
		{
			RectTransform rt = (RectTransform)go.transform;
			rt.anchoredPosition = new Vector2(x, y);
			return rt;
		}
		public static RectTransform At(this Component c, float x, float y) { return c.gameObject.At(x, y); }

		/// <summary>Sets a private serialized field, as the scene file would.</summary>
		public static void Set(object target, string field, object value)
		{
			// The field is looked up on the runtime type only. A private field declared in a base
			// class is not found, so GetField returns null and SetValue then throws
			// NullReferenceException. The value must also be assignable to the field's type.
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
		}

		// ---- scene 0: start menu ----

		private static void StartMenu()
		{
			GameSceneManager sceneManager = Make("GameSceneManager").AddComponent<GameSceneManager>();
			// The curtain is a UI child of the scene manager and starts inactive.
			GameObject curtain = Ui("StartSceneCurtainImage", sceneManager.transform, typeof(Image));
			curtain.SetActive(false);
			sceneManager.startSceneCurtainImage = curtain;
			Make("AdManager").AddComponent<AdManager>();
			MyNetworkManager network = Make("MyNetworkManager").AddComponent<MyNetworkManager>();
			network.player1SpawnPos = Tools.GetPosition(0, 4);
			network.player2SpawnPos = Tools.GetPosition(0, 8);
			// PlayerPrefab is read when this builder runs, so the manager gets whatever the static
			// field holds at that moment.
			network.playerPrefab = PlayerPrefab;
			Make("MyNetworkDiscovery").AddComponent<MyNetworkDiscovery>();

			GameObject camera = Make("BackgroundCamera", null, typeof(Camera));
			camera.transform.position = new Vector3(0, 20, -10);
			// targePosition is set through Set because it is not public. The camera starts at x 0
			// and gets x 32.5 as its target, with the same height and depth.
			Set(camera.AddComponent<TBS_CameraMovement>(), "targePosition", new Vector3(32.5f, 20, -10));

			GameObject canvasObject = Ui("StartCanvas", null);
			StartCanvas canvas = canvasObject.AddComponent<StartCanvas>();
			Transform root = canvasObject.transform;
			canvas.Bg = Ui("Bg", root).AddComponent<RawImage>();
			canvas.Bg.color = new Color(0.35f, 0.35f, 0.35f);
			// At returns the RectTransform, so the title field receives the text's RectTransform,
			// not the Text.
			canvas.title = MakeText("Title", root, "坦克大战").At(0, 100);
			canvas.createButton = MakeButton("CreateButton", root, canvas.OnCreateGameButton).At(500, 60);
			canvas.joinButton = MakeButton("JoinButton", root, canvas.OnJoinGameButton).At(-500, 0);
			canvas.constructionButton = MakeButton("ConstructionButton", root, canvas.OnConstructionButton).At(500, -60);
			canvas.settingButton = MakeButton("SettingButton", root, canvas.OnSettingButton).At(0, -30);
			canvas.overSettingButton = MakeButton("OverSettingButton", root, canvas.OnOverSettingButton).At(0, -50);
			// Each toggle gets its listener before At is called. The RectTransform that At returns
			// is what the canvas field stores.
			Toggle shadow = Ui("ShadowToggle", root).AddComponent<Toggle>();
			shadow.onValueChanged.AddListener(canvas.OnShadowToggle);
			canvas.shadowToggle = shadow.At(0, -50);
			Toggle sound = Ui("SoundToggle", root).AddComponent<Toggle>();
			sound.onValueChanged.AddListener(canvas.OnSoundToggle);
			canvas.soundToggle = sound.At(0, -100);
			canvas.touchAgainImage = Ui("TouchAgainImage", root).AddComponent<RawImage>();
			// The image (transparent black) and the text (alpha 0) both start invisible.
			canvas.touchAgainImage.color = new Color(0, 0, 0, 0);
			canvas.touchAgainText = MakeText("TouchAgainText", root, "再按一次退出游戏", 0);
			canvas.connectServerPanel = Ui("ConnectServerPanel", root);
			MakeText("ConnectText", canvas.connectServerPanel.transform, "正在寻找主机……");
			MakeButton("StopConnectButton", canvas.connectServerPanel.transform, canvas.OnStopConnectButton);
			// The panel is deactivated after its children are built, so the connect text and stop
			// button start hidden along with it.
			canvas.connectServerPanel.SetActive(false);
		}

		// ---- scene 2: stage select ----

		private static void StageSelect()
		{
			GameObject canvasObject = Ui("SelectMapCanvas", null);
			SelectMapCanvas canvas = canvasObject.AddComponent<SelectMapCanvas>();
			Transform root = canvasObject.transform;
			canvas.developingBG = Ui("DevelopingBG", root).AddComponent<RawImage>();
			canvas.developingBG.color = new Color(0, 0, 0, 0);
			canvas.developingText = MakeText("DevelopingText", root, "开发中……", 0);
			MakeButton("ReturnButton", root, canvas.OnReturnButton);
			MakeButton("ForwardButton", root, canvas.OnForwardButton);
			// The loop makes 35 items counted from 1, so item.map runs from 1 to 35, not 0 to 34.
			for (int i = 1; i <= 35; i++)
			{
				MapItem item = Ui("MapItem" + i, root, typeof(Image)).AddComponent<MapItem>();
				item.map = i;
				MakeText("Label", item.transform, i.ToString());
				// Label is created before Lock, so under each item Label is child 0 and Lock is
				// child 1.
				Ui("Lock", item.transform, typeof(Image));
				// The Button goes on the item object itself, which already has an Image from Ui.
				item.gameObject.AddComponent<Button>().onClick.AddListener(item.OnMapSelect);
			}
		}
	}
}
