/*
 * Delays the base victory completion until the next tutorial conversation has played, by calling
 * it after the dialogue coroutine finishes.
 */
using System.Collections;

using UnityEngine;


public class TutorialVictoryState : VictoryState
{
	public TutorialVictoryState()
	{
	}
	
	protected override void SequenceComplete ()
	{
		_controller.StartCoroutine(ShowConversation());
	}
	
	protected IEnumerator ShowConversation()
	{
		yield return _controller.StartCoroutine(DialogueTree.Play(TutorialEncounterEvent.instance.NextConversation));
		
		base.SequenceComplete ();
	}
}
