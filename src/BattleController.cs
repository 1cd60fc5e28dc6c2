using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The combat engine. An encounter event calls Init and then runs BeginBattle, which ends once the
/// battle is won, lost or escaped. The battle moves through BattleState steps: each step is an
/// IBattleState looked up in a table that events may override, and EnterState is raised as each
/// one begins. The party shares the star points that abilities cost.
/// </summary>
public class BattleController : MonoBehaviour
{
#region Fields

	/// <summary>
	/// Raised each time the battle moves to a step, before that step's Enter runs.
	/// </summary>
	public event Action<BattleState> EnterState;

	/// <summary>
	/// Raised once the party stands ready, before the first turn.
	/// </summary>
	public event System.Action BattleStarted;

	/// <summary>
	/// Raised at the start of each player turn, after the turn's stars are added.
	/// </summary>
	public event System.Action PlayerTurnStarted;

	/// <summary>
	/// Raised after the enemies' turn, before the next player turn.
	/// </summary>
	public event System.Action RoundEnded;

	/// <summary>
	/// Where the followers stand relative to the leader, for a battle on the east side.
	/// </summary>
	public PartyFormation partyFormation;

	/// <summary>
	/// Most star points the party can hold.
	/// </summary>
	public int maxStarCount = 9;

	/// <summary>
	/// Star points at the start of a battle, before the first turn's stars.
	/// </summary>
	public int startingStarCount = 0;

	/// <summary>
	/// Star points added at the start of each player turn.
	/// </summary>
	public int starsPerTurn = 3;

	/// <summary>
	/// Seconds between the start of the enemies' turn and the first enemy action.
	/// </summary>
	public float enemyTurnStartDelay = 0.5f;

	/// <summary>
	/// Seconds between the last enemy falling and the victory sequence, so deaths and drops can play.
	/// </summary>
	public float victoryDelay = 1.5f;

	/// <summary>
	/// Music started under the id "battle_music" unless a boss event already plays it.
	/// </summary>
	public AudioClip battleMusic;

	private List<PlayerCharacter> _party = new List<PlayerCharacter>();
	private List<BattleCharacter> _players = new List<BattleCharacter>();
	private List<BattleCharacter> _enemies = new List<BattleCharacter>();
	private List<BattleCharacter> _startingEnemies = new List<BattleCharacter>();
	private List<BattleCharacter> _actedCharacters = new List<BattleCharacter>();
	private Dictionary<IAction, int> _actionUseCounts = new Dictionary<IAction, int>();
	private Dictionary<BattleState, IBattleState> _states;

	private Encounter _encounter;
	private GameController _gameController;
	private IBattleState _state;
	private BattleState _stateType;
	private BattleResult _battleResult;

	private int _starCount;
	private int _nextActionDiscount;
	private bool _itemUsed;
	private bool _flashOnStart;
	private bool _battleFinished;
	private bool _isComplete;
	private bool _escaped;

	private static BattleController _instance;

#endregion

#region Properties

	public static BattleController instance { get { return _instance; } }

	public List<PlayerCharacter> party { get { return _party; } }

	/// <summary>
	/// The party's fighters, plus any helpers added during the battle.
	/// </summary>
	public List<BattleCharacter> players { get { return _players; } }

	/// <summary>
	/// The enemies still standing. A defeated enemy leaves this list when it dies.
	/// </summary>
	public List<BattleCharacter> enemies { get { return _enemies; } }

	/// <summary>
	/// Every enemy the battle began with.
	/// </summary>
	public List<BattleCharacter> startingEnemies { get { return _startingEnemies; } }

	public Encounter encounter { get { return _encounter; } }
	public SortManager sortManager { get { return _gameController.roomMap.sortManager; } }
	public BattleState stateType { get { return _stateType; } }
	public BattleResult battleResult { get { return _battleResult; } }

	/// <summary>
	/// True once the outcome is decided: the last enemy fell, the party fell or it escaped.
	/// </summary>
	public bool battleFinished { get { return _battleFinished; } }

	/// <summary>
	/// True once an item was used this turn. Only one item may be used a turn.
	/// </summary>
	public bool itemUsed { get { return _itemUsed; } }

	/// <summary>
	/// How often each action was used in this battle.
	/// </summary>
	public Dictionary<IAction, int> actionUseCounts { get { return _actionUseCounts; } }

	public int starCount { get { return _starCount; } }

