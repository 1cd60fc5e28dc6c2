/*
 * Walks the player through opening the pause screen, picking a badge and equipping it, as one long
 * coroutine. Prepare caches the pause screen. Enter then alternates between showing a localized
 * label, a pointing hand and a highlight, and waiting. It waits for a left mouse press, for the
 * pause screen to open, or for a flag set by one of three event handlers. The handlers record a
 * badge selection, an equip or a resume click, and the selection and resume handlers detach
 * themselves on their first call. Pause screen input is switched off early and is only restored at
 * the very end.
 */
using UnityEngine;
using System.Collections;

public class BadgeTutorialEvent : RoomEvent {

    public Conversation conversation;

    private PauseScreen _pauseScreen;
    private Badge _selectedBadge;
    /// <summary>
    /// These two flags are set by the equip and resume handlers and polled each frame by Enter.
    /// </summary>
    private bool _isBadgeEquipped;
    private bool _isResumeClicked;

    public override void Prepare()
    {
        _pauseScreen = GUICamera.instance.pauseScreen;

    }

    public override IEnumerator Enter()
    {
        yield return _gameController.StartCoroutine(DialogueTree.Play(conversation));
        // Marks the badge tutorial as seen as soon as the dialogue ends, before the interactive
        // steps begin.
        SaveUtility.SetInt("seenBadges", 1);

        GUILabelManager.instance.ShowLabel(Language.Get("TUTORIAL_BADGE_1", "TUTORIALS"), TextAnchor.LowerCenter, new Vector3(0, 10, 0), -1, false, "Tutorial");
        GUILabelManager.instance.ShowHand(TutorialHandType.Point, new Vector3(6, -70), GUICamera.instance.pauseButton.buttonSprite.transform, TutorialHandDirection.Up, "Tutorial");

        // Blocks until the player opens the pause screen from the highlighted pause button.
        while (!GUICamera.instance.pauseScreen.gameObject.activeSelf)
        {
            yield return null;
        }

        // All pause screen input is disabled so the player can use only the parts this tutorial
        // enables one by one.
        _pauseScreen.EnableInput(false);
        _pauseScreen.characterStatsPanels.EnableInput(false);
        _pauseScreen.badgeCollectionGUI.EnableInput(false, true, true);

        GUILabelManager.instance.RemoveLabel(Language.Get("TUTORIAL_BADGE_1", "TUTORIALS"));
        GUILabelManager.instance.RemoveHand();

        yield return _gameController.StartCoroutine(IndependentTime.WaitForSeconds(0.5f));

        TutorialHighlighter.instance.Show(0.7f);
        TutorialHighlighter.instance.AddHighlight(_pauseScreen.badgeCollectionGUI.backing.transform, tk2dBaseSprite.Anchor.LowerLeft, _pauseScreen.badgeCollectionGUI.backing.dimensions.x, _pauseScreen.badgeCollectionGUI.backing.dimensions.y + 14);

        GUILabelManager.instance.ShowLabel(Language.Get("TUTORIAL_BADGE_2", "TUTORIALS"), TextAnchor.UpperCenter, new Vector3(0, -10, 0), -1, false, "Tutorial");
        GUILabelManager.instance.ShowHand(TutorialHandType.Point, new Vector3(_pauseScreen.badgeCollectionGUI.backing.dimensions.x * 0.5f - 6, _pauseScreen.badgeCollectionGUI.backing.dimensions.y + 70, 0), _pauseScreen.badgeCollectionGUI.backing.transform, TutorialHandDirection.Down, "Tutorial");


        // Input.GetMouseButton reports a held button, so the loop ends on the first frame the left
        // button is down, wherever it is pressed.
        while (true)
        {
            if (Input.GetMouseButton(0))
            {
                break;
            }

            yield return null;
        }

        TutorialHighlighter.instance.RemoveAllHighlights();
        GUILabelManager.instance.RemoveLabel(Language.Get("TUTORIAL_BADGE_2", "TUTORIALS"));
        GUILabelManager.instance.RemoveHand();

        // Picks the first cached item that holds a badge.
        BadgeContentItem badgeItem = null;
        int len = _pauseScreen.badgeCollectionGUI.CachedContentItems.Count;
        for (int i = 0; i < len; i++)
        {
            badgeItem = _pauseScreen.badgeCollectionGUI.CachedContentItems[i].GetComponentInChildren<BadgeContentItem>();
            if (badgeItem.badge != null)
            {
                break;
            }
        }

        badgeItem.uiItem.enabled = true;

        GUILabelManager.instance.ShowLabel(Language.Get("TUTORIAL_BADGE_3", "TUTORIALS"), TextAnchor.UpperCenter, new Vector3(0, -10, 0), -1, true, "Tutorial");
        GUILabelManager.instance.ShowHand(TutorialHandType.Point, new Vector3(-70, 0), badgeItem.transform, TutorialHandDirection.Right, "Tutorial");
        TutorialHighlighter.instance.AddHighlight(badgeItem.transform, tk2dBaseSprite.Anchor.MiddleCenter, 44, 44);



        // The handler removes itself, so only the first selection is stored in _selectedBadge.
        _pauseScreen.badgeCollectionGUI.BadgeSelected += HandleBadgeSelected;

        while (_selectedBadge == null)
        {
            yield return null;
        }
        TutorialHighlighter.instance.RemoveAllHighlights();
        GUILabelManager.instance.RemoveHand();
        // Badge input is turned off again once a badge has been chosen.
        _pauseScreen.badgeCollectionGUI.EnableInput(false, true, true);

        GUILabelManager.instance.ShowLabel(Language.Get("TUTORIAL_BADGE_3B", "TUTORIALS"), TextAnchor.UpperCenter, new Vector3(0, -10, 0), -1, true, "Tutorial");
        GUILabelManager.instance.ShowHand(TutorialHandType.Point, new Vector3(80, 170, 0), GUICamera.instance.pauseScreen.badgeCollectionGUI.speechBubble.transform, TutorialHandDirection.Down, "Tutorial");
        TutorialHighlighter.instance.AddHighlight(GUICamera.instance.pauseScreen.badgeCollectionGUI.speechBubble.transform, tk2dBaseSprite.Anchor.LowerLeft, 155.4577f, 108.1286f);

        while (true)
        {
            if (Input.GetMouseButton(0))
            {
                break;
            }

            yield return null;
        }

        TutorialHighlighter.instance.RemoveAllHighlights();
        GUILabelManager.instance.RemoveHand();


        GUILabelManager.instance.ShowLabel(Language.Get("TUTORIAL_BADGE_4", "TUTORIALS"), TextAnchor.UpperCenter, new Vector3(0, -10, 0), -1, true, "Tutorial");

        // Only panels whose character is listed in the chosen badge's canBeEquippedBy are
        // highlighted, get their first badge slot enabled, and are watched for an equip.
        len = _pauseScreen.characterStatsPanels.panels.Count;
        for (int i = 0; i < len; i++)
        {
            if (_selectedBadge.canBeEquippedBy.Contains(_pauseScreen.characterStatsPanels.panels[i].playerCharacter.character))
            {
                TutorialHighlighter.instance.AddHighlight(_pauseScreen.characterStatsPanels.panels[i].backingSprite.transform, tk2dBaseSprite.Anchor.LowerLeft, _pauseScreen.characterStatsPanels.panels[i].backingSprite.dimensions.x, _pauseScreen.characterStatsPanels.panels[i].backingSprite.dimensions.y);
                _pauseScreen.characterStatsPanels.panels[i].badgeSlot1.uiItem.enabled = true;
                _pauseScreen.characterStatsPanels.panels[i].playerCharacter.battleChar.badges.BadgeEquipped += HandleBadgeEquipped;
            }
        }

        while (!_isBadgeEquipped)
        {
            yield return null;
        }
        _pauseScreen.characterStatsPanels.EnableInput(false);
        // Unsubscribes from every panel, including those never subscribed; removing a handler that
        // is not attached does nothing for C# events.
        len = _pauseScreen.characterStatsPanels.panels.Count;
        for (int i = 0; i < len; i++)
        {
            _pauseScreen.characterStatsPanels.panels[i].playerCharacter.battleChar.badges.BadgeEquipped -= HandleBadgeEquipped;
        }

        // Leaves the equipped badge on screen for two seconds before the next label appears.
        yield return _gameController.StartCoroutine(IndependentTime.WaitForSeconds(2.0f));

        TutorialHighlighter.instance.RemoveAllHighlights();
        GUILabelManager.instance.ShowLabel(Language.Get("TUTORIAL_BADGE_5", "TUTORIALS"), TextAnchor.UpperCenter, new Vector3(0, -10, 0), -1, true, "Tutorial");

        while (true)
        {
            if (Input.GetMouseButton(0))
            {
                break;
            }

            yield return null;
        }

        GUILabelManager.instance.RemoveLabel(Language.Get("TUTORIAL_BADGE_5", "TUTORIALS"));

        GUILabelManager.instance.ShowLabel(Language.Get("TUTORIAL_BADGE_6", "TUTORIALS"), TextAnchor.LowerCenter, new Vector3(0, 10, 0), -1, false, "Tutorial");
        GUILabelManager.instance.ShowHand(TutorialHandType.Point, new Vector3(6, -70), _pauseScreen.resumeButton.transform, TutorialHandDirection.Up, "Tutorial");

        TutorialHighlighter.instance.AddHighlight(_pauseScreen.resumeButton.transform, tk2dBaseSprite.Anchor.MiddleCenter, 50, 38);

        // The resume button is enabled on its own, since pause screen input is still off.
        _pauseScreen.resumeButton.enabled = true;

        _pauseScreen.resumeButton.OnClick += HandleResumeClick;

        while (!_isResumeClicked)
        {
            yield return null;
        }

        GUILabelManager.instance.RemoveHand();
        GUILabelManager.instance.RemoveLabel(Language.Get("TUTORIAL_BADGE_6", "TUTORIALS"));
        TutorialHighlighter.instance.RemoveAllHighlights();
        TutorialHighlighter.instance.Hide();

        // Restores the input that was disabled after the pause screen opened.
        _pauseScreen.EnableInput(true);
        _pauseScreen.characterStatsPanels.EnableInput(true);
        _pauseScreen.badgeCollectionGUI.EnableInput(true, true, true);
    }

    /// <summary>
    /// Detaches before storing, so later selections do not replace the badge the tutorial is using.
    /// </summary>
    void HandleBadgeSelected(Badge badge)
    {
        _pauseScreen.badgeCollectionGUI.BadgeSelected -= HandleBadgeSelected;
        _selectedBadge = badge;
    }


    /// <summary>
    /// Any equip on a watched character counts, whatever the slot or badge.
    /// </summary>
    void HandleBadgeEquipped(int slot, Badge badge)
    {
        _isBadgeEquipped = true;
    }

    /// <summary>
    /// Detaches itself so the flag is set by the first click only.
    /// </summary>
    void HandleResumeClick()
    {
        _pauseScreen.resumeButton.OnClick -= HandleResumeClick;
        _isResumeClicked = true;
    }
}
