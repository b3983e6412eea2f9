using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Norritec.UltimateTextDamage;

/// <summary>
/// The match on the game screen: buy phases, fights against creeps, the computer or another
/// player, round ends, and the match end at 3 versus wins for one side.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager _instance;
    /// <summary>
    /// Looked up by GameObject name on first use and cached. Returns null when no such object
    /// exists, and callers test for that.
    /// </summary>
    public static GameManager instance
    {
        get
        {
            if (_instance == null)
            {
                if (GameObject.Find("GameManager") == null)
                    return null;
                else
                    _instance = GameObject.Find("GameManager").GetComponent<GameManager>();
            }

            return _instance;
        }
    }

    public List<Hero> AllHeroes = new List<Hero>();
    public List<Hero> AllEnemieHeroes = new List<Hero>();
    public List<Hero> DiedThisRound = new List<Hero>();
    public List<Creep> AllCreeps = new List<Creep>();

    public bool RounndIsLive, NetworkRounndIsLive, IsTutorialRound, isFightingAi, inTestScene;
    public int CurrentRound, SelectedHero, CurrentIncome;
    public float RoundTime;

    // Versus rounds won and lost by this player.
    public int Wins, Loses;

    public GameObject StunnedEffect, DamageEffect, ReadyButton, _TutorialManager, playfabPrefb;
    public GameObject ChestPrefab;
    public SellHeroWindow SellWindow;
    public UltimateTextDamageManager textManagerInstance;

    public Text GoldText, TimeText, ScoreText;

    bool isBuyPhase;
    Hero heldHero;

    // Online, master only: the opponent's hand may come in before this side's buy phase is over.
    string opponentHand;
    bool waitingForHand;
    bool sendingBoard;

    void Start()
    {
        SelectedHero = PlayerPrefs.GetInt("SelecedHero", 0);
        isFightingAi = PlayerPrefs.GetInt("isFightingAi", 0) == 1;
        IsTutorialRound = PlayerPrefs.GetInt("HasShownTutorial", 0) == 0;
        _TutorialManager.SetActive(IsTutorialRound);

        // No result yet. This also makes the handler from playfabPrefb when the menu did not bring
        // one, and the handler loads the balancing data.
        PlayFabHandler.instance.LastGameResult = 0;

        if (!inTestScene)
        {
            StartCoroutine(FirstBuyPhase());
        }
    }

    IEnumerator FirstBuyPhase()
    {
        // A frame first, so every Start has run (ItemManager hides its slots in its own).
        yield return null;
        yield return new WaitWhile(() => Balancing.BalancingData == null);

        // The selected hero's perk from level 3 on; hero 3's is SellHeroWindow's own.
        if (PlayFabHandler.instance.GetLevel(SelectedHero) >= 3)
        {
            if (SelectedHero == 0)
                BuyWindow.instance.AvalibleReRolls += 1;
            if (SelectedHero == 1)
                ItemManager.instance.GainRandomSkill();
            if (SelectedHero == 2)
                CurrentIncome += 1;
        }

        StartBuyPhase();
    }

    void Update()
    {
        if (isBuyPhase)
        {
            RoundTime -= Time.deltaTime;
            if (RoundTime <= 0)
            {
                EndBuyPhase();
            }
        }
        else if (RounndIsLive && !sendingBoard)
        {
            // The dead leave these lists in Hero.OnHit and Creep.OnHit.
            bool lost = !AllHeroes.Exists(h => h.Team == 0);
            bool won = AllCreeps.Count == 0 && AllEnemieHeroes.Count == 0;
            if (lost || won)
            {
                EndRound(!lost);
            }
        }

        if (!RounndIsLive && !NetworkRounndIsLive)
        {
            MoveHeroes();
        }

        GoldText.text = CurrentIncome.ToString();
        TimeText.text = ((int)RoundTime).ToString();
        ScoreText.text = Wins + " - " + Loses;
    }

    /// <summary>
    /// Between fights a hero is picked up on mouse down and set on the free waypoint closest to
    /// where the mouse goes up, unless an item button is held.
    /// </summary>
    void MoveHeroes()
    {
        if (ItemManager.instance.ItemSlots.Exists(s => s.buttonPressed))
            return;

        if (Input.GetMouseButtonDown(0))
        {
            heldHero = Board.instance.GetClosestHeroToMousePosition();
            if (heldHero != null)
                heldHero.isHoldingHero = true;
        }
        if (Input.GetMouseButtonUp(0) && heldHero != null)
        {
            Waypoint waypoint = Board.instance.GetClosestWaypointToMousePosition();
            if (waypoint != null)
                PlaceHero(heldHero, waypoint);
            heldHero.isHoldingHero = false;
            heldHero = null;
        }
    }

    void PlaceHero(Hero aHero, Waypoint aWaypoint)
    {
        aHero.StartPosition.isOccupied = false;
        aWaypoint.isOccupied = true;
        aHero.StartPosition = aWaypoint;
        aHero.transform.position = aWaypoint.transform.position;
    }

    public bool GetIsCreepRound()
    {
        return CurrentRound < 2;
    }

    void StartBuyPhase()
    {
        CurrentIncome += Balancing.GetIncomeForRound(CurrentRound);
        RoundTime = Balancing.GetRoundTime(CurrentRound);
        ReadyButton.SetActive(true);
        // Round 0 keeps the deal that BuyWindow.Start made.
        if (CurrentRound > 0)
            BuyWindow.instance.SetSlots();
        BuyWindow.instance.gameObject.SetActive(true);
        isBuyPhase = true;

        if (IsTutorialRound)
        {
            TutorialManager tutorial = _TutorialManager.GetComponent<TutorialManager>();
            if (CurrentRound == 0)
                tutorial.Step1_BuyWarriorsStep();
            if (CurrentRound == 2)
                tutorial.Step3_SellAndGetArchers();
            if (CurrentRound == 3)
                tutorial.Step5_Counter();
        }
    }

    /// <summary>
    /// The ReadyButton's click: the fight starts at once.
    /// </summary>
    public void ReadyClicked()
    {
        if (isBuyPhase)
            EndBuyPhase();
    }

    /// <summary>
    /// Creep rounds and rounds against the computer start here. Online, the non-master sends its
    /// items and hand and the master waits for that hand (SetStartingHandOpponent).
    /// </summary>
    void EndBuyPhase()
    {
        isBuyPhase = false;
        RoundTime = 0;
        ReadyButton.SetActive(false);
        BuyWindow.instance.gameObject.SetActive(false);

        if (GetIsCreepRound() || isFightingAi)
        {
            AddOpponents();
            StartFight();
        }
        else if (PhotonNetwork.isMasterClient)
        {
            waitingForHand = true;
            if (opponentHand != null)
                SetStartingHandOpponent(opponentHand);
        }
        else
        {
            NetworkConnection.instance.SendItemSetup();
            NetworkConnection.instance.SendCharacterSetup();
        }
    }

    void AddOpponents()
    {
        if (GetIsCreepRound())
        {
            // Two creeps at level 1 in round 0, three at level 2 in round 1.
            for (int i = 0; i < CurrentRound + 2; i++)
            {
                Creep creep = Instantiate(HeroesFactory.instance.GetCreep()).GetComponent<Creep>();
                creep.SetLevel(CurrentRound + 1);
                creep.Init(1, creep, CurrentRound);
                AllCreeps.Add(creep);
            }
        }
        else
        {
            // One random buyable hero at the same level for each of the player's heroes.
            foreach (Hero hero in new List<Hero>(AllHeroes))
            {
                Hero enemy = BuyHero((Hero.HeroTypeEnum)Random.Range(0, 4), 1);
                while (enemy.Level < hero.Level)
                    enemy.LevelUp();
            }
        }
    }

    /// <summary>
    /// Starts the fight with the heroes and creeps already on the board.
    /// </summary>
    public void StartFight()
    {
        RounndIsLive = true;
        for (int i = 0; i < AllHeroes.Count; i++)
            AllHeroes[i].StartRound();
        for (int i = 0; i < AllEnemieHeroes.Count; i++)
            AllEnemieHeroes[i].StartRound();
    }

    public Hero BuyHero(Hero.HeroTypeEnum aType, int aTeam)
    {
        Hero hero = Instantiate(HeroesFactory.instance.GetHero(aType)).GetComponent<Hero>();
        hero.Init(aTeam, aType);
        if (aTeam == 0)
        {
            AllHeroes.Add(hero);
            CheckIfShouldMergeHeroes();
        }
        else
        {
            AllEnemieHeroes.Add(hero);
        }
        return hero;
    }

    /// <summary>
    /// Pairs two team 0 heroes of one type and level below 4, neither merging yet: the later walks
    /// to the earlier (Hero.Update), which levels up.
    /// </summary>
    public void CheckIfShouldMergeHeroes()
    {
        for (int i = 0; i < AllHeroes.Count; i++)
        {
            for (int j = i + 1; j < AllHeroes.Count; j++)
            {
                Hero first = AllHeroes[i];
                Hero later = AllHeroes[j];
                if (first.Team == 0 && later.Team == 0 && first.HeroType == later.HeroType && first.Level == later.Level
                    && first.Level < 4 && !IsMerging(first) && !IsMerging(later))
                {
                    later.MergeTarget = first;
                }
            }
        }
    }

    bool IsMerging(Hero aHero)
    {
        return aHero.MergeTarget != null || AllHeroes.Exists(h => h.MergeTarget == aHero);
    }

    void EndRound(bool aWon)
    {
        RounndIsLive = false;
        Debug.Log((aWon ? "Won" : "Lost") + " round " + CurrentRound);

        // Team 1 heroes and summons remove themselves in RoundReset.
        List<Hero> fought = new List<Hero>(AllHeroes);
        fought.AddRange(DiedThisRound);
        fought.AddRange(AllEnemieHeroes);
        foreach (Hero hero in fought)
            hero.RoundReset();
        DiedThisRound.Clear();
        AllEnemieHeroes.Clear();

        // Dead creeps have left the list and sink on their own.
        foreach (Creep creep in AllCreeps)
            Destroy(creep.gameObject);
        AllCreeps.Clear();

        if (inTestScene)
            return;

        if (GetIsCreepRound())
        {
            if (aWon && (IsTutorialRound || Random.Range(0, 100) < Balancing.GetRandomChestSpawnChance()))
            {
                Waypoint spawn = Board.instance.AllWaypoints.Find(w => w.WaypointType == Waypoint.WaypointTypeEnum.Team2Spawn);
                Instantiate(ChestPrefab, spawn.transform.position, Quaternion.identity);
            }
        }
        else
        {
            // Online the master tells the other side its result.
            if (!isFightingAi && PhotonNetwork.isMasterClient)
            {
                if (aWon)
                    NetworkConnection.instance.SendLostRoundMessage();
                else
                    NetworkConnection.instance.SendWinRoundMessage();
            }
            CountVersusRound(aWon);
        }

        NextRound();
    }

    void CountVersusRound(bool aWon)
    {
        if (aWon)
            Wins++;
        else
            Loses++;
    }

    void NextRound()
    {
        if (Wins >= 3 || Loses >= 3)
        {
            EndMatch();
            return;
        }
        CurrentRound += 1;
        StartBuyPhase();
    }

    void EndMatch()
    {
        if (Wins >= 3)
        {
            PlayFabHandler.instance.WonGame(SelectedHero);
            PlayFabHandler.instance.LastGameResult = 1;
        }
        else
        {
            PlayFabHandler.instance.LostGame(SelectedHero);
            PlayFabHandler.instance.LastGameResult = -1;
        }
        PlayerPrefs.SetInt("HasShownTutorial", 1);
        SceneManager.LoadScene("AppodealDemo");
    }

    /// <summary>
    /// Master only: the other player's hand, "type;level;startPosId|" per hero. Once this side's
    /// buy phase is over it becomes team 1 on the mirrored waypoints and the fight starts.
    /// </summary>
    public void SetStartingHandOpponent(string aData)
    {
        opponentHand = aData;
        if (!waitingForHand)
            return;
        waitingForHand = false;
        opponentHand = null;

        foreach (string entry in aData.Split('|'))
        {
            string[] parts = entry.Split(';');
            if (parts.Length < 3)
                continue;
            Hero hero = BuyHero((Hero.HeroTypeEnum)System.Enum.Parse(typeof(Hero.HeroTypeEnum), parts[0]), 1);
            while (hero.Level < int.Parse(parts[1]))
                hero.LevelUp();
            PlaceHero(hero, Board.instance.GetStartingPositionFromID(int.Parse(parts[2])));
        }

        StartFight();
        StartCoroutine(SendBoard());
    }

    IEnumerator SendBoard()
    {
        // The new heroes get their NetworkIDs in Hero.Start, a frame later. The round end waits
        // for the board, so the other side gets the board before the result.
        sendingBoard = true;
        yield return null;
        NetworkConnection.instance.SendCharacterSetup();
        sendingBoard = false;
        while (RounndIsLive)
        {
            NetworkConnection.instance.SendCharacterUpdate();
            yield return null;
        }
    }

    /// <summary>
    /// Non-master: the master's fight, mirrored here, is over.
    /// </summary>
    public void WinMessageReceived()
    {
        EndNetworkRound(true);
    }

    public void LostMessageReceived()
    {
        EndNetworkRound(false);
    }

    void EndNetworkRound(bool aWon)
    {
        NetworkGameManager.instance.RoundReset();
        NetworkRounndIsLive = false;
        CountVersusRound(aWon);
        NextRound();
    }
}
