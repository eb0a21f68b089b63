/*
 * Extension and helper methods for sequences and strings. Permute builds orderings recursively: it
 * drops one item by position, permutes the rest, then puts the dropped item in front. StringUtils
 * joins argument arrays into one string and appends lines to text only when that text is not
 * already present.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace RALNOZA.QSPR
{
    /// <summary>
    /// Returns every ordering of the items. Union removes duplicates, so repeated values give
    /// shorter sequences, and an empty input gives no orderings. Three items give 3! = 6
    /// orderings.
    /// </summary>
    public static class Permutation
    {
        public static IEnumerable<IEnumerable<T>>
            Permute<T>(this IEnumerable<T> list) {
                // Base case: a single item has one ordering. Count() walks the sequence again at
                // every level of recursion.
                if(list.Count()==1) 
                    return new List<IEnumerable<T>> { list };
        
                    // For [a,b,c], item a at index 0 permutes [b,c] into [b,c] and [c,b], giving
                    // [a,b,c] and [a,c,b]. Items are filtered by position j, not by value.
                    return list.Select((item, i) =>
                Permute(list.Where((other, j) => j != i))
                .Select(rest => (new List<T> { item }).Union(rest))).SelectMany(orderings => orderings);
        }
    }

    public static class StringUtils
    {
        public static string ConvertTostring(string[] command)
        {
            try
            {
                String returnValue = "";
                for (int i = 0; i < command.Length; i++)
                {
                    // Every element is followed by one space, so ["a","b"] gives "a b " with a
                    // trailing space. A null array throws, and the exception is logged and
                    // rethrown.
                    returnValue = returnValue + command[i] + " ";
                }
                return returnValue;
            }
            catch (Exception e)
            {
                Console.WriteLine("Parser.Parser.ConvertTostring(string []) causing exception");
                throw e;
            }
        }

        public static string AppendUniqueString(this string existing, string textToAppend)
        {
            if (!string.IsNullOrWhiteSpace(textToAppend))
            {
                if (existing == null)
                    existing = string.Empty;
                // Contains matches substrings, so appending "log" to "catalog" leaves the text
                // unchanged.
                if (existing.Contains(textToAppend)) return existing;

                // The separator is added only when the existing text is not blank: null plus "y"
                // gives "y", and "x" plus "y" gives "x\r\ny".
                existing += (!string.IsNullOrWhiteSpace(existing) ? "\r\n" : "") + textToAppend;
            }
            return existing;

        }
    }


}
