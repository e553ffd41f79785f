// Scene 3, the map editor, and the GameMapManager prefab with the map pieces.
using System.IO;
using System.Linq;
using TankMission;
using UnityEngine;
using UnityEngine.UI;
using GroupType = TankMission.UIObjectGroup.GroupType;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>The map pieces of the GameMapManager prefab; the fight scene sets their explosions.</summary>
		public static TankGameObjectFactory MapPieces;
		/// <summary>Where MapGenerator saves its maps (the game's own path, relative here).</summary>
		public const string GeneratedMaps = "C:/Users/MapMaker/Desktop/Map/Classical";

		/// <summary>
		/// Builds the editor's prefabs once and registers scene 3 with a builder that closes over
		/// them, so the scene builder reuses these grid, outline, map item and block prefabs
		/// instead of making its own.
		/// </summary>
		private static void RegisterEditor()
		{
			// MapPieces is kept in a static field so that RegisterFight can later give the brick
			// and eagle pieces their explosion, and the same object is registered as the resource
			// "GameMapManager".
			MapPieces = Host.Prefab(MapManager).GetComponent<TankGameObjectFactory>();
			Host.RegisterResource("GameMapManager", MapPieces.gameObject);
			GameObject grid = Host.Prefab(() =>
			{
				GameObject g = Make("Grid", null, typeof(ConstructionGrid));
				// The grid's box is 2.5 by 2.5 across, which is one map cell, and 0.1 high.
				g.AddComponent<BoxCollider>().size = new Vector3(2.5f, 0.1f, 2.5f);
				return g;
			});
			GameObject outline = Host.Prefab(() =>
			{
				GameObject o = Make("Outline");
				// The outline image starts with alpha 0, so it is fully transparent.
				Ui("OutlineImage", o.transform).AddComponent<RawImage>().color = new Color(1, 1, 1, 0);
				return o;
			});
			GameObject mapItem = Host.Prefab(() =>
			{
				GameObject item = Ui("CustomMapItem", null, typeof(Image), typeof(Button));
				item.tag = "CustomMapItem";
				MakeText("Label", item.transform, "");
				return item;
			});
			// The Default group holds the seven brick, water, tree and ice blocks, and the
			// HightGrade group holds the four iron sizes; Editor pairs each array with the same
			// GroupType.
			GameObject[] plain = Blocks(GroupType.Default, ObjectType.BrickFull, ObjectType.BrickThreeQuarters, ObjectType.BrickHalf,
				ObjectType.BrickQuarter, ObjectType.Water, ObjectType.Tree, ObjectType.Ice);
			GameObject[] iron = Blocks(GroupType.HightGrade, ObjectType.IronFull, ObjectType.IronThreeQuarters, ObjectType.IronHalf, ObjectType.IronQuarter);
			Host.RegisterScene(3, () => Editor(grid, outline, mapItem, plain, iron));
		}

		// The block list: one UIObject prefab (a collider each) per placeable type.
		private static GameObject[] Blocks(GroupType group, params ObjectType[] types)
		{
			// Each type gets its own Host.Prefab call, in argument order, so the iron call yields
			// four prefabs named IronFull, IronThreeQuarters, IronHalf and IronQuarter. The
			// captured group is shared by every block of one call.
			return types.Select(t => Host.Prefab(() =>
			{
				GameObject b = Make(t.ToString(), null, typeof(BoxCollider));
				UIObject ui = b.AddComponent<UIObject>();
				ui.objectType = t;
				ui.groupType = group;
				return b;
			})).ToArray();
		}

		// A map piece with blank art: a mesh on the NavMesh layer and, if sized, a box from the ground up.
		private static GameObject Piece(string name, float width, float height, bool trigger = false)
		{
			GameObject go = Make(name, null, typeof(MeshFilter));
			go.layer = 8;
			go.GetComponent<MeshFilter>().sharedMesh = new Mesh();
			// A height of zero or less leaves the piece without a collider.
			if (height > 0)
			{
				BoxCollider box = go.AddComponent<BoxCollider>();
				// The box is width by width across, and its centre is raised by half the height so
				// it spans y 0 to y height. For a brick this is 1.25 x 2 x 1.25 centred at y 1,
				// covering 0..2.
				box.size = new Vector3(width, height, width);
				box.center = new Vector3(0, height / 2, 0);
				box.isTrigger = trigger;
			}
			return go;
		}

		private static GameObject MapManager()
		{
			GameObject go = Make("GameMapManager", null, typeof(GameMapManager));
			TankGameObjectFactory f = go.AddComponent<TankGameObjectFactory>();
			// Brick and iron are 1.25 wide, half of a 2.5 cell, while water, ice and the eagle
			// fill a whole cell. Water is 0.5 high and ice is 1 high.
			f.brick = Piece("Brick", 1.25f, 2);
			f.brick.AddComponent<BrickHealthy>();
			f.iron = Piece("Iron", 1.25f, 2);
			f.water = Piece("Water", 2.5f, 0.5f);
			Make("Surface", f.water.transform, typeof(WaterAnimation));
			// The tree and the black hole come from Make alone, without the mesh, layer or box
			// that Piece adds.
			f.tree = Make("Tree");
			// Ice's box is a trigger, so physics does not stop tanks at it.
			f.ice = Piece("Ice", 2.5f, 1, true);
			f.ice.AddComponent<IceEffecter>();
			f.eagle = Piece("Eagle", 2.5f, 2);
			f.eagle.AddComponent<Animation>();
			f.eagle.AddComponent<EagleAnimation>();
			// The eagle's renderer sits on a child named "Skin", and EagleHealthy holds it as
			// skinRenderer.
			MeshRenderer skin = Make("Skin", f.eagle.transform).AddComponent<MeshRenderer>();
			skin.sharedMaterial = new Material();
			f.eagle.AddComponent<EagleHealthy>().skinRenderer = skin;
			f.blackHole = Make("BlackHole");
			// The iron wall group: iron quarters where SetBase puts the base's brick walls, below the ground.
			GameObject wall = Make("IronWallParent");
			wall.transform.position = new Vector3(0, -2.2f, 0);
			// Each letter picks a Rotation: 'A' gives 0, 'B' 1, 'C' 2 and 'D' 3. So (0, 5, "BC")
			// puts two iron copies in row 0, column 5, offset by GetRotationPos of rotations 1 and
			// 2. The five entries make eight pieces around cell (0, 6), which the fight scene uses
			// as the eagle point.
			foreach (var (row, col, rotations) in new[] { (0, 5, "BC"), (0, 7, "DA"), (1, 5, "C"), (1, 6, "CD"), (1, 7, "D") })
				foreach (char r in rotations)
					Object.Instantiate(f.iron, wall.transform).transform.localPosition = Tools.GetPosition(row, col) + Tools.GetRotationPos((Rotation)(r - 'A'));
			// The wall object itself becomes ironWallParentPrefab, with its eight iron children.
			go.GetComponent<GameMapManager>().ironWallParentPrefab = wall;
			return go;
		}

		private static RectTransform Panel(string name, Transform parent, float x, float y)
		{
			return Ui(name, parent).At(x, y);
		}

		// ---- scene 3: map editor ----

		private static void Editor(GameObject grid, GameObject outline, GameObject mapItem, GameObject[] plain, GameObject[] iron)
		{
			ConstructionManager manager = Make("ConstructionManager").AddComponent<ConstructionManager>();
			manager.gridPrefab = grid;
			GameObject cameraObject = Make("ConstructionCamera", null, typeof(Camera));
			// 16.25 is the middle of the 32.5-unit map (13 cells of 2.5), and Euler(90, 0, 0)
			// points the camera straight down from a height of 40.
			cameraObject.transform.position = new Vector3(16.25f, 40, 16.25f);
			cameraObject.transform.rotation = Quaternion.Euler(90, 0, 0);
			// An orthographic size of 20 is half the view height, giving a 40-unit-tall view that
			// covers the 32.5-unit map.
			cameraObject.GetComponent<Camera>().orthographicSize = 20;
			ConstructionCameraManager cam = cameraObject.AddComponent<ConstructionCameraManager>();
			// The camera manager starts disabled, and this method never enables it.
			cam.enabled = false;
			cam.constructionManager = manager;
			cam.outlinePrefab = outline;
			GameObject uiCamera = Make("UICamera", null, typeof(Camera));
			// The UI camera, the block list and the select trigger all sit around x 200, far from
			// the map's 0..32.5.
			uiCamera.transform.position = new Vector3(200, 1, -6);
			cam.UICamera = uiCamera.GetComponent<Camera>();

			// The block list: its 3D blocks scroll with the content rect (700 wide: 40 pixels a unit).
			RectTransform viewport = Ui("BlockListViewport", null).At(200, 0);
			// The viewport is scaled down by 40 and the list below is scaled up by 40, so the list
			// and its blocks end at world scale 1, while the content is sized in pixels. Its 700
			// width is 17.5 world units.
			viewport.localScale = Vector3.one / 40f;
			RectTransform content = (RectTransform)Ui("BlockListContent", viewport).transform;
			content.sizeDelta = new Vector2(700, 100);
			ObjectList list = Make("ObjectList", content).AddComponent<ObjectList>();
			list.transform.localScale = Vector3.one * 40f;
			list.contentRect = content;
			list.UI_Camera = uiCamera.transform;
			// The group buttons further down select by these same two GroupType values.
			list.groups = new[] { new UIObjectGroup { groupType = GroupType.Default, UIObjects = plain }, new UIObjectGroup { groupType = GroupType.HightGrade, UIObjects = iron } };
			// The trigger carries a Rigidbody because Unity sends trigger messages only when one
			// of the two colliders has one. Being kinematic keeps physics from moving it, and its
			// 2-unit cube sits at x 200 with the list.
			GameObject trigger = Make("SelectTrigger", null, typeof(BoxCollider), typeof(Rigidbody));
			trigger.transform.position = new Vector3(200, 0, 0);
			trigger.GetComponent<BoxCollider>().isTrigger = true;
			trigger.GetComponent<BoxCollider>().size = new Vector3(2, 2, 2);
			trigger.GetComponent<Rigidbody>().isKinematic = true;
			trigger.AddComponent<SelectTrigger>().objectList = list;
			// The list and the trigger each hold a reference to the other.
			list.selectTrigger = trigger.transform;
			cam.objectList = list;

			GameObject canvasObject = Ui("ConstructionCanvas", null);
			Transform root = canvasObject.transform;
			ConstructionCanvasAnimation anim = canvasObject.AddComponent<ConstructionCanvasAnimation>();
			anim.objectList = list;
			anim.constructionManager = manager;
			// Two select-map panels sit at x -400 and 400, and four edit panels sit above, below,
			// left and right of the centre.
			anim.selectMapLeftPanel = Panel("SelectMapLeftPanel", root, -400, 0);
			anim.selectMapRightPanel = Panel("SelectMapRightPanel", root, 400, 0);
			anim.editUpPanel = Panel("EditUpPanel", root, 0, 200);
			anim.editDownPanel = Panel("EditDownPanel", root, 0, -200);
			anim.editLeftPanel = Panel("EditLeftPanel", root, -300, 0);
			anim.editRightPanel = Panel("EditRightPanel", root, 300, 0);

			UndoRedoManager undo = Make("UndoRedoManager").AddComponent<UndoRedoManager>();
			undo.constructionCameraManager = cam;
			undo.undoButton = MakeButton("UndoButton", anim.editUpPanel, undo.OnUndoButtonClick);
			undo.redoButton = MakeButton("RedoButton", anim.editUpPanel, undo.OnRedoButtonClick);
			// Undo and redo start out not interactable, and so does the create button below.
			undo.undoButton.interactable = undo.redoButton.interactable = false;
			MakeButton("DeleteAllButton", anim.editUpPanel, manager.OnDeleteAllButtonClick);
			MakeButton("FinishEditButton", anim.editUpPanel, manager.OnFinishEditButtonClick);
			manager.createButton = MakeButton("CreateButton", anim.editLeftPanel, manager.OnCreateButton);
			manager.createButton.interactable = false;
			manager.deleteButton = MakeButton("DeleteButton", anim.editLeftPanel, manager.OnDeleteButton);
			// focus is declared before its button so the click lambda can pass that button. The
			// lambda only runs on a click, which comes after the assignment.
			Button focus = null;
			focus = MakeButton("FocusButton", anim.editRightPanel, () => cam.OnFocusButton(focus));
			cam.focusButtonUp = Ui("FocusButtonUp", focus.transform).AddComponent<Image>();
			cam.focusButtonDown = Ui("FocusButtonDown", focus.transform).AddComponent<Image>();
			// Only the Up image shows at first.
			cam.focusButtonDown.enabled = false;
			MakeButton("DefaultGroupButton", anim.editDownPanel, () => list.SetSelectingGroup(GroupType.Default));
			MakeButton("HightGradeGroupButton", anim.editDownPanel, () => list.SetSelectingGroup(GroupType.HightGrade));

			CustomMapContent maps = Ui("CustomMapContent", anim.selectMapLeftPanel).AddComponent<CustomMapContent>();
			maps.mapItemPrefab = mapItem;
			maps.undoRedoManager = undo;
			maps.constructionManager = manager;
			maps.addMapButton = MakeButton("AddMapButton", anim.selectMapLeftPanel, manager.OnAddCustomMapButtonClick);
			maps.mapNameInputField = Ui("MapNameInputField", anim.selectMapRightPanel).AddComponent<InputField>();
			// The name is handed over when editing ends, not on every keystroke.
			maps.mapNameInputField.onEndEdit.AddListener(manager.OnCustomMapNameEndEdit);
			MakeButton("EditButton", anim.selectMapRightPanel, manager.OnEditButtonClick);
			MakeButton("DeleteCustomMapButton", anim.selectMapRightPanel, manager.OnDeleteCustomMapButtonClick);
			MakeButton("1PlayerButton", anim.selectMapRightPanel, manager.On1PlayerButton);
			MakeButton("ReturnButton", anim.selectMapRightPanel, manager.OnReturnButton);
			MapGenerator generator = Make("MapGenerator").AddComponent<MapGenerator>();
			generator.customMapContent = maps;
			// One picture is loaded for each entry of Pictures, in the same order.
			generator.pictures = Pictures.Select(Host.LoadPicture).ToArray();
			// Directory.CreateDirectory changes nothing when the directory already exists, and the
			// call is skipped when there are no pictures.
			if (Pictures.Length > 0) Directory.CreateDirectory(GeneratedMaps);
			MakeButton("GenerateButton", anim.selectMapRightPanel, generator.OnButton);
			manager.confirmDeletePanel = Ui("ConfirmDeletePanel", root);
			MakeText("ConfirmDeleteText", manager.confirmDeletePanel.transform, "确定删除该地图？");
			MakeButton("ConfirmDeleteButton", manager.confirmDeletePanel.transform, manager.OnConfimDeletButton);
			MakeButton("CancelDeleteButton", manager.confirmDeletePanel.transform, manager.OnCancelDeleteButton);
			// The confirm panel is built with its text and buttons and then hidden.
			manager.confirmDeletePanel.SetActive(false);

			// The manager's references are set last, once every object they point to exists.
			manager.undoRedoManager = undo;
			manager.constructionCameraManager = cam;
			manager.constructionCanvasAnimation = anim;
			manager.objectList = list;
			manager.customMapContent = maps;
		}
	}
}
