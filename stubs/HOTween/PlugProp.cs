// Stand-in for HOTween's value plug-ins: one named field or property of a target, found by reflection, whose value
// (float, double, int, Vector2, Vector3, Quaternion, Color or Rect) is interpolated component by component.
using System;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween.Plugins
{
	/// <summary>One tweened field or property: its start and end values and how to read and write it.</summary>
	internal sealed class PlugProp
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		readonly string _name;
		readonly object _value;
		readonly bool _relative;
		object _target;
		PropertyInfo _property;
		FieldInfo _field;
		Type _type;
		bool _isFrom;
		float[] _start, _end;

		internal PlugProp(string name, object value, bool relative)
		{
			_name = name;
			_value = value;
			_relative = relative;
		}

		/// <summary>A copy bound to a target's member, or null (with a warning) when it has none of a tweenable type.
		/// A From tween takes its end from the current value and is set to its start at once.</summary>
		internal PlugProp Bind(object target, bool isFrom)
		{
			var b = new PlugProp(_name, _value, _relative) { _target = target, _isFrom = isFrom };
			for (Type t = target == null ? null : target.GetType(); t != null && b._type == null; t = t.BaseType)
			{
				b._property = t.GetProperty(_name, Flags);
				if (b._property != null && b._property.CanRead && b._property.CanWrite) b._type = b._property.PropertyType;
				else if ((b._field = t.GetField(_name, Flags)) != null) { b._type = b._field.FieldType; b._property = null; }
				else b._property = null;
			}
			if (b._type == null || ToFloats(_value) == null || !IsTweenable(b._type))
			{
				Debug.LogWarning("HOTween: can't tween '" + _name + "' of " + target);
				return null;
			}
			if (isFrom)
			{
				b._end = b.Read();
				b._start = _relative ? Add(b._end, ToFloats(_value)) : ToFloats(_value);
				b.Write(b._start);
			}
			return b;
		}

		/// <summary>Takes the start (a To tween's current value) and the end, when the tween first plays.</summary>
		internal void Startup()
		{
			if (_isFrom) return;
			_start = Read();
			_end = _relative ? Add(_start, ToFloats(_value)) : ToFloats(_value);
			if (_type == typeof(Quaternion) && Dot(_start, _end) < 0) _end = Array.ConvertAll(_end, f => -f);
		}

		/// <summary>The distance between start and end, for speed-based tweens.</summary>
		internal float Distance()
		{
			float sum = 0;
			for (int i = 0; i < _start.Length; i++) sum += (At(_end, i) - _start[i]) * (At(_end, i) - _start[i]);
			return (float)Math.Sqrt(sum);
		}

		/// <summary>Sets the value at an eased fraction (which may overshoot 0..1) from start to end.</summary>
		internal void Apply(float t)
		{
			var v = new float[_start.Length];
			for (int i = 0; i < v.Length; i++) v[i] = _start[i] + (At(_end, i) - _start[i]) * t;
			Write(v);
		}

		float[] Read() { return ToFloats(_property != null ? _property.GetValue(_target, null) : _field.GetValue(_target)); }

		void Write(float[] f)
		{
			object v = FromFloats(_type, f);
			if (_property != null) _property.SetValue(_target, v, null);
			else _field.SetValue(_target, v);
		}

		static float At(float[] f, int i) { return i < f.Length ? f[i] : 0; }
		static float Dot(float[] a, float[] b) { float d = 0; for (int i = 0; i < a.Length; i++) d += a[i] * At(b, i); return d; }
		static float[] Add(float[] a, float[] b) { var r = new float[a.Length]; for (int i = 0; i < a.Length; i++) r[i] = a[i] + At(b, i); return r; }

		static bool IsTweenable(Type t)
		{
			return t == typeof(float) || t == typeof(double) || t == typeof(int) || t == typeof(Vector2) || t == typeof(Vector3)
				|| t == typeof(Quaternion) || t == typeof(Color) || t == typeof(Rect);
		}

		static float[] ToFloats(object v)
		{
			if (v is Vector2) { var a = (Vector2)v; return new[] { a.x, a.y }; }
			if (v is Vector3) { var a = (Vector3)v; return new[] { a.x, a.y, a.z }; }
			if (v is Quaternion) { var a = (Quaternion)v; return new[] { a.x, a.y, a.z, a.w }; }
			if (v is Color) { var a = (Color)v; return new[] { a.r, a.g, a.b, a.a }; }
			if (v is Rect) { var a = (Rect)v; return new[] { a.x, a.y, a.width, a.height }; }
			if (v is IConvertible && !(v is string)) return new[] { Convert.ToSingle(v) };
			return null;
		}

		static object FromFloats(Type t, float[] f)
		{
			if (t == typeof(Vector2)) return new Vector2(At(f, 0), At(f, 1));
			if (t == typeof(Vector3)) return new Vector3(At(f, 0), At(f, 1), At(f, 2));
			if (t == typeof(Color)) return new Color(At(f, 0), At(f, 1), At(f, 2), At(f, 3));
			if (t == typeof(Rect)) return new Rect(At(f, 0), At(f, 1), At(f, 2), At(f, 3));
			if (t == typeof(Quaternion))
			{
				float m = (float)Math.Sqrt(Dot(f, f));
				return m > 1e-6f ? new Quaternion(f[0] / m, f[1] / m, f[2] / m, f[3] / m) : Quaternion.identity;
			}
			if (t == typeof(int)) return (int)Math.Round(At(f, 0));
			if (t == typeof(double)) return (double)At(f, 0);
			return At(f, 0);
		}
	}
}
