// Stand-in for 2D Toolkit's UI: tk2dUIItem (a touchable item raising down, up, click and release events, tapped by the
// host through SimulateClick or pressed by the host's pointer on its collider), tk2dUIToggleButton (flips on its item's
// click), tk2dUIMask and tk2dUITweenItem.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>A touchable UI item. The host taps it with SimulateClick, or presses it with its pointer.</summary>
public class tk2dUIItem : MonoBehaviour
{
	public event Action OnDown;
	public event Action OnUp;
	public event Action OnClick;
	public event Action OnRelease;
	public event Action<tk2dUIItem> OnDownUIItem;
	public event Action<tk2dUIItem> OnClickUIItem;

	/// <summary>A whole tap: raises down, up, click and release (each plain; down and click then with the item), only
	/// while the item is enabled and its object active in the hierarchy. An exception in a handler is logged and ends the
	/// tap.</summary>
	public void SimulateClick()
	{
		if (!enabled || !gameObject.activeInHierarchy) return;
		try
		{
			Raise(OnDown, OnDownUIItem);
			Raise(OnUp, null);
			Raise(OnClick, OnClickUIItem);
			Raise(OnRelease, null);
		}
		catch (Exception e) { Debug.LogException(e); }
	}

	void Raise(Action plain, Action<tk2dUIItem> withItem)
	{
		if (plain != null) plain();
		if (withItem != null) withItem(this);
	}

	static int _pressHandled, _releaseHandled;
	static tk2dUIItem _pressed;

	/// <summary>
	/// The host's pointer, as the UI manager passes it on, once a press: the press raises down on the nearest active,
	/// enabled item whose collider it lands on through a camera; its release raises up and click on that item when
	/// still over it, then release.
	/// </summary>
	void Update()
	{
		if (Input.GetMouseButtonDown(0) && _pressHandled != HostInput.presses)
		{
			_pressHandled = HostInput.presses;
			_pressed = Under().FirstOrDefault();
			if (_pressed != null) _pressed.Raise(_pressed.OnDown, _pressed.OnDownUIItem);
		}
		if (Input.GetMouseButtonUp(0) && _releaseHandled != HostInput.presses && _pressed != null)
		{
			_releaseHandled = HostInput.presses;
			tk2dUIItem item = _pressed;
			_pressed = null;
			if (Under().Contains(item))
			{
				item.Raise(item.OnUp, null);
				item.Raise(item.OnClick, item.OnClickUIItem);
			}
			item.Raise(item.OnRelease, null);
		}
	}

	/// <summary>The active, enabled items under the pointer, nearest the camera first.</summary>
	static IEnumerable<tk2dUIItem> Under()
	{
		var hits = new List<KeyValuePair<float, tk2dUIItem>>();
		foreach (Camera camera in Camera.allCameras)
		{
			Vector3 point = camera.ScreenToWorldPoint(Input.mousePosition);
			foreach (GameObject go in Engine.SceneObjects().Where(g => g.activeInHierarchy))
				foreach (tk2dUIItem item in go.GetComponents<tk2dUIItem>())
				{
					Collider2D collider = go.GetComponent<Collider2D>();
					if (item.enabled && (camera.cullingMask & (1 << go.layer)) != 0 && collider != null && collider.enabled && collider.Distance(point) <= 0)
						hits.Add(new KeyValuePair<float, tk2dUIItem>(go.transform.position.z - camera.transform.position.z, item));
				}
		}
		return hits.OrderBy(h => h.Key).Select(h => h.Value);
	}
}

/// <summary>An on/off button that flips when its item is clicked.</summary>
public class tk2dUIToggleButton : MonoBehaviour
{
	/// <summary>The item whose click flips the button (the one on this object when unset).</summary>
	public tk2dUIItem uiItem;
	[SerializeField] bool _isOn;
	tk2dUIItem _listened;

	/// <summary>Raised whenever IsOn changes.</summary>
	public event Action<tk2dUIToggleButton> OnToggle;

	public bool IsOn
	{
		get { return _isOn; }
		set
		{
			if (_isOn == value) return;
			_isOn = value;
			if (OnToggle != null) OnToggle(this);
		}
	}

	void OnEnable()
	{
		if (uiItem == null) uiItem = GetComponent<tk2dUIItem>();
		_listened = uiItem;
		if (_listened != null) _listened.OnClick += Flip;
	}

	void OnDisable()
	{
		if (!ReferenceEquals(_listened, null)) _listened.OnClick -= Flip;
		_listened = null;
	}

	void Flip() { IsOn = !IsOn; }
}

/// <summary>A masking rectangle of a size about an anchor point; Build would remake its mesh.</summary>
public class tk2dUIMask : MonoBehaviour
{
	public tk2dBaseSprite.Anchor anchor = tk2dBaseSprite.Anchor.MiddleCenter;
	public Vector2 size = new Vector2(1, 1);

	public void Build() { }
}

/// <summary>Scales its button while pressed; only its enabled state matters here.</summary>
public class tk2dUITweenItem : MonoBehaviour { }
