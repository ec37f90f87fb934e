// The host's part: builds the scenes' objects as the scene files would hold them, and turns typed commands into clicks.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// The index is the scene number that Engine.Load and SceneManager.LoadScene take: 0 is the
	/// splash, 1 the grid and 2 an empty scene, which the tests expect after the third tap.
	/// </summary>
	public static readonly Action[] Scenes = { Splash, Grid, () => { } };
	static readonly string[] Menus = { "Power", "Building", "Pipe" };
	const string Help = "Commands: wait S | look | menu NAME | pick NAME N | build W H | swat W H";

	static void Main()
	{
		// Engine.Load calls scenes[n], so this array must be set before the first load.
		Engine.scenes = Scenes;
		Engine.Load(0);
		string line;
		while ((line = Console.ReadLine()) != null)
			Command(line);
	}

	// Scene 0: the splash screen.
	static void Splash()
	{
		SplashScreen splash = new GameObject("Splash").AddComponent<SplashScreen>();
		splash.splashTexture = new Texture { name = "splash" };
		splash.titleTexture = new Texture { name = "title" };
	}

	// Scene 1: the grid, its menus and the viewport camera.
	static void Grid()
	{
		GameObject main = new GameObject("Main Camera") { tag = "MainCamera" };
		// Integer division gives 300 on the 600-pixel screen, so the main camera shows 600 world
		// units in height, one unit per pixel.
		main.AddComponent<Camera>().orthographicSize = Screen.height / 2;

		// Prefabs kept in the scene under an inactive holder get no calls.
		GameObject prefabs = new GameObject("Prefabs");
		// Objects under an inactive parent fail activeInHierarchy, so the engine never wakes or
		// updates node and button here; copies placed elsewhere can run.
		prefabs.SetActive(false);
		GameObject node = Widget("Node", prefabs, "grass");
		node.tag = "Node";
		node.AddComponent<BoxCollider2D>();
		NodeManager nodeManager = node.AddComponent<NodeManager>();
		// The array index is the build id: 0 grass, 1 the Power piece, 2 to 4 the Building pieces,
		// 5 to 13 the Pipe pieces. int_BuildCost uses the same index, so id 4, the tap, costs 40.
		nodeManager.texture_Build = Array.ConvertAll(new[] { "grass", "generator", "building1", "building2", "tap", "horzlink", "vertlink",
			"rotatelink1", "rotatelink2", "rotatelink3", "rotatelink4", "crosslink1", "crosslink2", "crosslink3" }, n => new Texture { name = n });
		nodeManager.int_BuildCost = new[] { 0, 30, 20, 25, 40, 5, 5, 5, 5, 5, 5, 10, 10, 10 };
		nodeManager.float_FrogTime = 10;
		nodeManager.timer = Widget("Timer", node, null);
		nodeManager.timer.AddComponent<Timer_Radial>();
		nodeManager.frog = Widget("Frog", node, "frog");
		nodeManager.texture_NotPowered = Widget("NotPowered", node, "notpowered");
		// Instantiate keeps activeSelf, so these children start hidden in every tile copied from
		// node.
		foreach (Transform child in node.transform)
			child.gameObject.SetActive(false);
		GameObject button = Widget("Button", prefabs, null);
		button.AddComponent<Change_BuildInt>();
		button.SetActive(false);

		GameObject manager = new GameObject("GameManager");
		GameManager gameManager = manager.AddComponent<GameManager>();
		gameManager.node = node;
		gameManager.offset_Percent = 10;
		gameManager.int_Money = 100;
		gameManager.int_MoneyGain = 10;
		gameManager.float_TimerResourceDuration = 5;
		gameManager.float_TimerFrogDuration = 20;
		gameManager.label_Money = new GameObject("Money");
		gameManager.label_Money.AddComponent<UILabel>();
		gameManager.label_Timer = new GameObject("Timer");
		gameManager.label_Timer.AddComponent<UILabel>();

		// Array ranges give copies of the slices. [1..2] holds the generator alone, [2..5] ids 2
		// to 4 and [5..] ids 5 to 13, so the menus offer 1, 3 and 9 pieces in the order of Menus.
		Texture[][] offers = { nodeManager.texture_Build[1..2], nodeManager.texture_Build[2..5], nodeManager.texture_Build[5..] };
		for (int k = 0; k < Menus.Length; k++)
		{
			Button_Expand menu = Widget(Menus[k], manager, Menus[k]).AddComponent<Button_Expand>();
			menu.node = node;
			menu.build_Tag = Menus[k];
			menu.texture_ButtonList = offers[k];
			menu.button = button;
		}

		GameObject viewport = new GameObject("Viewport");
		viewport.AddComponent<Camera>();
		UIViewport uiViewport = viewport.AddComponent<UIViewport>();
		// With the main camera at the origin and size 300, WorldToScreenPoint puts these corners
		// at screen points (125, 575) and (675, 25), which is a 550-pixel square.
		uiViewport.topLeft = new GameObject("TopLeft").transform;
		uiViewport.topLeft.localPosition = new Vector3(-275, 275, 0);
		uiViewport.bottomRight = new GameObject("BottomRight").transform;
		uiViewport.bottomRight.localPosition = new Vector3(275, -275, 0);
	}

	static GameObject Widget(string name, GameObject parent, string texture)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.AddComponent<UITexture>().mainTexture = new Texture { name = texture };
		return go;
	}

	/// <summary>
	/// This is a linear search over every live object, and a missing name gives null. With
	/// duplicates the earliest created wins: two objects are named Timer here, and the node's child
	/// is built before the label.
	/// </summary>
	public static GameObject Find(string name)
	{
		return Engine.objects.Find(o => o.name == name);
	}

	// One typed line: a click goes only to an active object, and to a tile only while its collider is on.
	public static void Command(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string verb = words.Length > 0 ? words[0] : "";
		// Both lookups run before the verb is checked. The menu lookup runs on any second word;
		// the tile lookup runs only for exactly three words, so "build 2 3" finds "Node [2, 3]".
		Button_Expand menu = words.Length > 1 ? Find(words[1])?.GetComponent<Button_Expand>() : null;
		NodeManager tile = words.Length == 3 ? Find("Node [" + words[1] + ", " + words[2] + "]")?.GetComponent<NodeManager>() : null;
		// Invariant culture makes "wait 0.5" parse the same in every locale; Engine.Run then
		// rounds it to whole 1/64 s frames.
		if (verb == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
			Engine.Run(seconds);
		else if (verb == "look" && words.Length == 1)
			Look();
		else if (verb == "menu" && words.Length == 2 && menu != null)
			Click(menu.gameObject, menu.Buttons_EnableDisable);
		else if (verb == "pick" && words.Length == 3 && menu != null && int.TryParse(words[2], out int n) && n >= 0 && n < menu.ButtonList.Length)
			Click(menu.ButtonList[n], menu.ButtonList[n].GetComponent<Change_BuildInt>().Swap_BuildInt);
		else if (verb == "build" && tile != null)
			Click(tile.gameObject, tile.Build_Here);
		else if (verb == "swat" && tile != null)
			Click(tile.frog, tile.Frog_Despawn);
		else
			Console.WriteLine(Help);
	}

	static void Click(GameObject target, Action onClick)
	{
		// With no collider, ?.enabled is null, which is not false, so menus and buttons only need
		// to be active; a tile's collider must also be enabled.
		if (target.activeInHierarchy && target.GetComponent<BoxCollider2D>()?.enabled != false) onClick();
		else Console.WriteLine("Nothing to click there.");
	}

	// The screen as text.
	static void Look()
	{
		// GUI.drawn holds what OnGUI drew in the last frame, because Engine.Run clears it just
		// before sending OnGUI.
		Console.WriteLine("Scene " + Engine.scene + ", drawn: " + string.Join(", ", GUI.drawn.ConvertAll(t => t.name)));
		GameManager gameManager = Find("GameManager")?.GetComponent<GameManager>();
		if (gameManager == null) return;
		Console.WriteLine(gameManager.label_Money.GetComponent<UILabel>().text + "   next in " + gameManager.label_Timer.GetComponent<UILabel>().text);
		foreach (string name in Menus)
		{
			string shown = "";
			foreach (GameObject button in Find(name).GetComponent<Button_Expand>().ButtonList)
				if (button.activeInHierarchy) shown += " " + button.GetComponent<UITexture>().mainTexture.name;
			Console.WriteLine(name + ":" + shown);
		}
		// Rows print from the highest j down, so the row that sits higher on screen comes first,
		// and row 0 prints last, above the column numbers.
		for (int j = gameManager.grid_Height - 1; j >= 0; j--)
		{
			string row = j + " ";
			for (int i = 0; i < gameManager.grid_Width; i++)
			{
				NodeManager tile = gameManager.array_Node[i, j].GetComponent<NodeManager>();
				string cell = tile.GetComponent<UITexture>().mainTexture.name;
				if (tile.timer.activeSelf) cell += "~" + tile.timer.GetComponent<UITexture>().fillAmount.ToString("0.00", CultureInfo.InvariantCulture);
				if (tile.frog.activeSelf) cell += " FROG";
				if (tile.texture_NotPowered.activeSelf) cell += " !";
				// Each cell is padded to 20 characters so that the index line below lines up; its
				// two-space lead matches the digit and space that start each row.
				row += cell.PadRight(20);
			}
			Console.WriteLine(row);
		}
		Console.Write("  ");
		for (int i = 0; i < gameManager.grid_Width; i++)
			Console.Write(i.ToString().PadRight(20));
		Camera viewport = Find("Viewport").GetComponent<Camera>();
		Console.WriteLine("\nViewport " + viewport.rect + ", size " + viewport.orthographicSize + (viewport.enabled ? ", on" : ", off"));
	}
}
