/*
 * String extension methods that treat a null receiver as a normal input and return a fixed value
 * instead of throwing. The search helpers compare without regard to case.
 */
using System;

namespace UPDATEFW
{
    public static class StringExtensions
    {
        /// <summary>
        /// Counts runs of text between single spaces, so "a  b" gives 2. Tabs and newlines are not
        /// separators. A null string gives -1, which is distinct from the 0 returned for "".
        /// </summary>
        public static int WordCount(this string str)
        {
            if (str == null)
            {
                return -1;
            }
            return str.SplitRemoveEmptyEntries(' ').Length;
        }

        /// <summary>
        /// Ordinal case-insensitive comparison. A null receiver always gives false, even when
        /// strToCompare is also null.
        /// </summary>
        public static bool IgnoreCaseEquals(this string str, string strToCompare)
        {
            if (str == null)
            {
                return false;
            }
            bool result = str.Equals(strToCompare, StringComparison.OrdinalIgnoreCase);
            return result;
        }


        /// <summary>
        /// Uses invariant-culture case folding, unlike the ordinal comparison in IgnoreCaseEquals,
        /// so the two can disagree on some non-ASCII text.
        /// </summary>
        public static int IgnoreCaseIndexOf(this string str, string strToSearch)
        {
            if (str == null)
            {
                return -1;
            }
            return str.IndexOf(strToSearch, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// A null string gives an empty array instead of throwing. Consecutive separators produce
        /// no empty items.
        /// </summary>
        public static string[] SplitRemoveEmptyEntries(this string str, params char[] separators)
        {
            if (str == null)
            {
                return new string[0];
            }
            return str.Split(separators, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// True only if every keyword occurs somewhere in str. An empty keyword array therefore
        /// gives true, and the loop checks every keyword even after a miss.
        /// </summary>
        public static bool IgnoreCaseContains(this string str, string[] strToSearch)
        {
            if (str == null)
            {
                return false;
            }
            bool result = true;
            foreach (string strKeyWord in strToSearch)
            {
                if (IgnoreCaseIndexOf(str, strKeyWord) < 0)
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// True when strToSearch occurs anywhere in str, ignoring case.
        /// </summary>
        public static bool IgnoreCaseContains(this string str, string strToSearch)
        {
            if (str == null)
            {
                return false;
            }
            if (IgnoreCaseIndexOf(str, strToSearch) >= 0)
            {
                return true;
            }
            return false;
        }

    }

}
