// Stand-in for the engine's (UnityEngine's) Random: numbers from one generator whose seed the host sets, so runs repeat.
namespace UnityEngine
{
	public static class Random
	{
		static int _seed;
		static System.Random _rng = new System.Random(0);

		/// <summary>Setting the seed restarts the sequence.</summary>
		public static int seed
		{
			get { return _seed; }
			set { _seed = value; _rng = new System.Random(value); }
		}

		/// <summary>A number from 0 to 1, both included.</summary>
		public static float value { get { return (float)(_rng.Next() / (double)(int.MaxValue - 1)); } }

		/// <summary>An int from min (included) to max (excluded); min when the range is empty.</summary>
		public static int Range(int min, int max) { return max > min ? _rng.Next(min, max) : min; }

		/// <summary>A float from min to max, both included.</summary>
		public static float Range(float min, float max) { return min + (max - min) * value; }
	}
}
