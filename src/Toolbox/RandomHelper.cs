/*
 * Random picks built on UnityEngine.Random. All array and list overloads pass down to the
 * start-and-count forms. Those draw an index in [start, start + count), since the integer Range
 * excludes its upper bound.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Toolbox
{
    public static class RandomHelper
    {
        public static bool RandomBool()
        {
            // Random.value lies in [0, 1], so values below 0.5 give true.
            return UnityEngine.Random.value < 0.5F;
        }

        public static T RandomValue<T>(params T[] p)
        {
            return RandomElement(p);
        }

        /// <summary>
        /// Works as an extension on arrays. RandomValue passes its params array here, so
        /// RandomValue(1, 2, 3) picks one of the three.
        /// </summary>
        public static T RandomElement<T>(this T[] p)
        {
            return RandomElement(p, p.Length);
        }

        public static T RandomElement<T>(T[] p, int count)
        {
            return RandomElement(p, 0, count);
        }

        public static T RandomElement<T>(T[] p, int start, int count)
        {
            // With count 0, Range(start, start) returns start, so p[start] is read. An empty array
            // therefore throws IndexOutOfRangeException.
            int index = UnityEngine.Random.Range(start, start + count);
            return p[index];
        }

        public static T RandomElement<T>(List<T> list)
        {
            return RandomElement(list, list.Count);
        }

        public static T RandomElement<T>(List<T> list, int count)
        {
            return RandomElement(list, 0, count);
        }

        public static T RandomElement<T>(List<T> list, int start, int count)
        {
            int index = UnityEngine.Random.Range(start, start + count);
            return list[index];
        }
    }
}
