/*
 * Extension returning a uniformly random element of a list, or default (null for reference types)
 * when the list is empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MideLix.VOTOV.Helpers
{
    public static class ListExtensions
    {
        public static T RandomFromList<T>(this IList<T> list)
        {
            if (list.Count == 0) return default;

            return list[Random.Range(0, list.Count)];
        }
    }
}
