// Engine stand-in: Unity's Random, seedable, backed by System.Random.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static System.Random _rng = new System.Random();

		/// <summary>
		/// Seeding restarts System.Random, so a given seed yields a different sequence from Unity's
		/// own generator.
		/// </summary>
		public static int seed
		{
			set { _rng = new System.Random(value); }
		}

		public static float value
		{
			get { return (float)(_rng.Next(0, 16777217) / 16777216.0); }
		}

		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		public static int Range(int min, int max)
		{
			if (min < max)
			{
				return (int)(min + _rng.NextInt64((long)max - min));
			}
			if (min > max)
			{
				return (int)(min - _rng.NextInt64((long)min - max));
			}
			return min;
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				double angle = _rng.NextDouble() * 2.0 * Math.PI;
				double radius = Math.Sqrt(_rng.NextDouble());
				return new Vector2((float)(radius * Math.Cos(angle)), (float)(radius * Math.Sin(angle)));
			}
		}
	}
}
