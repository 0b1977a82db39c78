/*
 * Scans an array in order and returns the first element func accepts, or default(T), null or zero,
 * when none does.
 */
using System;


public static class ArrayExtensions
{
    public static T FindFirstOrDefault<T>(this T[] array, Func<T, bool> func)
    {
        int count = array.Length;
        for (int i = 0; i < count; ++i)
        {
            T t = array[i];
            if (func(t))
            {
                return t;
            }
        }
        return default (T);
    }
}
