using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class GameModeManager : MonoBehaviour {
    private const int POINTS_PER_ROUND = 6;
    private const int GOALS_PER_ROUND = 8;

    // Singleton
    public static GameModeManager Instance;

    // Collectible prefab
    public GameObject CollectiblePrefab;
    public GameObject FussballPrefab;
    public GameObject FussballExplodePrefab;

    // List of guys
    public List<GuyScript> Guys;
    // Points the players have
    public int[] Scores;

    private GameObject arena;
    private int bigDude;
    private float kothScoreTimer;
    private int pointsScoredThisRound;

    private enum GameMode {
        Deathmatch,
        Stomp,
        Collect,
        ThreeVOne,
        KotH,
        Fussball,
        Count
    };

    private GameMode CurrentGameMode = GameMode.Count;

    private List<List<int>> fussballTeams = new List<List<int>>();

    // Players currently on hill
    private List<int> playersOnHill = new List<int>();

    public GameModeManager() {
        Scores = new int[4];
    }

    // generate a random point to spawn a collectible in
    public Vector3 FindRespawnPoint() {
        BoxCollider boundingBox = (BoxCollider)arena.collider;

        float x;
        float z;
        float y;

        bool foundGround = false;
        int attempts = 0;

        Vector3 point;

        // randomly pick points until there's ground there
        do {
            // A 0.5 margin keeps spawn points half a unit inside the arena box on x and z.
            x = UnityEngine.Random.Range(boundingBox.bounds.min.x + 0.5f, boundingBox.bounds.max.x - 0.5f);
            z = UnityEngine.Random.Range(boundingBox.bounds.min.z + 0.5f, boundingBox.bounds.max.z - 0.5f);

            point.x = x;
            point.z = z;
            point.y = 100.0f;

            // check for ground by raycasting straight down
            RaycastHit[] hits = Physics.RaycastAll(point, new Vector3(0, -1, 0), float.PositiveInfinity);
            foreach (var hit in hits) {
                // The ray starts at height 100. Only a "tile" hit within 105 counts, which reaches
                // ground down to about y = -5. The first such hit is taken.
                foundGround = hit.collider.tag == "tile" && hit.distance < 105.0f;

                if (foundGround) {
                    // This puts the point half a unit above the tile surface. For example, a hit
                    // at distance 99.5 gives y = 1.0.
                    point.y -= hit.distance - 0.5f;
                    break;
                }
            }

            ++attempts;
        } while (foundGround == false && attempts < 100);

        // After 100 failed tries, the last random x,z is returned with no ground under it.
        if (attempts >= 100) {
            Debug.Log(" :( ");
        }

        return point;
    }

    // Called by GuyScript when a player dies
    public void OnPlayerKilled(int killer, int killed) {
        if (CurrentGameMode == GameMode.Deathmatch) {
            AddPoint(killer);
        }
        if (CurrentGameMode == GameMode.ThreeVOne) {
            if (killer == bigDude) {
                AddPoint(killer);
            } else if (killed == bigDude) {
                // if the big dude died, EVERYONE scores a point
                foreach (GuyScript g in Guys.Where<GuyScript>(g => g.Owner != bigDude)) {
                    AddPoint(g.Owner);
                }
            }
        }
    }

    // Called by GuyScript when collectible is taken
    internal void OnCollectibleTaken(int sender) {
        if (CurrentGameMode == GameMode.Collect) {
            AddPoint(sender);
        }
    }

    // Called by GuyScript when a goal is scored against a fussball team
    internal void OnGoalScoredAgainst(int Team) {

        if (CurrentGameMode != GameMode.Fussball) {
            return;
        }

        AudioManager.Instance.source.PlayOneShot(AudioManager.Instance.clips[(int)AudioManager.Clips.ScoreAPoint], UnityEngine.Random.Range(0.6f, 0.7f));
        
        // find team that didn't get scored against and give them points
        int team = 1 - Team;
        // Every player on the other team gets a point. With teams of two, each goal adds two to
        // pointsScoredThisRound, so GOALS_PER_ROUND of 8 ends the round after four goals.
        foreach (int player in fussballTeams[team]) {
            AddPoint(player);
        }

        // destroy the ball
        GameObject[] balls = GameObject.FindGameObjectsWithTag("ball");
        foreach (GameObject ball in balls) {
            Destroy(ball.gameObject);
            Instantiate(FussballExplodePrefab, ball.transform.position, Quaternion.identity);
        }

        // The mode is checked again here because AddPoint above can call newGameMode and leave
        // Fussball. Without this check a new ball would spawn into the next mode.
        if (CurrentGameMode == GameMode.Fussball) {
            Instantiate(FussballPrefab, new Vector3(5, 10, 5), Quaternion.identity);
        }
    }

    // Called by GuyScript when a player enters the hill hitbox
    internal void OnHillEnter(int Owner) {
        // Duplicates are skipped so that a player with several colliders still counts once toward
        // the single-occupant rule.
        if (!playersOnHill.Contains(Owner)) {
            playersOnHill.Add(Owner);
        }
    }

    // Called by GuyScript when a player exits the hill hitbox
    internal void OnHillExit(int Owner) {
        // RemoveAll clears every entry for the owner. Exiting when not on the hill does nothing.
        playersOnHill.RemoveAll(delegate(int i) { return i == Owner; });
    }

    // Called by GuyScript when a player performs a Stomp
    internal void OnPlayerSquished(int squisher) {
        if (CurrentGameMode == GameMode.Stomp) {
            AddPoint(squisher);
        }
    }

    private void AddPoint(int player) {
        Scores[player]++;

        foreach (GuyScript g in Guys.Where<GuyScript>(g => g.Owner == player)) {
            g.GainedPoint();
        }

        ++pointsScoredThisRound;

        int pointsRequiredForChange = POINTS_PER_ROUND;
        if (CurrentGameMode == GameMode.Fussball) {
            pointsRequiredForChange = GOALS_PER_ROUND;
        }

        // Reaching 25 points wins. The check on Winner == -1 means only the first player to get
        // there is recorded and only one level load is started, even if more points arrive during
        // the two-second wait.
        if (Scores[player] >= 25 && WinnerData.Winner == -1) {
            WinnerData.Winner = player;
            StartCoroutine(waitAndChange());
        }

        // A round ends after six points in total across all players, or eight in Fussball. So in
        // ThreeVOne, one death of the big dude can score three points at once and use up half a
        // round.
        if (pointsScoredThisRound >= pointsRequiredForChange) {
            newGameMode();
        }
    }

    IEnumerator waitAndChange() {
        yield return new WaitForSeconds(2.0f);
        Application.LoadLevel("winning");
    }

    private void DeinitFussball() {
        GameObject[] balls = GameObject.FindGameObjectsWithTag("ball");
        foreach (GameObject ball in balls) {
            Destroy(ball.gameObject);
        }
    }

    private void DeinitThreeVOne() {
        // deactivate
        foreach (GuyScript g in Guys.Where<GuyScript>(g => g.Owner == bigDude)) {
            g.DisableBigMode();
        }
    }

    private void InitFussball() {
        Instantiate(FussballPrefab, new Vector3(5, 5, 5), Quaternion.identity);
        fussballTeams.Clear();
        fussballTeams.Add(new List<int>());
        fussballTeams.Add(new List<int>());

        // random team selection (if there's an odd number, one team will have one player more than the other)
        List<int> PlayerList = Guys.Select<GuyScript, int>(g => g.Owner).ToList();
        while (PlayerList.Count > 0) {
            int i = UnityEngine.Random.Range(0, PlayerList.Count);

            // A player goes to team 0 whenever it is no larger than team 1. With four players this
            // gives 2 and 2; with three, team 0 gets the extra player.
            if (fussballTeams[0].Count <= fussballTeams[1].Count) {
                fussballTeams[0].Add(PlayerList[i]);
            } else {
                fussballTeams[1].Add(PlayerList[i]);
            }
            PlayerList.RemoveAt(i);
        }
    }

    private void InitThreeVOne() {
        // get a big guy
        bigDude = UnityEngine.Random.Range(0, 4);
        foreach (GuyScript g in Guys.Where<GuyScript>(g => g.Owner == bigDude)) {
            g.EnableBigMode();
        }
    }

    // Goes into a new game mode
    private void newGameMode() {
        AudioManager.Instance.source.PlayOneShot(AudioManager.Instance.clips[(int)AudioManager.Clips.NewGameMode], UnityEngine.Random.Range(0.6f, 0.7f));

        // disable the old game mode
        switch (CurrentGameMode) {
        case GameMode.Deathmatch:
            break;
        case GameMode.Stomp:
            break;
        case GameMode.Collect:
            break;
        case GameMode.ThreeVOne:
            DeinitThreeVOne();
            break;
        case GameMode.Fussball:
            DeinitFussball();
            break;
        }

        pointsScoredThisRound = 0;

        GameMode newGameMode;
        // The draw repeats until the mode differs from the current one, so the same mode never
        // plays twice in a row. On the first call, CurrentGameMode is Count, which Range never
        // returns, so any mode can be picked.
        do {
            newGameMode = (GameMode)UnityEngine.Random.Range(0, (int)GameMode.Count);
        } while (newGameMode == CurrentGameMode);

        CurrentGameMode = newGameMode;

        // enable the next game mode
        switch (CurrentGameMode) {
        case GameMode.Deathmatch:
            break;
        case GameMode.Stomp:
            break;
        case GameMode.ThreeVOne:
            InitThreeVOne();
            break;
        case GameMode.KotH:
            break;
        case GameMode.Fussball:
            InitFussball();
            break;
        }

        WorldLoader loader = GameObject.Find("WorldLoader").GetComponent<WorldLoader>();
        if (CurrentGameMode == GameMode.KotH) {
            loader.NextLevel("KOH_");
        } else if (CurrentGameMode == GameMode.Fussball) {
            loader.NextLevel("FB_");
        } else {
            loader.NextLevel();
        }
    }

	void Start () {
        Instance = this;

        // This needs an "Arena" object with a BoxCollider, because FindRespawnPoint casts its
        // collider.
        arena = GameObject.Find("Arena");
        Guys = GameObject.FindGameObjectsWithTag("guy").Select<GameObject, GuyScript>(go => go.GetComponent<GuyScript>()).ToList();

        bool NEW_STUFF = true;
        if (NEW_STUFF) {
            // The first mode is chosen here, and a level is loaded through WorldLoader. Until
            // then, CurrentGameMode is Count and every event is ignored.
            newGameMode();
        } else {
            WorldLoader loader = GameObject.Find("WorldLoader").GetComponent<WorldLoader>();
            CurrentGameMode = GameMode.Collect;
        }
	}

    // Update is called once per frame
    void Update() {
        switch (CurrentGameMode) {
        case GameMode.Deathmatch:
            break;
        case GameMode.Stomp:
            break;
        case GameMode.Collect:
            UpdateCollectMode();
            break;
        case GameMode.KotH:
            UpdateKingOfTheHill();
            break;
        case GameMode.Count:
            break;
        }
    }

    // Spawns collectibles randomly
    private void UpdateCollectMode() {
        // chance of spawning a collectible
        float chance = 1.0f / 120.0f;

        // At a chance of 1/120 per frame, and about 60 frames per second, a collectible appears
        // roughly every two seconds on average.
        if (UnityEngine.Random.Range(0f, 1f) <= chance) {
            // spawn a collectible in a random space
            Vector3 point = FindRespawnPoint();
            Instantiate(CollectiblePrefab, point, Quaternion.identity);
        }
    }

    // Scores a point if there's only one player at a time
    private void UpdateKingOfTheHill() {
        // This runs from Update, so it counts down by the frame's time.
        kothScoreTimer -= Time.deltaTime;
        if (kothScoreTimer <= 0) {
            // The timer is reset before the check, so a contested or empty hill still waits a full
            // 1.5 s before the next chance to score.
            kothScoreTimer = 1.5f;
            // A point is scored only when exactly one player is on the hill. Two or more players
            // contest it and nobody scores.
            if (playersOnHill.Count == 1) {
                AddPoint(playersOnHill[0]);
            }
        }
    }
}