	/// <summary>
	/// Added to the star cost of the next ability used, then cleared.
	/// </summary>
	public int nextActionDiscount
	{
		get { return _nextActionDiscount; }
		set
		{
			_nextActionDiscount = value;
			Ability.starCostDiscount = value;
		}
	}

#endregion

#region Custom Methods

	private void Awake()
	{
		_instance = this;
	}

	private void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
		Ability.starCostDiscount = 0;
	}

	/// <summary>
	/// Prepares a battle of the party against the encounter's enemies. states overrides some of the
	/// default steps; flashOnStart flashes the screen as the battle begins.
	/// </summary>
	public void Init(List<PlayerCharacter> party, Encounter encounter, GameController gameController, Dictionary<BattleState, IBattleState> states = null, bool flashOnStart = true)
	{
		_party = new List<PlayerCharacter>(party);
		_encounter = encounter;
		_gameController = gameController;
		_flashOnStart = flashOnStart;

		_players.Clear();
		for (int i = 0; i < _party.Count; i++)
		{
			_players.Add(_party[i].battleChar);
		}

		_enemies.Clear();
		_startingEnemies.Clear();
		for (int i = 0; i < encounter.battleChars.Count; i++)
		{
			BattleCharacter enemy = encounter.battleChars[i];
			if (enemy == null || enemy.stats.isDead)
			{
				continue;
			}
			_enemies.Add(enemy);
			_startingEnemies.Add(enemy);
		}

		_actionUseCounts.Clear();
		_actedCharacters.Clear();
		_starCount = Mathf.Min(startingStarCount, maxStarCount);
		nextActionDiscount = 0;
		_itemUsed = false;
		_battleFinished = false;
		_isComplete = false;
		_escaped = false;
		_battleResult = BattleResult.None;
		_state = null;

		SetDefaultBattleStates();
		if (states != null)
		{
			SetBattleState(states);
		}
	}

	/// <summary>
	/// Runs the battle from its preparation to its end.
	/// </summary>
	public IEnumerator BeginBattle()
	{
		PlayerActionSelector.SetMode(PlayerActionSelectorMode.Battle);
		PlayerActionSelector.isEnabled = false;

		for (int i = 0; i < _enemies.Count; i++)
		{
			_enemies[i].Death += HandleEnemyDeath;
		}

		if (battleMusic != null && !GFAudioManager.instance.IsPlaying("battle_music"))
		{
			GFAudioManager.instance.PlayClip(battleMusic, "battle_music", 1f, true, 0f, 0, GFAudioManager.MUSIC_GROUP);
		}
		if (_flashOnStart)
		{
			GameCamera.instance.screenFlasher.FlashScreen(0.25f, Color.white, true);
		}

		BattleGUI gui = GUICamera.instance.battleGUI;
		gui.Init(_party);
		gui.stevenGUI.maxStarCount = maxStarCount;
		gui.stevenGUI.SetStarCount(_starCount);
		gui.Reveal();

		ChangeState(BattleState.PreparingForBattle);

		while (!_isComplete)
		{
			yield return null;
		}

		for (int i = 0; i < _startingEnemies.Count; i++)
		{
			if (_startingEnemies[i] != null)
			{
				_startingEnemies[i].Death -= HandleEnemyDeath;
			}
		}

		// Helpers such as the bagel sandwich leave with the battle.
		for (int i = _players.Count - 1; i >= _party.Count; i--)
		{
			ObjectPool.PoolObject2(_players[i].gameObject, false);
			_players.RemoveAt(i);
		}

		for (int i = 0; i < _party.Count; i++)
		{
			_party[i].battleChar.uiItemEnabled = false;
			if (!_party[i].battleChar.stats.isDead)
			{
				_party[i].battleChar.PlayDeactivate();
			}
		}

		if (_state != null)
		{
			_state.Exit();
			_state = null;
		}

		gui.Hide();
		GFAudioManager.instance.FadeOut("battle_music", 1f);
		nextActionDiscount = 0;

		PlayerActionSelector.isEnabled = false;
		PlayerActionSelector.SetMode(PlayerActionSelectorMode.Explore);

		// Save what the party gained in this battle.
		if (_battleResult == BattleResult.Victory)
		{
			for (int i = 0; i < _party.Count; i++)
			{
				SaveUtility.SaveCharacter(_party[i], false);
			}
			SaveUtility.Save();
		}
	}

	/// <summary>
	/// Moves the battle to a step: the current step exits, EnterState is raised and the new step
	/// enters with args.
	/// </summary>
	public void ChangeState(BattleState type, params object[] args)
	{
		if (_state != null)
		{
			_state.Exit();
		}

		_stateType = type;
		_state = null;
		_states.TryGetValue(type, out _state);

		if (EnterState != null)
		{
			EnterState(type);
		}

		if (_state != null)
		{
			_state.Enter(this, args);
		}
		else if (type == BattleState.EndRound)
		{
			EndRound();
		}
	}

	/// <summary>
	/// Replaces the steps named in states; the other steps stay as they are.
	/// </summary>
	public void SetBattleState(Dictionary<BattleState, IBattleState> states)
	{
		foreach (KeyValuePair<BattleState, IBattleState> pair in states)
		{
			_states[pair.Key] = pair.Value;
		}
	}

	/// <summary>
	/// Goes back to the standard steps for every state.
	/// </summary>
	public void SetDefaultBattleStates()
	{
		_states = new Dictionary<BattleState, IBattleState>()
		{
			{ BattleState.PreparingForBattle, new PreparingForBattleState() },
			{ BattleState.SelectingAction, new SelectingActionState() },
			{ BattleState.SelectingTargets, new SelectingTargetsState() },
			{ BattleState.WaitingForEnemyTurn, new WaitingForEnemyTurnState() },
			{ BattleState.Victory, new VictoryState() }
		};
	}

	public PlayerCharacter GetPlayerCharacter(Character character)
	{
		return _party.Find(delegate(PlayerCharacter pc) { return pc.character == character; });
	}

	/// <summary>
	/// Ends the battle in a victory when no enemy is left, in a loss when the whole party has
	/// fallen, and otherwise moves on to nextState.
	/// </summary>
	public void CheckForBattleComplete(BattleState nextState)
	{
		if (_isComplete)
		{
			return;
		}

		if (_escaped)
		{
			StartCoroutine(FinishBattle(BattleResult.Escape, BattleState.Escape));
			return;
		}

		_enemies.RemoveAll(delegate(BattleCharacter e) { return e == null || e.stats.isDead; });

		if (_enemies.Count == 0)
		{
			_battleFinished = true;
			StartCoroutine(WinBattle());
		}
		else if (IsPartyDefeated())
		{
			_battleFinished = true;
			StartCoroutine(LoseBattle());
		}
		else
		{
			ChangeState(nextState);
		}
	}

	/// <summary>
	/// Raises BattleStarted once the party stands ready.
	/// </summary>
	public void StartBattle()
	{
		if (BattleStarted != null)
		{
			BattleStarted();
		}
	}

	/// <summary>
	/// Starts a player turn: adds the turn's stars, frees every hero to act and lets the player
	/// pick.
	/// </summary>
	public void StartPlayerTurn()
	{
		_actedCharacters.Clear();
		_itemUsed = false;
		AddStars(starsPerTurn);

		if (PlayerTurnStarted != null)
		{
			PlayerTurnStarted();
		}

		ChangeState(BattleState.SelectingAction);
	}

	/// <summary>
	/// Ends the player turn and hands over to the enemies.
	/// </summary>
	public void EndPlayerTurn()
	{
		ChangeState(BattleState.WaitingForEnemyTurn);
	}

	/// <summary>
	/// True for a hero that is standing, not paralyzed and has not acted this turn.
	/// </summary>
	public bool CanAct(BattleCharacter character)
	{
		return character.gameObject.activeInHierarchy && !character.stats.isDead && !character.properties.isParalyzed &&
			!character.properties.isFallen && !_actedCharacters.Contains(character);
	}

	/// <summary>
	/// Star points this hero's action costs now.
	/// </summary>
	public int GetStarCost(PlayerCharacter caster, IAction action)
	{
		return (action is Ability) ? caster.battleChar.GetAbilityStarCost(action) : 0;
	}

	/// <summary>
	/// Adds star points, up to maxStarCount, and counts them up on Steven's panel.
	/// </summary>
	public void AddStars(int amount)
	{
		int added = Mathf.Min(_starCount + amount, maxStarCount) - _starCount;
		_starCount += added;
		GUICamera.instance.battleGUI.stevenGUI.AddStars(amount);
	}

	/// <summary>
	/// Plays the hero's chosen action on the targets, then goes on with the turn.
	/// </summary>
	public void PerformAction(PlayerCharacter caster, List<BattleCharacter> targets, IAction action)
	{
		StartCoroutine(PlayAction(caster, targets, action));
	}

	/// <summary>
	/// Called by the escape action: the battle ends in an escape once that action finishes.
	/// </summary>
	public void Escape()
	{
		_escaped = true;
		_battleFinished = true;
	}

	/// <summary>
	/// Adds a helper that fights on the party's side until the battle ends.
	/// </summary>
	public void AddSecondaryPlayer(BattleCharacter character)
	{
		if (!_players.Contains(character))
		{
			_players.Add(character);
			character.Death += HandleSecondaryPlayerDeath;
		}
	}

	private IEnumerator PlayAction(PlayerCharacter caster, List<BattleCharacter> targets, IAction action)
	{
		ChangeState(BattleState.WaitingForAction);

		_starCount = Mathf.Max(0, _starCount - GetStarCost(caster, action));
		GUICamera.instance.battleGUI.stevenGUI.SetStarCount(_starCount);
		nextActionDiscount = 0;

		if (action is Consumable)
		{
			PlayerGameState.instance.activeInventory.RemoveItem(action as Item, 1, true);
			_gameController.numItemsUsed++;
			_itemUsed = true;
		}
		else
		{
			_actedCharacters.Add(caster.battleChar);
		}

		int count;
		_actionUseCounts.TryGetValue(action, out count);
		_actionUseCounts[action] = count + 1;

		ActionEffect effect = ObjectPool.instance.GetObjectForType(action.effect.name, false, default(Vector3), true).GetComponent<ActionEffect>();
		effect.Init(caster.battleChar, targets, this, action);
		yield return StartCoroutine(effect.Play());
		effect.Done();
		ObjectPool.PoolObject2(effect.gameObject, false);

		yield return StartCoroutine(ActionEffect.WaitForActiveActions());

		CheckForBattleComplete(BattleState.SelectingAction);
	}

	private void EndRound()
	{
		if (RoundEnded != null)
		{
			RoundEnded();
		}

		// Poison or burn may have finished someone off at the round's end.
		_enemies.RemoveAll(delegate(BattleCharacter e) { return e == null || e.stats.isDead; });
		if (_enemies.Count == 0 || IsPartyDefeated())
		{
			CheckForBattleComplete(BattleState.SelectingAction);
			return;
		}

		StartPlayerTurn();
	}

	private bool IsPartyDefeated()
	{
		for (int i = 0; i < _party.Count; i++)
		{
			BattleCharacter bc = _party[i].battleChar;
			if (!bc.stats.isDead && !bc.properties.isFallen)
			{
				return false;
			}
		}
		return true;
	}

	private IEnumerator WinBattle()
	{
		yield return new WaitForSeconds(victoryDelay);

		if (_encounter.endEvent != null)
		{
			yield return StartCoroutine(_encounter.endEvent.Play(this));
			// An end event that loads another scene ends the battle there, with no results.
			if (Application.isLoadingLevel)
			{
				yield break;
			}
		}

		_battleResult = BattleResult.Victory;
		ChangeState(BattleState.Victory);
	}

	private IEnumerator LoseBattle()
	{
		_battleResult = BattleResult.Loss;
		ChangeState(BattleState.Loss);

		GFAudioManager.instance.FadeOut("battle_music", 1f);
		yield return new WaitForSeconds(1f);

		// The game over screen offers the retry; the battle waits for as long as it is shown.
		GameObject gameOver = GUICamera.instance.gameOverScreen.gameObject;
		gameOver.SetActive(true);
		while (gameOver.activeSelf)
		{
			yield return null;
		}

		_isComplete = true;
	}

	private IEnumerator FinishBattle(BattleResult result, BattleState state)
	{
		_battleFinished = true;
		_battleResult = result;
		ChangeState(state);
		yield return StartCoroutine(ActionEffect.WaitForActiveActions());
		_isComplete = true;
	}

	/// <summary>
	/// Called by VictoryState once its sequence has finished.
	/// </summary>
	public void CompleteVictory()
	{
		_isComplete = true;
	}

	private void HandleEnemyDeath(BattleCharacter enemy)
	{
		enemy.Death -= HandleEnemyDeath;
		_enemies.Remove(enemy);
		if (_enemies.Count == 0)
		{
			_battleFinished = true;
		}
	}

	private void HandleSecondaryPlayerDeath(BattleCharacter character)
	{
		character.Death -= HandleSecondaryPlayerDeath;
		_players.Remove(character);
	}

#endregion
}
