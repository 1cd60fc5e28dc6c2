/*
 * Pages the camera across numScreens screens placed screenWidth apart from _firstScreenPosition,
 * to the right (Horizontal) or downward (Vertical), each shifted by its own offset. Update reads
 * mouse button 0: a press arms a gesture, movement past dragDistance along the style's axis starts
 * a drag that moves the camera with the pointer, and release picks the screen to settle on from a
 * recent flick or from how far the camera was dragged. On frames without button input the camera
 * eases toward homePosition, and on arrival after a drag it snaps there and raises ScreenSettled.
 * homePosition, homeMin and homeMax are shared by all of these and must be rebuilt by
 * UpdateHomePosition when the layout changes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public enum ScreenSwiperDragStyle
{
	Horizontal,
	Vertical
}

public class ScreenSwiper : MonoBehaviour 
{		
	/// <summary>
	/// Must be at least 1, since UpdateHomePosition reads _screenOffsets[numScreens - 1].
	/// </summary>
	public int numScreens = 1;
	/// <summary>
	/// World spacing between screens, used for both styles.
	/// </summary>
	public float screenWidth = 568;
	/// <summary>
	/// When false, a drag is clamped between homeMin and homeMax; when true the camera can go past
	/// the ends at a quarter of the pointer's speed.
	/// </summary>
	public bool elasticBounds = true;
	/// <summary>
	/// Pointer movement in pixels, scaled in Start, before a press becomes a drag.
	/// </summary>
	public float dragDistance = 5f;
	/// <summary>
	/// Movement over the last 0.2 s, in scaled pixels, above which a release counts as a flick.
	/// </summary>
	public float swipeDistance = 45f;
	/// <summary>
	/// Each frame the camera covers Time.deltaTime * smoothing of the remaining gap: at 60 fps
	/// about 0.18 of it.
	/// </summary>
	public float smoothing = 11.0f;
	
	[SerializeField]
	ScreenSwiperDragStyle _dragStyle;
	
	[SerializeField]
	Vector3 _firstScreenPosition = Vector3.zero;
	
	[SerializeField]
	int _curScreen;
	
	/// <summary>
	/// Padded with zeros in Awake to one entry per screen.
	/// </summary>
	[SerializeField]
	List<Vector3> _screenOffsets = new List<Vector3>();
	
	Vector3 homePosition;
	/// <summary>
	/// Camera coordinate along the axis at the first and last screens; in Vertical, homeMax lies
	/// below homeMin.
	/// </summary>
	float homeMin;
	float homeMax;
	
	bool _isMoving;
	/// <summary>
	/// Screen pixels per world unit, turning mouse deltas into camera movement.
	/// </summary>
	float scaleValue;
	
	Vector3 prevMousePosition;
	Vector3 curMousePosition;
	/// <summary>
	/// Before a drag, the total movement since the press; during a drag, the last frame's movement.
	/// </summary>
	Vector3 dragDiff;
	bool isDown;
	
	bool _isDragging;
	bool dragHorizontal;
	
	/// <summary>
	/// Per-frame drag deltas with their times in timestamps, kept in step for the flick test in
	/// Released.
	/// </summary>
	List<Vector3> points = new List<Vector3>();
	List<float> timestamps = new List<float>();
	float timeCount;
	
	bool _isEnabled = true;
	
	// -------------------------------------------------------------------------
	#region Public Properties
	
	public ScreenSwiperDragStyle dragStyle
	{
		set
		{		
			if (value == _dragStyle)
				return;
			
			_dragStyle = value;
			
		} //end set
		
		get
		{
			return _dragStyle;
		} //end get	
	} //end dragStyle
	
	public int curScreen
	{
		set
		{
			if (value == _curScreen)
				return;
			
			if (value < 0 || value >= numScreens)
			{
				Debug.LogException(new Exception("Screen index out of range"));
				return;
			}
			
			_curScreen = value;
			
			// Keeps the camera's z.
			Vector3 pos = camera.transform.position;
			
			if (_dragStyle == ScreenSwiperDragStyle.Horizontal)
			{
				pos.x = _firstScreenPosition.x + (screenWidth * _curScreen);
				pos.y = _firstScreenPosition.y;
			} 
			else
			{
				pos.x = _firstScreenPosition.x;
				pos.y = _firstScreenPosition.y - (screenWidth * _curScreen);
			}
			
			// Moves the camera at once with no easing, and leaves _isMoving unset, so no
			// ScreenSettled follows.
			camera.transform.position = homePosition = pos + _screenOffsets[_curScreen];
			
		} //end set
		
		get
		{
			return _curScreen;
		} //end get	
	} //end curScreen
	
	public bool isMoving
	{
		get
		{
			return _isMoving;
		}
	}
	
	public bool isDragging
	{
		get
		{
			return _isDragging;
		}
	}
	
	public bool isEnabled
	{
		set
		{
			if (value == _isEnabled)
				return;
			
			_isEnabled = value;
			
			// Ends a gesture in progress so the camera can ease back.
			if (!_isEnabled)
				Released();
		}
		
		get
		{
			return _isEnabled;
		}
	} //end isEnabled
	
	#endregion
	
	// -------------------------------------------------------------------------
	#region Events
	
	public event System.Action DragStarted;
	public event System.Action DragEnded;
	public event System.Action Tapped;
	public event Action<int> ScreenSettled;
	
	#endregion
	
	// -------------------------------------------------------------------------
	#region MonoBehaviour
	
	void Awake()
	{
		// Seeds both positions so the first frame's delta is zero.
		prevMousePosition = curMousePosition = Input.mousePosition;
		
		while (_screenOffsets.Count < numScreens)
		{
			_screenOffsets.Add(Vector3.zero);
		}
		
		UpdateHomePosition();
		camera.transform.position = homePosition;
	} //end Awake
			
	/// <summary>
	/// Call again after changing numScreens, screenWidth, the offsets or the first position.
	/// Example: first x 0, width 568, 3 screens, no offsets gives homeMin 0, homeMax 1136, and home
	/// x 568 for screen 1.
	/// </summary>
	public void UpdateHomePosition()
	{
		Vector3 pos = camera.transform.position;
		if (_dragStyle == ScreenSwiperDragStyle.Horizontal)
		{
			pos.x = _firstScreenPosition.x + (screenWidth * _curScreen);
			pos.y = _firstScreenPosition.y;
			
			homeMin = _firstScreenPosition.x + _screenOffsets[0].x;
			homeMax = _firstScreenPosition.x + (screenWidth * (numScreens - 1)) + _screenOffsets[numScreens-1].x;
		} 
		else
		{
			pos.x = _firstScreenPosition.x;
			pos.y = _firstScreenPosition.y - (screenWidth * _curScreen);
			
			homeMin = _firstScreenPosition.y + _screenOffsets[0].y;
			homeMax = _firstScreenPosition.y - (screenWidth * (numScreens - 1)) + _screenOffsets[numScreens-1].y;
		}
		
		homePosition = pos + _screenOffsets[_curScreen];
	}
	
	void Start()
	{
		// A camera 1136 pixels wide showing 568 units gives 2, so dragDistance 5 becomes 10 pixels
		// and swipeDistance 45 becomes 90.
		scaleValue = camera.pixelWidth / tk2dCamera.Instance.ScreenExtents.width;
		dragDistance *= scaleValue;
		swipeDistance *= scaleValue;
	} //end Start
	
	void Update()
	{	
		prevMousePosition = curMousePosition;
		curMousePosition = Input.mousePosition;
		
		if (_isEnabled && Input.GetMouseButtonDown(0))
		{
			dragDiff = Vector3.zero;
			isDown = true;
			
			points.Clear();
			timestamps.Clear();
		} //end mouse Down
		else if (_isEnabled && Input.GetMouseButton(0))
		{
			if (_isDragging)
			{
				dragDiff = curMousePosition - prevMousePosition;
				
				dragDiff.z = 0;
				
				if (_dragStyle == ScreenSwiperDragStyle.Horizontal)
				{
					dragDiff.y = 0;
				} 
				else
				{
					dragDiff.x = 0;
				}
				
				points.Add(dragDiff);
				timestamps.Add(Time.time);
				
				Vector3 pos = camera.transform.position;
				
				if (dragHorizontal)
				{
					float t = 1.0f;
					if (_curScreen == 0 && pos.x < homePosition.x)
					{
						t = 0.25f;
					}
					else if (_curScreen == numScreens - 1 && pos.x > homePosition.x)
					{
						t = 0.25f;
					}
					
					// The camera moves against the pointer: 20 pixels right at scaleValue 2 moves
					// it 10 units left.
					pos.x += -dragDiff.x/scaleValue * t;
					
					if (!elasticBounds)
						pos.x = Mathf.Clamp(pos.x, homeMin, homeMax);
				}
				else
				{
					float t = 1.0f;
					if (_curScreen == 0 && pos.y > homePosition.y)
					{
						t = 0.25f;
					}
					else if (_curScreen == numScreens - 1 && pos.y < homePosition.y)
					{
						t = 0.25f;
					}
					
					pos.y += -dragDiff.y/scaleValue * t;
					
					// Vertical screens run downward, so homeMax is the lower bound.
					if (!elasticBounds)
						pos.y = Mathf.Clamp(pos.y, homeMax, homeMin);
				}
				
				camera.transform.position = pos;
			}
			else if (isDown)
			{
				dragDiff += curMousePosition - prevMousePosition;
				
				float dX = Mathf.Abs(dragDiff.x);
				float dY = Mathf.Abs(dragDiff.y);
				
				switch (_dragStyle)
				{
				case ScreenSwiperDragStyle.Horizontal:
				// Only the style's axis is tested; the default case falls into Horizontal.
				default:
					
					if (dX > dragDistance)
					{
						_isDragging = true;
						_isMoving = true;
						dragHorizontal = true;
					}
					break;
					
				case ScreenSwiperDragStyle.Vertical:
					
					if (dY > dragDistance)
					{
						_isDragging = true;
						_isMoving = true;
						dragHorizontal = false;
					}
					break;
				}
				
				// Raised once, since from the next frame the dragging branch runs instead.
				if (_isDragging && DragStarted != null)
				{
					DragStarted();
				}
			}
		} //end mouse drag
		else if (_isEnabled && Input.GetMouseButtonUp(0))
		{
			if (!_isDragging && Tapped != null)
			{
				Tapped();
			}
			
			Released();
		} //end mouse Up
		else if (!V3Equal(camera.transform.position, homePosition))
		{
			camera.transform.position = Vector3.Lerp(camera.transform.position, homePosition, Time.deltaTime * smoothing);
		} //end smoothing
		else if (_isMoving)
		{
			_isMoving = false;
			
			camera.transform.position = homePosition;
			
			if (ScreenSettled != null)
			{
				ScreenSettled(_curScreen);
			}
		} //end moving finished
		
	} //end Update
	
	#endregion
	
	// -------------------------------------------------------------------------
	#region Logic
	
	void Released()
	{
		if (_isDragging)
		{
			dragDiff = curMousePosition - prevMousePosition;
			
			dragDiff.z = 0;
			
			if (_dragStyle == ScreenSwiperDragStyle.Horizontal)
			{
				dragDiff.y = 0;
			} 
			else
			{
				dragDiff.x = 0;
			}
			
			points.Add(dragDiff);
			timestamps.Add(Time.time);
			
			// Sums the deltas of the last 0.2 s, newest first, stopping at the first older sample.
			float timeDiff = Time.time - 0.2f;
			
			Vector3 dragVec = new Vector3();
			
			for (int i = points.Count - 1; i >= 0; i--)
			{
				if (timestamps[i] < timeDiff)
					break;
				
				dragVec += points[i];
			}
			
			if (dragHorizontal)
			{
				// A flick moves to the neighbour in the direction the camera was dragged, only if
				// the camera already sits past home on that side; a rightward flick goes back a
				// screen.
				if (dragVec.magnitude > swipeDistance) 
				{				
					if (_curScreen > 0 && dragVec.x > 0)
					{
						if (camera.transform.position.x < homePosition.x)
						{
							_curScreen--;
							homePosition.x = _firstScreenPosition.x + (screenWidth * _curScreen) + _screenOffsets[_curScreen].x;
						}
					}
					else if (_curScreen < numScreens - 1 && dragVec.x < 0)
					{
						if (camera.transform.position.x > homePosition.x)
						{
							_curScreen++;
							homePosition.x = _firstScreenPosition.x + (screenWidth * _curScreen) + _screenOffsets[_curScreen].x;
						}
					}
				} 
				else
				{
					if (_curScreen < numScreens - 1 && camera.transform.position.x > homePosition.x)
					{
						if (camera.transform.position.x - homePosition.x > (screenWidth * 0.5f))
						{
							_curScreen++;
							homePosition.x = _firstScreenPosition.x + (screenWidth * _curScreen) + _screenOffsets[_curScreen].x;
						}
					}
					else if (_curScreen > 0 && camera.transform.position.x < homePosition.x)
					{
						if (homePosition.x - camera.transform.position.x > (screenWidth * 0.5f))
						{
							_curScreen--;
							homePosition.x = _firstScreenPosition.x + (screenWidth * _curScreen) + _screenOffsets[_curScreen].x;
						}
					}
				}
			} 
			else
			{
				if (dragVec.magnitude > swipeDistance) 
				{				
					// Dragging downward raises the camera toward the earlier, higher screen.
					if (_curScreen > 0 && dragVec.y < 0)
					{
						if (camera.transform.position.y > homePosition.y)
						{
							_curScreen--;
							homePosition.y = _firstScreenPosition.y - (screenWidth * _curScreen) + _screenOffsets[_curScreen].y;
						}
					}
					else if (_curScreen < numScreens - 1 && dragVec.y > 0)
					{
						if (camera.transform.position.y < homePosition.y)
						{
							_curScreen++;
							homePosition.y = _firstScreenPosition.y - (screenWidth * _curScreen) + _screenOffsets[_curScreen].y;
						}
					}
				} 
				else
				{
					if (_curScreen < numScreens - 1 && camera.transform.position.y < homePosition.y)
					{
						if (homePosition.y - camera.transform.position.y > (screenWidth * 0.5f))
						{
							_curScreen++;
							homePosition.y = _firstScreenPosition.y - (screenWidth * _curScreen) + _screenOffsets[_curScreen].y;
						}
					}
					else if (_curScreen > 0 && camera.transform.position.y > homePosition.y)
					{
						if (camera.transform.position.y - homePosition.y > (screenWidth * 0.5f))
						{
							_curScreen--;
							homePosition.y = _firstScreenPosition.y - (screenWidth * _curScreen) + _screenOffsets[_curScreen].y;
						}
					}
				}
			}
			
			// _isMoving stays set, so Update eases to the new home and raises ScreenSettled.
			_isDragging = false;
			
			if (DragEnded != null)
			{
				DragEnded();
			}
		} 
		
		isDown = false;
	} //end Released
	
	#endregion
	
	// -------------------------------------------------------------------------
	#region Util Method
	
	private static bool V3Equal(Vector3 a, Vector3 b)
	{
		return Vector3.SqrMagnitude(a - b) < 0.0001;
	}
	#endregion
} //end ScreenSwiper
