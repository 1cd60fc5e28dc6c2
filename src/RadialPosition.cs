using UnityEngine;

/// <summary>
/// Places the transform on a circle around center. Angle is in degrees, measured clockwise from +y:
/// 0 is straight up and 90 is to the right. Only x and y are written; z keeps its current value.
/// </summary>
public class RadialPosition : MonoBehaviour {
    public bool useLocal = false; //determines if local or world position should be used relative to the transforms parent;
	private Vector3 _center;
	private float _radius;
	private float _angle;

	public void SetPosition(Vector3 newCenter, float newRadius, float newAngle) {
		//set the new props
		_center = newCenter;
		_radius = newRadius;
		_angle = newAngle;
		
		//update the position
		UpdatePosition();
	}
	
	private void UpdatePosition() {
		//grab local reference to the position
        Vector3 pos = useLocal ? transform.localPosition : transform.position;

		//calculate pixel perfect position
		pos.x = _center.x + Mathf.Round(_radius * Mathf.Sin(_angle * Mathf.Deg2Rad));
		// Each offset is rounded to a whole unit. With radius 10 and angle 30, x gets round(5) = 5
		// and y gets round(8.66) = 9.
		pos.y = _center.y + Mathf.Round(_radius * Mathf.Cos(_angle * Mathf.Deg2Rad));
		
		//update the transform
        if (useLocal) {
            transform.localPosition = pos;
        } else {
            transform.position = pos;
        }
	}
	
	/******PROPERTIES********/
	
	public Vector3 center {
		get { 
			return _center; 
		}
		set { 
			//don't update, if the new value is the same as the current value
			if (value == _center) { 
				return; 
			}
			
			_center = value; 
			UpdatePosition();
		}
	}

	public float radius {
		get { 
			return _radius; 
		}
		set { 
			//don't update, if the new value is the same as the current value
			if (value == _radius) { 
				return; 
			}
			
			_radius = value; 
			UpdatePosition();
		}
	}

	public float angle {
		get {
			return _angle;
		}
		set { 
			// Unlike center and radius, this setter has no equality check, so it always recomputes
			// the position.
			_angle = value; 
			UpdatePosition();
		}
	}
}
