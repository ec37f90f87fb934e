/*
 * Runs the game end to end under xUnit. Each test rebuilds a scene from Program.Scenes, moves game
 * time with Engine.Run and clicks through Program.Command, so every click meets the same active
 * and collider checks as a typed command. Engine keeps its objects and routines in static fields,
 * so each test begins by loading a scene. Put and Fill build pieces by id and wait out each build;
 * the facts then read tiles, labels and the scene number.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Scenes come from the start's builders, time from the frame loop, clicks from the typed commands.
public class GameTests
{
	GameManager gameManager;

	// Scene 1 with money to spare, every menu open and the frog timer held.
	void Load()
	{
		Engine.scenes = Program.Scenes;
		Engine.Load(1);
		gameManager = Program.Find("GameManager").GetComponent<GameManager>();
		// Money is raised so builds never run short. With spawnChance 0, no frog comes unless a
		// test raises it or calls Frog_Spawn. The menu clicks make every pick button active, which
		// Click requires.
		gameManager.int_Money = 1000;
		gameManager.spawnChance = 0;
		Do("menu Power", "menu Building", "menu Pipe");
	}

	static void Do(params string[] lines)
	{
		foreach (string line in lines) Program.Command(line);
	}

	NodeManager Tile(int w, int h) { return gameManager.array_Node[w, h].GetComponent<NodeManager>(); }
	NodeManager[] Tiles() { return gameManager.array_Node.Cast<GameObject>().Select(o => o.GetComponent<NodeManager>()).ToArray(); }
	static string Texture(NodeManager tile) { return tile.GetComponent<UITexture>().mainTexture.name; }
	static int Shown(string menu) { return Program.Find(menu).GetComponent<Button_Expand>().ButtonList.Count(b => b.activeInHierarchy); }

	// Picks build id from its menu, builds it on [w, h] and waits for the build to finish.
	static void Put(int id, int w, int h)
	{
		// This maps an id to its menu and button: 1 is Power 0, 2 to 4 are Building 0 to 2 and 5
		// to 13 are Pipe 0 to 8, so id 7 gives "pick Pipe 2". The one-second wait outlasts the
		// build timer.
		string menu = id == 1 ? "Power" : id < 5 ? "Building" : "Pipe";
		Do("pick " + menu + " " + (id - (id == 1 ? 1 : id < 5 ? 2 : 5)), "build " + w + " " + h, "wait 1");
	}

	void Fill(int id)
	{
		for (int h = 0; h < gameManager.grid_Height; h++)
			for (int w = 0; w < gameManager.grid_Width; w++) Put(id, w, h);
	}

	[Fact]
	public void Splash_ShowsSplashThenTitleThenLoadsTheGrid()
	{
		Engine.scenes = Program.Scenes;
		Engine.Load(0);
		// Run rounds to 1/64 s frames: 2.4 s is 154 frames and 0.1 s is 6. The checks therefore
		// fall at 2.406, 2.5, 4.906 and 5.0 seconds.
		Engine.Run(2.4f);
		Assert.Equal("splash", GUI.drawn.Single().name);
		Engine.Run(0.1f);
		Assert.Equal("title", GUI.drawn.Single().name);
		Engine.Run(2.4f);
		Assert.Equal(0, Engine.scene);
		Engine.Run(0.1f);
		Assert.Equal(1, Engine.scene);
	}

	[Fact]
	public void Grid_HasTwentyFiveNamedTilesCentredOnTheManager()
	{
		Load();
		for (int h = 0; h < 5; h++)
			for (int w = 0; w < 5; w++)
			{
				Assert.Same(gameManager.array_Node[w, h], Program.Find("Node [" + w + ", " + h + "]"));
				Assert.Equal(w, Tile(w, h).idW);
				Assert.Equal(h, Tile(w, h).idH);
				// Tiles sit 110 units apart, so w from 0 to 4 gives x from -220 to 220, with [2,
				// 2] at the origin.
				Assert.Equal(-220 + 110 * w, gameManager.array_Node[w, h].transform.position.x, 3);
				Assert.Equal(-220 + 110 * h, gameManager.array_Node[w, h].transform.position.y, 3);
			}
	}

	[Fact]
	public void Money_GrowsEveryPeriodAndTheTimerCountsDown()
	{
		Load();
		// 4.9 s is 314 frames, just short of the 5 s period. The next 6 frames reach 5.0 s and add
		// 10, and one second later the label shows 4s left.
		Engine.Run(4.9f);
		Assert.Equal(1000, gameManager.int_Money);
		Engine.Run(0.1f);
		Assert.Equal("$ 1010", gameManager.label_Money.GetComponent<UILabel>().text);
		Engine.Run(1);
		Assert.Equal("4s", gameManager.label_Timer.GetComponent<UILabel>().text);
	}

	[Fact]
	public void Menus_ShowTheirButtonsAndHideThemOnASecondClick()
	{
		Load();
		// Load already opened each menu, so the counts equal the offer sizes.
		Assert.Equal(new[] { 1, 3, 9 }, new[] { Shown("Power"), Shown("Building"), Shown("Pipe") });
		Do("menu Power", "menu Building", "menu Pipe");
		Assert.Equal(new[] { 0, 0, 0 }, new[] { Shown("Power"), Shown("Building"), Shown("Pipe") });
	}

	[Fact]
	public void Picking_SetsWhatTheNextBuildMakes()
	{
		Load();
		Do("pick Pipe 2");
		Assert.Equal(7, gameManager.build_Int);
		Do("build 0 0", "wait 1");
		Assert.Equal("rotatelink1", Texture(Tile(0, 0)));
	}

	[Fact]
	public void Building_ChargesRunsTheTimerThenShowsThePiece()
	{
		Load();
		// The generator costs int_BuildCost[1], which is 30, so 1000 becomes 970.
		Do("pick Power 0", "build 0 0");
		Assert.Equal(970, gameManager.int_Money);
		Assert.Equal("$ 970", gameManager.label_Money.GetComponent<UILabel>().text);
		GameObject timer = Tile(0, 0).timer;
		Engine.Run(0.5f);
		Assert.True(timer.activeSelf);
		Assert.Equal(0.5f, timer.GetComponent<UITexture>().fillAmount);
		Assert.Equal("grass", Texture(Tile(0, 0)));
		Engine.Run(0.5f);
		// Timer_Radial switches itself off at a full fill.
		Assert.False(timer.activeSelf);
		Assert.Equal("generator", Texture(Tile(0, 0)));
		Assert.Equal("Power", Tile(0, 0).gameObject.tag);
		Assert.False(gameManager.build_Bool);
		Do("build 0 0");
		Assert.Equal(970, gameManager.int_Money);
	}

	[Fact]
	public void BuildHere_RefusesWithoutMoneyOrDuringABuildAndChargesThePiecesCost()
	{
		Load();
		gameManager.int_Money = 39;
		// Building 2 is the tap, id 4, which costs 40. With 39 the build is refused. With 100, the
		// first build leaves 60 and the build on [1, 0] during it is refused; after a second that
		// build charges 40 more, leaving 20.
		Do("pick Building 2", "build 0 0");
		Assert.Equal(39, gameManager.int_Money);
		Assert.False(gameManager.build_Bool);
		gameManager.int_Money = 100;
		Do("build 0 0", "build 1 0");
		Assert.Equal(60, gameManager.int_Money);
		Assert.False(Tile(1, 0).timer.activeSelf);
		Engine.Run(1);
		Do("build 1 0");
		Assert.Equal(20, gameManager.int_Money);
	}

	[Fact]
	public void Building_SetsTheTagAndOpeningsOfEachPiece()
	{
		Load();
		string[] openings = { null, "UDLR", "UDLR", "UDLR", "UDLR", "LR", "UD", "UR", "DR", "DL", "UL", "UDLR", "UDLR", "UDLR" };
		for (int id = 1; id < openings.Length; id++)
		{
			// Id 1 goes on [0, 0], id 6 on [0, 1] and id 13 on [2, 2], one tile for each id.
			NodeManager tile = Tile((id - 1) % 5, (id - 1) / 5);
			Put(id, tile.idW, tile.idH);
			Assert.Equal(id == 1 ? "Power" : id < 5 ? "Building" : "Pipe", tile.gameObject.tag);
			Assert.Equal(openings[id], (tile.bool_ConnectUp ? "U" : "") + (tile.bool_ConnectDown ? "D" : "") + (tile.bool_ConnectLeft ? "L" : "") + (tile.bool_ConnectRight ? "R" : ""));
		}
	}

	[Fact]
	public void Power_ReachesPipesAndBuildingsBeyondThemButNotBuildingsOnAGeneratorOrBuilding()
	{
		Load();
		// Row 0 holds a generator, a horzlink pipe, building1 and building2; another building1
		// stands on [0, 1], directly above the generator.
		Put(1, 0, 0);
		Put(5, 1, 0);
		Put(2, 2, 0);
		Put(3, 3, 0);
		Put(2, 0, 1);
		Assert.True(Tile(1, 0).bool_Powered);
		Assert.True(Tile(2, 0).bool_Powered);
		Assert.False(Tile(2, 0).texture_NotPowered.activeSelf);
		Assert.False(Tile(3, 0).bool_Powered);
		Assert.True(Tile(3, 0).texture_NotPowered.activeSelf);
		Assert.False(Tile(0, 1).bool_Powered);
		Assert.True(Tile(0, 1).texture_NotPowered.activeSelf);
	}

	[Fact]
	public void CheckPowered_PassesOnlyBetweenFacingOpeningsAndReachesPipesBuiltFirst()
	{
		Load();
		// Both pipes are horzlink, open only left and right. [1, 0] faces the generator's side,
		// but [0, 1] above it has no down opening.
		Put(5, 1, 0);
		Put(5, 0, 1);
		Put(1, 0, 0);
		Assert.True(Tile(1, 0).bool_Powered);
		Assert.False(Tile(1, 0).texture_NotPowered.activeSelf);
		Assert.False(Tile(0, 1).bool_Powered);
		// A building on the generator, taken from the queue first, does not stop the pipe beyond.
		Put(2, 1, 3);
		Put(5, 3, 3);
		Put(1, 2, 3);
		Assert.False(Tile(1, 3).bool_Powered);
		Assert.True(Tile(3, 3).bool_Powered);
	}

	[Fact]
	public void CheckDepowered_ClearsWhatAnEatenGeneratorFed()
	{
		Load();
		// The generator at [2, 0] feeds pipe [1, 0], the building [0, 0] beyond it and pipe [3,
		// 0]. A frog left for float_FrogTime, 10 s, eats the generator.
		Put(1, 2, 0);
		Put(5, 1, 0);
		Put(2, 0, 0);
		Put(5, 3, 0);
		Tile(2, 0).Frog_Spawn();
		Engine.Run(10);
		Assert.Equal("Node", Tile(2, 0).gameObject.tag);
		Assert.Equal("grass", Texture(Tile(2, 0)));
		foreach (NodeManager fed in new[] { Tile(1, 0), Tile(0, 0), Tile(3, 0) })
		{
			Assert.False(fed.bool_Powered);
			Assert.True(fed.texture_NotPowered.activeSelf);
		}
		// Unlinked pipes leave nothing queued that would start the repower in the generator's place.
		Put(1, 2, 2);
		Put(5, 3, 2);
		Put(5, 4, 2);
		Put(5, 0, 4);
		Put(5, 1, 4);
		Tile(4, 2).Frog_Spawn();
		Engine.Run(10);
		Assert.True(Tile(3, 2).bool_Powered);
	}

	[Fact]
	public void Frogs_ComeEachPeriodAndEatWhatIsNotSwatted()
	{
		Load();
		Fill(1);
		gameManager.spawnChance = 100;
		// One 20 s frog period at chance 100 brings exactly one frog and lowers the chance to 90.
		Engine.Run(20);
		NodeManager swatted = Tiles().Single(t => t.frog.activeSelf);
		Assert.Equal(90, gameManager.spawnChance);
		Do("swat " + swatted.idW + " " + swatted.idH);
		gameManager.spawnChance = 100;
		Engine.Run(20);
		Assert.Equal("Power", swatted.gameObject.tag);
		NodeManager eaten = Tiles().Single(t => t.frog.activeSelf);
		Engine.Run(10);
		Assert.Equal("Node", eaten.gameObject.tag);
		Assert.Equal("grass", Texture(eaten));
		Assert.True(eaten.GetComponent<BoxCollider2D>().enabled);
	}

	[Fact]
	public void SpawnFrog_SkipsGrassAndPipesAndStopsAfterTenFrogs()
	{
		Load();
		// Pipes fill rows 0 to 2 and rows 3 and 4 stay grass, so no tile takes a frog in ten
		// periods.
		for (int h = 0; h < 3; h++)
			for (int w = 0; w < gameManager.grid_Width; w++) Put(5, w, h);
		gameManager.spawnChance = 100;
		Engine.Run(200);
		Assert.DoesNotContain(Tiles(), t => t.frog.activeSelf);
		Assert.Equal(100, gameManager.spawnChance);

		Load();
		Fill(1);
		// A FrogTime of 1000 s stops any tile being eaten while the loop waits up to 200 periods
		// for the chance to reach 0.
		foreach (NodeManager tile in Tiles()) tile.float_FrogTime = 1000;
		// At 10 a roll passes 11 times in 100, so a frog may take several periods.
		gameManager.spawnChance = 10;
		for (int period = 0; period < 200 && gameManager.spawnChance > 0; period++) Engine.Run(20);
		Assert.Equal(0, gameManager.spawnChance);
		float left = gameManager.float_TimerFrog;
		Engine.Run(10);
		Assert.Equal(left, gameManager.float_TimerFrog);
	}

	[Fact]
	public void Winning_TheThirdTapLoadsTheWinScene()
	{
		Load();
		// Each Put waits a second, so the scene change asked for by the third tap has happened at
		// a frame's end before the check.
		Put(4, 0, 0);
		Put(4, 1, 0);
		Assert.Equal(1, Engine.scene);
		Put(4, 2, 0);
		Assert.Equal(2, Engine.scene);
	}

	[Fact]
	public void FrogActive_AnEatenTapTakesOneWinOffNotTwo()
	{
		Load();
		Put(4, 0, 0);
		// The tap is eaten first, then a pipe is built on the same tile; win_con must end at 0.
		Tile(0, 0).Frog_Spawn();
		Engine.Run(10);
		Put(5, 0, 0);
		Assert.Equal(0, gameManager.win_con);
	}

	[Fact]
	public void Viewport_FollowsItsCornersAndIsOffWhileTopLeftIsInactive()
	{
		Load();
		// One frame lets the viewport follow its corners. Corners at ±275 give a 550-pixel square
		// starting 125 of 800 pixels from the left and 25 of 600 from the bottom.
		Engine.Run(Engine.step);
		Camera camera = Program.Find("Viewport").GetComponent<Camera>();
		Assert.Equal(125f / 800, camera.rect.x, 4);
		Assert.Equal(25f / 600, camera.rect.y, 4);
		Assert.Equal(550f / 800, camera.rect.width, 4);
		Assert.Equal(550f / 600, camera.rect.height, 4);
		Assert.Equal(550f / 600, camera.orthographicSize, 4);
		Assert.True(camera.enabled);
		Program.Find("TopLeft").SetActive(false);
		Engine.Run(Engine.step);
		Assert.False(camera.enabled);
	}
}
