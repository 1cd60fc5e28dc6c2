using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TestEvent : RoomEvent
{
    /// <summary>
    /// Static, so every entry advances to the next party member across all instances. It starts at
    /// party[1] and wraps back to it after the last.
    /// </summary>
    static int partyMemberIndex = 1;

    public override IEnumerator Enter()
    {
        var levelUpPopUp = ObjectPool.instance.GetObjectForType("LevelUp_Menu", false, default(Vector3), false);
        var popup = levelUpPopUp.GetComponent<LevelUpPopup>();
        popup.transform.parent = GUICamera.instance.anchorMiddleCenter;
        // z of 500 is relative to the middle-centre GUI anchor.
        popup.transform.localPosition = new Vector3(0, 0, 500f);
        popup.gameObject.SetActive(true);

        yield return StartCoroutine(popup.Show(GameController.instance.party[partyMemberIndex]));
        if (++partyMemberIndex >= GameController.instance.party.Count) partyMemberIndex = 1;

        ObjectPool.PoolObject2(popup.gameObject, false);
    }
}
