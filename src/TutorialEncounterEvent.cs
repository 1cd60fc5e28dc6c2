/*
 * Runs the battle tutorial encounter: a conversation, then a battle whose states are swapped in
 * stages from five override dictionaries. Enter starts the battle with the first stage, and
 * HandleEnterState installs the next stage each time the battle enters WaitingForAction or
 * WaitingForEnemyTurn. Once all five stages are used, HandleEnterState unsubscribes itself.
 * Critical damage is off while the tutorial has never been completed, and Finish records
 * completion on a victory. Prepare resets both counters, so a retry starts from the first
 * conversation and stage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialEncounterEvent : EncounterEvent
{
    public List<Conversation> conversations;
    public Ability garnetAbility;
    public Ability amethystAbility;
    public Ability scorpionAbility;

    [HideInInspector]
    public int conversationIndex = 0;

    /// <summary>
    /// Each read returns the current conversation and advances the index, so two reads return two
    /// different entries; a read past the end of the list throws.
    /// </summary>
    public Conversation NextConversation
    {
        get
        {
            var value = conversations[conversationIndex];
            conversationIndex++;
            return value;
        }
    }

    public Transform whiteArrow1;
    public Transform whiteArrow2;

    private List<Dictionary<BattleState, IBattleState>> battleStates;
    private int battleStateIndex = 0;

    /// <summary>
    /// Set in Awake; the last instance to wake replaces any earlier one.
    /// </summary>
    private static TutorialEncounterEvent _instance;
    public static TutorialEncounterEvent instance
    {
        get
        {
            return _instance;
        }
    }

    private void Awake()
    {
        _instance = this;

        // The stages run in order: stage 1 overrides action, target, enemy-turn and victory
        // states, later stages override fewer, and the last brings back the plain target and
        // enemy-turn states.
        battleStates = new List<Dictionary<BattleState, IBattleState>>(){
            new Dictionary<BattleState, IBattleState>()
            {
                { BattleState.SelectingAction, new TutorialSelectingActionState(Character.Garnet, "Short Punch", garnetAbility) },
                { BattleState.SelectingTargets, new TutorialSelectingTargetsStateOne() },
                { BattleState.WaitingForEnemyTurn, new TutorialWaitingForEnemyTurnState(scorpionAbility) },
                { BattleState.Victory, new TutorialVictoryState() }
            },
            new Dictionary<BattleState, IBattleState>()
            {
                { BattleState.SelectingAction, new TutorialSelectingActionStateTwo(Character.Amethyst, "Whip It Good", amethystAbility) },
                { BattleState.SelectingTargets, new SelectingTargetsState() }
            },
            new Dictionary<BattleState, IBattleState>()
            {
                { BattleState.SelectingAction, new TutorialSelectingActionStateThree() },
            },
            new Dictionary<BattleState, IBattleState>()
            {
                { BattleState.SelectingAction, new TutorialSelectingActionStateFour(Character.Steven, "Encourage") },
                { BattleState.SelectingTargets, new TutorialSelectingTargetsState(Character.Pearl) },
            },
            new Dictionary<BattleState, IBattleState>()
            {
                { BattleState.SelectingAction, new TutorialSelectingActionStateFive() },
                { BattleState.SelectingTargets, new SelectingTargetsState() },
                { BattleState.WaitingForEnemyTurn, new WaitingForEnemyTurnState() }
            }
        };
        battleStateIndex = 0;
    }

    public override void Prepare()
    {
        base.Prepare();

        // Resetting both counters here lets a retried encounter replay from the first conversation
        // and stage.
        conversationIndex = 0;
        battleStateIndex = 0;

        // The arrows stay hidden until the battle ends, when Enter shows them.
        whiteArrow1.gameObject.SetActive(false);
        whiteArrow2.gameObject.SetActive(false);
    }

    public override IEnumerator Enter()
    {
        yield return StartCoroutine(DialogueTree.Play(NextConversation));

        GFAudioManager.instance.StopById("exploreMusic");

        //Pause follower AI
        var len = _gameController.party.Count;
        for (var i = 1; i < len; ++i)
        {
            _gameController.party[i].follow.enabled = false;
        }

        _gameController.battleController.Init(_gameController.party, encounter, _gameController, battleStates[battleStateIndex], false);
        // The index moves to 1 right after the first stage is handed over, so the first swap in
        // HandleEnterState installs stage 2.
        battleStateIndex++;
        _gameController.battleController.EnterState += HandleEnterState;

        if (SaveUtility.GetInt("TutorialEncounterCompleted", 0) == 0)
        {
            // Critical damage is off only while the tutorial has not been completed, and it is
            // switched back on after the battle in every case.
            BattleHelper.useCriticalDamage = false;
        }

        yield return StartCoroutine(_gameController.battleController.BeginBattle());

        // Removing the handler again after it removed itself does nothing, since removing an
        // absent handler from a C# event or delegate has no effect.
        _gameController.battleController.EnterState -= HandleEnterState;
        BattleHelper.useCriticalDamage = true;

        GFAudioManager.instance.PlayClip(_gameController.explorationMusic, "exploreMusic", 1f, true, 0.0f, 0, GFAudioManager.MUSIC_GROUP);

        //Restore follower AI
        for (var i = 1; i < len; ++i)
        {
            // Leftover battle runs are cancelled before follow is turned back on.
            _gameController.party[i].battleChar.movement.CancelRunTo();
            _gameController.party[i].follow.enabled = true;
        }

        whiteArrow1.gameObject.SetActive(true);
        whiteArrow2.gameObject.SetActive(true);
    }

    void HandleEnterState(BattleState type)
    {
        if(type == BattleState.WaitingForAction || type == BattleState.WaitingForEnemyTurn)
        {
            // With five stages and the index at 1 after Enter, the first four qualifying entries
            // install stages 2 to 5; the fifth finds the index at 5 and unsubscribes.
            if(battleStateIndex < battleStates.Count)
            {
                _gameController.battleController.SetBattleState(battleStates[battleStateIndex]);
                battleStateIndex++;
            }
            else
            {
                _gameController.battleController.EnterState -= HandleEnterState;
            }
        }
    }

    public override void Finish()
    {
        // Only a victory records completion and (in base.Finish) finishes the event; an escape's
        // enemies leave the room there.
        if (_gameController.battleController.battleResult == BattleResult.Victory)
        {
            if (SaveUtility.GetInt("TutorialEncounterCompleted", 0) == 0)
            {
                SaveUtility.SetInt("TutorialEncounterCompleted", 1, false);
            }
        }

        base.Finish();
    }
}
