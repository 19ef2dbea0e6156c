/*
 * Compares strings case-insensitively by ordinal rules and treats null, empty and whitespace-only
 * strings as equal to one another; GetHashCode gives 0 for all of them, so hashing agrees with
 * Equals.
 */
using System;
using System.Collections.Generic;

namespace Ant.SOA.Core.Utility
{
    internal class StringCompare : IEqualityComparer<string>
    {
        public bool Equals(string x, string y)
        {
            if (string.IsNullOrWhiteSpace(x) && string.IsNullOrWhiteSpace(y))
            {
                return true;
            }

            if (x == null)
                return false;
            else
                return x.Equals(y, StringComparison.OrdinalIgnoreCase);
        }

        public int GetHashCode(string obj)
        {
            if (string.IsNullOrWhiteSpace(obj)) return 0;

            return StringComparer.OrdinalIgnoreCase.GetHashCode(obj);
        }
    }
}
