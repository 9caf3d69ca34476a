/*
 * Tests that levels load from 20 by 20 text maps, that tiles ease toward their heights, and that
 * level-specific objects appear. TileAt finds a tile by its position on the 0.5-unit grid. Height
 * converts a map character the same way the tests expect the loader to: a space gives -10, '1' to
 * '6' give half their digit (so '5' gives 2.5), and anything else gives 0.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	static Tile TileAt(int x, int z)
	{
		return UnityEngine.Object.FindObjectsOfType<Tile>().Single(t => t.transform.position.x == x * 0.5f && t.transform.position.z == z * 0.5f);
	}

	static float Height(char c)
	{
		return c == ' ' ? -10 : c >= '1' && c <= '6' ? (c - '0') * 0.5f : 0;
	}

	static string[] Map(string level)
	{
		// Level files are read from a Levels folder beside the test binaries and split into rows
		// indexed as map[z][x].
		return File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Levels", level + ".txt"));
	}

	[Fact]
	public void FirstStepLoadsALevelAndShowsOnlyItsFlag()
	{
		Game.Start(2);
		string level = Program.ShownLevel();
		string[] map = Map(level);
		for (int z = 0; z < 20; z++)
			for (int x = 0; x < 20; x++)
				Assert.Equal(Height(map[z][x]), TileAt(x, z).targetHeight);
		Assert.Single(GameObject.Find("FLAGS").transform.Cast<Transform>(), f => f.gameObject.activeSelf);
		// A hill exists only on levels whose name starts with KOH_, and two goals exist only on
		// FB_ levels.
		Assert.Equal(level.StartsWith("KOH_"), GameObject.FindGameObjectsWithTag("hill").Length == 1);
		Assert.Equal(level.StartsWith("FB_") ? 2 : 0, UnityEngine.Object.FindObjectsOfType<GoalScript>().Length);
	}

	[Fact]
	public void TilesEaseToTheirHeightsAndRestartFromWhereTheyStand()
	{
		Game.Start(3);
		Game.Step(120);
		Assert.All(UnityEngine.Object.FindObjectsOfType<Tile>(), t => Assert.Equal(t.targetHeight, t.transform.position.y));
		Tile tile = TileAt(5, 5);
		float from = tile.transform.position.y;
		tile.targetHeight = from + 2;
		Game.Step(40);
		Assert.InRange(tile.transform.position.y, from + 0.01f, from + 1.99f);
		Game.Step(120);
		tile.targetHeight = from - 1;
		// Two frames after the target drops, the tile is still within 0.05 of its raised height,
		// so it eases from where it stands instead of jumping.
		Game.Step(2);
		Assert.InRange(tile.transform.position.y, from + 1.95f, from + 2);
		Game.Step(120);
		Assert.Equal(from - 1, tile.transform.position.y);
	}

	[Fact]
	public void CollectModeDropsCollectiblesOntoGround()
	{
		Game.Start(4);
		Game.Step(120);
		Game.Mode("Collect");
		// Waits up to 900 frames for the first collectible to spawn.
		for (int i = 0; i < 900 && UnityEngine.Object.FindObjectsOfType<CollectibleScript>().Length == 0; i++) Game.Step(1);
		Transform collectible = UnityEngine.Object.FindObjectsOfType<CollectibleScript>().Single().transform;
		float spawned = collectible.position.y;
		Game.Step(73);
		// After 73 frames, the collectible has fallen 10 units and rests 0.5 above a tile.
		Assert.Equal(spawned - 10, collectible.position.y, 3);
		Assert.True(Physics.Raycast(collectible.position, Vector3.up * -1, out RaycastHit ground));
		Assert.Equal("tile", ground.collider.tag);
		Assert.Equal(0.5f, ground.distance, 3);
	}

	[Fact]
	public void UnmatchedLevelRequestStillLoadsALevel()
	{
		Game.Start(5);
		Game.Step(1);
		Game.NextLevel("NOPE");
		Game.Step(1);
		Assert.Contains(Program.ShownLevel(), new[] { "Arena", "KOH_Hill", "FB_Pitch" });
	}

	[Fact]
	public void MapIgnoresCarriageReturnsAndUnlistedCharacters()
	{
		Game.Start(6);
		Game.Step(1);
		float kept = TileAt(3, 0).targetHeight;
		// Each row is 20 characters: 'x', '5', 'x', '?' and sixteen more 'x'. The rows are joined
		// with CRLF.
		string row = "x5x?" + new string('x', 16);
		Game.Get<WorldLoader>("WorldLoader").levelToLoads = new[] { new TextAsset(string.Join("\r\n", Enumerable.Repeat(row, 20))) { name = "CRLF" } };
		Game.NextLevel();
		Game.Step(1);
		Assert.Equal(2.5f, TileAt(1, 19).targetHeight);
		// The '?' cell leaves its tile at the earlier level's height, while the 'x' cells give 0.
		Assert.Equal(kept, TileAt(3, 0).targetHeight);
		Assert.Equal(0, TileAt(19, 19).targetHeight);
	}
}
