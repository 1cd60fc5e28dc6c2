/*
 * Plays one sound effect, either when the event is prepared or when it is entered, as onPrepare
 * chooses; Enter finishes at once.
 */
using System.Collections;
using UnityEngine;

public class PlaySoundEvent : RoomEvent {
    public AudioClip sound;
    public bool onPrepare = false;

    public override void Prepare() {
        base.Prepare();
        if (onPrepare) {
            GFAudioManager.instance.PlayClip(sound, 1.0f, false, 0f, 128, GFAudioManager.SFX_GROUP);
        }
    }

    public override IEnumerator Enter() {
        if (!onPrepare) {
            GFAudioManager.instance.PlayClip(sound, 1.0f, false, 0f, 128, GFAudioManager.SFX_GROUP);
        }
        yield break;
    }
}
