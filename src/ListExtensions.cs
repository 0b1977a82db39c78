/*
 * List helpers: an in-order search that returns the first match or default(T), and an in-place
 * swap, where equal indices change nothing.
 */
using System;
using System.Collections.Generic;


public static class ListExtensions
{
    public static T FindFirstOrDefault<T>(this List<T> list, Func<T, bool> func)
    {
        int count = list.Count;
        for (int i = 0; i < count; ++i)
        {
            T t = list[i];
            if (func(t))
            {
                return t;
            }
        }
        return default (T);
    }

    public static void Swap<T>(this List<T> list, int indexA, int indexB)
    {
        T tmp = list[indexA];
        list[indexA] = list[indexB];
        list[indexB] = tmp;
    }
}
