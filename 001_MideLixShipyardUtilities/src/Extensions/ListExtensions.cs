namespace MideLix.Shipyard.Utilities.Extensions
{
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// This static class provides custom methods for the List class.
	/// </summary>
	public static class ListExtensions
	{
		/// <summary>
		/// Returns a random item from the specified list.
		/// </summary>
		public static T RandomFromList<T>(this IList<T> list)
		{
			if (list.Count == 0)
			{
				throw new System.IndexOutOfRangeException("Cannot select a random item from an empty list!");
			}
			// The upper bound of the integer Range is exclusive, so indices run from 0 to Count -
			// 1.
			return list[Random.Range(0, list.Count)];
		}
	}
}
