using UnityEngine;

/// <summary>
/// An After Effects animation controller whose clips are 2D Toolkit animations (AEAnimationTk2d).
/// The sorting, facing, depth factor, tint and colour set on it are kept here and given to every
/// clip's animation, so a clip that starts playing looks like the one before it.
/// </summary>
public class AEAnimationControllerTk2d : AEAnimationController
{

#region Fields

	[SerializeField]
	private int _sortingOrder;
	[SerializeField]
	private string _sortingLayer = "Character";
	[SerializeField]
	private bool _flipH;
	[SerializeField]
	private float _zIndexFactor = 1f;
	[SerializeField]
	private Color _tintColor = new Color(1f, 1f, 1f, 0f);
	[SerializeField]
	private Color _color = Color.white;

#endregion

#region Properties

	/// <summary>
	/// The animation of the clip playing now, or null before a clip has played.
	/// </summary>
	public AEAnimationTk2d currentAnim
	{
		get
		{
			return currentClip != null ? currentClip.anim as AEAnimationTk2d : null;
		}
	}

	public int sortingOrder
	{
		get
		{
			return _sortingOrder;
		}
		set
		{
			_sortingOrder = value;
			ForEachAnim(a => a.UpdateSortingOrder(value));
		}
	}

	public string sortingLayer
	{
		get
		{
			return _sortingLayer;
		}
		set
		{
			_sortingLayer = value;
			ForEachAnim(a => a.UpdateSortingLayer(value));
		}
	}

	/// <summary>
	/// Mirrors every clip (they are drawn facing right). Like the animations, flipping reverses
	/// the sign of zIndexFactor, so a negative factor means the controller faces left.
	/// </summary>
	public bool flipH
	{
		get
		{
			return _flipH;
		}
		set
		{
			if (value == _flipH)
			{
				return;
			}
			_flipH = value;
			_zIndexFactor = -_zIndexFactor;
			ApplyAll();
		}
	}

	public float zIndexFactor
	{
		get
		{
			return _zIndexFactor;
		}
		set
		{
			_zIndexFactor = value;
			ApplyAll();
		}
	}

	/// <summary>
	/// A colour laid over the sprites; its alpha is how much (0 shows the original material).
	/// </summary>
	public Color tintColor
	{
		get
		{
			return _tintColor;
		}
		set
		{
			_tintColor = value;
			ForEachAnim(a => a.SetTintColor(value));
		}
	}

	/// <summary>
	/// The sprites' colour; its alpha fades the character.
	/// </summary>
	public Color color
	{
		get
		{
			return _color;
		}
		set
		{
			_color = value;
			ForEachAnim(a => a.color = value);
		}
	}

#endregion

#region Custom Methods

	protected override void Awake()
	{
		base.Awake();
		ApplyAll();
		ForEachAnim(a => a.UpdateSortingOrder(_sortingOrder));
		ForEachAnim(a => a.UpdateSortingLayer(_sortingLayer));
	}

	/// <summary>
	/// Sets the tint colour (see tintColor).
	/// </summary>
	public void SetTintColor(Color newColor)
	{
		tintColor = newColor;
	}

	/// <summary>
	/// Drops the tint, putting the sprites' own material back.
	/// </summary>
	public void UseOriginalMaterial()
	{
		tintColor = new Color(_tintColor.r, _tintColor.g, _tintColor.b, 0f);
	}

	private void ApplyAll()
	{
		ForEachAnim(a =>
		{
			if (a.flipH != _flipH)
			{
				a.flipH = _flipH;
			}
			a.zIndexFactor = _zIndexFactor;
			a.color = _color;
		});
	}

	private void ForEachAnim(System.Action<AEAnimationTk2d> action)
	{
		for (int i = 0; i < clips.Count; i++)
		{
			AEAnimationTk2d anim = clips[i].anim as AEAnimationTk2d;
			if (anim != null)
			{
				action(anim);
			}
		}
	}

#endregion

}
