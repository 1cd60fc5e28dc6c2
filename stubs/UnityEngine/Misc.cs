// Stand-in for smaller parts of the engine (UnityEngine): physics bodies, particle systems, full-screen movies, text
// anchors and the attribute of renamed serialized fields.
using System;

namespace UnityEngine
{
	public partial class Rigidbody : Component
	{
		/// <summary>Kept as set; nothing moves the body.</summary>
		public Vector3 velocity { get; set; }
	}

	public partial class ParticleSystem : Component
	{
		[SerializeField] bool _playing, _enableEmission = true;
		[SerializeField] float _emissionEnd = float.NegativeInfinity;

		/// <summary>How long a particle lives, in seconds (after emission stops, particles are left for this long).</summary>
		public float startLifetime { get; set; } = 1;

		/// <summary>Whether new particles come out while playing.</summary>
		public bool enableEmission
		{
			get { return _enableEmission; }
			set
			{
				if (_enableEmission && !value && _playing) _emissionEnd = Time.time;
				_enableEmission = value;
			}
		}

		/// <summary>1 while emitting (a stand-in count), until the last particles die after emission stops, else 0.</summary>
		public int particleCount { get { return _playing && _enableEmission || Time.time < _emissionEnd + startLifetime ? 1 : 0; } }

		/// <summary>Plays this system and, with children, the systems below it.</summary>
		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem ps in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }) ps._playing = true;
		}

		public void Stop(bool withChildren = true)
		{
			foreach (ParticleSystem ps in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this })
			{
				if (ps._playing && ps._enableEmission) ps._emissionEnd = Time.time;
				ps._playing = false;
			}
		}
	}

	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
	public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

	public static class Handheld
	{
		/// <summary>Prints the movie's name instead of playing it.</summary>
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			Debug.Log("Movie: " + path);
			return true;
		}
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}

namespace UnityEngine.Serialization
{
	/// <summary>Names the field's former name in saved data; nothing to do here.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class FormerlySerializedAs : Attribute
	{
		public FormerlySerializedAs(string oldName) { }
	}
}
