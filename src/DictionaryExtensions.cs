/*
 * Adds an int value to a string dictionary as its ToString text.
 */
using System.Collections.Generic;


public static class DictionaryExtensions
{
    public static void Add(this Dictionary<string, string> dic, string key, int val)
    {
        dic.Add(key, val.ToString());
    }
}
