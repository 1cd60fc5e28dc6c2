/*
 * Runs an encounter that may include the shield-breaker tutorial. Before the base preparation,
 * Prepare decides whether the tutorial applies: it must not be recorded as completed, and Garnet
 * must have the Shield Breaker ability. If it applies, Enter starts the battle with the first of
 * two override stages, and HandleEnterState swaps in the second on the next WaitingForAction or
 * WaitingForEnemyTurn. Otherwise the battle gets null overrides. Finish records completion after a
 * tutorial victory and resets the defense-down message flag on any other result.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialShieldBreakerEvent : EncounterEvent
{
    public Conversation conversation;

    private List<Dictionary<BattleState, IBattleState>> battleStates;
    private int battleStateIndex = 0;

    private bool runTutorial;

    private void Awake()
    {
        // Built once in Awake; conversation is handed to the first stage's action state.
        battleStates = new List<Dictionary<BattleState, IBattleState>>(){
            new Dictionary<BattleState, IBattleState>()
            {
                { BattleState.SelectingAction, new Tutorial_ShieldBreaker_SelectingActionState_1(conversation) },
                { BattleState.SelectingTargets, new Tutorial_ShieldBreaker_SelectingTargetsState_1() }
            },
            new Dictionary<BattleState, IBattleState>()
            {
                { BattleState.SelectingAction, new Tutorial_ShieldBreaker_SelectingActionState_2() },
                { BattleState.SelectingTargets, new SelectingTargetsState() }
            },
        };
        battleStateIndex = 0;
    }

    public override void Prepare()
    {
        // Needs a party member whose character is Garnet to check for the ability.
        runTutorial = SaveUtility.GetInt("TutorialShieldBreakerCompleted", 0) == 0 && _gameController.party.Find(obj => obj.character == Character.Garnet).battleChar.GetAbilityByName("Shield Breaker") != null;
        // Resetting the index lets a retried encounter replay the tutorial from its first stage.
        battleStateIndex = 0;

        base.Prepare();
    }

    public override IEnumerator Enter()
    {
        GFAudioManager.instance.StopById("exploreMusic");

        //Pause follower AI
        var len = _gameController.party.Count;
        for (var i = 1; i < len; ++i)
        {
            _gameController.party[i].follow.enabled = false;
        }

        if (runTutorial)
        {
            _gameController.battleController.Init(_gameController.party, encounter, _gameController, battleStates[battleStateIndex], false);
            battleStateIndex++;
            _gameController.battleController.EnterState += HandleEnterState;
        }
        else
        {
            // Without the tutorial, the controller gets null overrides and the handler is never
            // attached.
            _gameController.battleController.Init(_gameController.party, encounter, _gameController, null, false);
        }
            
        yield return StartCoroutine(_gameController.battleController.BeginBattle());

        if (runTutorial)
            _gameController.battleController.EnterState -= HandleEnterState;

        GFAudioManager.instance.PlayClip(_gameController.explorationMusic, "exploreMusic", 1f, true, 0.0f, 0, GFAudioManager.MUSIC_GROUP);

        //Restore follower AI
        for (var i = 1; i < len; ++i)
        {
            _gameController.party[i].battleChar.movement.CancelRunTo();
            _gameController.party[i].follow.enabled = true;
        }
    }

   void HandleEnterState(BattleState type)
   {
       if(type == BattleState.WaitingForAction || type == BattleState.WaitingForEnemyTurn)
       {
           // With two stages and the index at 1 after Enter, the first qualifying entry installs
           // stage 2 and the next one unsubscribes.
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
        if (_gameController.battleController.battleResult == BattleResult.Victory)
        {
            // Completion is recorded only when the tutorial actually ran in this battle.
            if(runTutorial)
            {
                if (SaveUtility.GetInt("TutorialShieldBreakerCompleted", 0) == 0)
                {
                    SaveUtility.SetInt("TutorialShieldBreakerCompleted", 1, true);
                }
            }
        }
        else
        {
            // On a loss or an escape the defense-down message flag is cleared, so the message shows
            // again on a retry.
            Tutorial_ShieldBreaker_SelectingActionState_2.seenDefenseDownMessage = false;
        }

        // Completes the event on a victory; an escape's enemies leave the room.
        base.Finish();
    }
}
