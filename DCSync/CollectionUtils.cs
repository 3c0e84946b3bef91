using System;
using System.Collections.Generic;
using System.Linq;

internal static class CollectionUtils
{
    /// <summary>
    /// Equal as multisets: same items, same counts, any order, so [a, a, b] matches [b, a, a] but
    /// not [a, b, b].
    /// </summary>
    internal static bool AreEquivalent<T>(List<T> list1, List<T> list2)
    {
        if (list1 == null || list2 == null)
            return (list1 == list2);

        if (list1.Count != list2.Count)
            return false;

        #region Declaracion de locales
        var cnt = new Dictionary<T, int>();
        #endregion

        foreach (var s in list1)
        {
            if (cnt.ContainsKey(s))
                cnt[s]++;
            else
                cnt.Add(s, 1);
        }
        foreach (var s in list2)
        {
            if (!cnt.ContainsKey(s) || cnt[s] == 0)
                return false;
            cnt[s]--;
        }
        return true;
    }

    /// <summary>
    /// An empty string counts as digits only; null does not.
    /// </summary>
    public static bool IsDigitsOnly(string str)
    {
        if (str != null)
        {
            foreach (var c in str)
            {
                if (!Char.IsDigit(c))
                    return false;
            }
            return true;
        }
        return false;
    }
}
