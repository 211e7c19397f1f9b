using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	// Starts each test from a clean world: no objects, no saved data, quiet log.
	public static class TestGame
	{
		public static void Fresh()
		{
			Debug.Quiet = true;
			Host.Reset();
			PlayerPrefs.DeleteAll();
		}
	}
}
