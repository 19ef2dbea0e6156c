/*
 * Extension-method guards that check a condition and throw the caller's SOAException when it
 * fails. Every guard throws through AssertThrows, so the null-exception fallback applies to all of
 * them.
 */
using System;
using Ant.SOA.Core.Exceptions;
using Ant.SOA.Core.Enums;

namespace Ant.SOA.Core.Assert
{
    internal static class SOADebugger
    {
        public static void Assert<T>(this T target, Func<T, bool> conditionFunc, SOAException exception)
        {
            if (!conditionFunc(target))
            {
                AssertThrows(exception);
            }
        }

        private static void AssertThrows(SOAException exception)
        {
            // Throwing null would raise NullReferenceException, so a null argument is replaced by
            // a C4000 application-error SOAException.
            throw exception ?? new SOAException(ResponseCode.AppError.C4000, "抛出异常为null");
        }

        public static void Assert(this Func<bool> conditionFunc, SOAException exception)
        {
            if (!conditionFunc())
            {
                AssertThrows(exception);
            }
        }

        public static void AssertIsNull(this object target, SOAException exception)
        {
            if (target != null)
            {
                AssertThrows(exception);
            }
        }

        public static void AssertIsNotNull(this object target, SOAException exception)
        {
            if (target == null)
            {
                AssertThrows(exception);
            }
        }

        public static void AssertIsNotNullOrWhiteSpace(this string target, SOAException exception)
        {
            // Null, empty and whitespace-only strings such as "  " all fail this check.
            if (string.IsNullOrWhiteSpace(target))
            {
                AssertThrows(exception);
            }
        }
    }
}
