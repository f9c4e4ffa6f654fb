namespace MideLix.Shipyard.Utilities.Extensions
{
    using UnityEngine;

	/// <summary>
	/// This static class provides custom methods for commonly used Random methods.
	/// </summary>
	public static class RandomExtensions
	{
		/// <summary>
		/// Returns a random bool value.
		/// </summary>
		public static bool OneOrAnother()
		{
			int value = Random.Range(0, 2);
			// Maps 0 to -1 and 1 to 1, so each result has a 50% chance.
			value = value * 2 - 1;
			return value == 1;
		}
    }
}
