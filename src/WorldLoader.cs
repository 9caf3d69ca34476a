/*
 * Builds a 20 by 20 tile grid from a text level whenever a load is requested. Start hides every
 * child of the FLAGS object after storing each one by name. NextLevel sets a request that
 * FixedUpdate consumes on the next physics step: it picks a level asset, turns each character into
 * a tile's target height and shows only the flag named like the level. Tiles are found by physics
 * on first use and cached, so later loads reuse them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WorldLoader : MonoBehaviour
{
    public TextAsset[] levelToLoads;
    Dictionary<string, GameObject> flagGameObjects = new Dictionary<string, GameObject>();
    public Material[] materialsToUse;
    /// <summary>
    /// Starts true so the first FixedUpdate loads a level without any NextLevel call.
    /// </summary>
    bool loadNextLevel = true;
    string nextLevelToLoad = string.Empty;

    internal void NextLevel()
    {
        nextLevelToLoad = string.Empty;
        loadNextLevel = true;
    }

    /// <summary>
    /// The map text is matched as a substring of asset names, so "ice" would choose among "ice1"
    /// and "ice2"; with no match, the random pick over all levels stands.
    /// </summary>
    internal void NextLevel(string map)
    {
        nextLevelToLoad = map;
        loadNextLevel = true;
    }

    void FixedUpdate()
    {
        InputManager.Update();

        if (!loadNextLevel)
            return;

        // Cleared before loading so that one request loads exactly once.
        loadNextLevel = false;

        TextAsset levelToLoad = levelToLoads[UnityEngine.Random.Range(0, levelToLoads.Length)];
        if (nextLevelToLoad != string.Empty)
        {
            var levelsToChooseFrom = levelToLoads.Where(l => l.name.Contains(nextLevelToLoad)).ToArray();
            if (levelsToChooseFrom.Length > 0)
                levelToLoad = levelsToChooseFrom[UnityEngine.Random.Range(0, levelsToChooseFrom.Length)];
        }
        // Splitting on '\n' leaves a trailing '\r' on CRLF lines, which ends the row below.
        var levelAllLines = levelToLoad.text.Split("\n"[0]);

        var x = 0;
        var y = 0;

        foreach (var levelCharLine in levelAllLines)
        {
            // Lowercasing lets 'X' count as 'x'.
            var charLine = levelCharLine.ToLower();
            foreach (var tileChar in charLine)
            {
                if (tileChar == '\r')
                    break;

                // Each character is a column x and each line a row y, so a level must fit in 20
                // columns and 20 lines.
                if (tiles[x, y] == null)
                {
                    var tileGameObject = GetGameObjectAt(x, y);
                    var tile = tileGameObject.GetComponent<Tile>();
                    tiles[x, y] = tile;

                    if (materialsToUse.Length > 0)
                        tileGameObject.renderer.materials = new Material[] { tileGameObject.renderer.materials[0], materialsToUse[UnityEngine.Random.Range(0, materialsToUse.Length)] };
                }

                Tile currentTile = tiles[x, y];
                // Any other character leaves the tile's previous target height in place.
                switch (tileChar)
                {
                    case '0':
                    case 'x':
                        currentTile.targetHeight = 0.0f;
                        break;
                    case ' ':
                        currentTile.targetHeight = -10.0f;
                        break;
                    case '1':
                        currentTile.targetHeight = 0.5f;
                        break;
                    case '2':
                        currentTile.targetHeight = 1.0f;
                        break;
                    case '3':
                        currentTile.targetHeight = 1.5f;
                        break;
                    case '4':
                        currentTile.targetHeight = 2.0f;
                        break;
                    case '5':
                        currentTile.targetHeight = 2.5f;
                        break;
                    case '6':
                        currentTile.targetHeight = 3.0f;
                        break;
                }

                x++;
            }

            x = 0;
            y++;
        }

        // Every flag is hidden first, so at most the flag matching the level's name ends up
        // visible.
        foreach (var go in flagGameObjects.Values)
            go.SetActive(false);

        if (flagGameObjects.ContainsKey(levelToLoad.name))
        {
            flagGameObjects[levelToLoad.name].SetActive(true);
        }
    }

    GameObject GetGameObjectAt(int x, int z)
    {
        // Cells are half a unit apart, so (3, 4) is probed at (1.5, 0, 2.0); a 0.2 radius stays
        // inside one cell.
        var v = new Vector3(x * 0.5f, 0, z * 0.5f);
        var tilesFound = Physics.OverlapSphere(v, 0.2f);
        var tileGameObjectsFound = tilesFound.Except(new Collider[] {this.collider}).Select(c => c.gameObject).Where(c => c.tag == "tile").ToArray();
        if (tileGameObjectsFound.Length == 0)
            Debug.Break();
        return tileGameObjectsFound[0];
    }

    Tile[,] tiles = new Tile[20, 20];
    // Use this for initialization
    void Start()
    {
        // Children are keyed by name, so with duplicate names the last child wins.
        var flags = GameObject.Find("FLAGS");

        for(int  i = 0; i < flags.transform.childCount; i++)
        {
            flagGameObjects[flags.transform.GetChild(i).name] = flags.transform.GetChild(i).gameObject;
        }
        foreach(var go in flagGameObjects.Values)
        {
            go.SetActive(false);
        }
    }
}
