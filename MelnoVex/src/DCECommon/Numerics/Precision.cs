/*
 * Extension helpers for comparing floating-point values within a tolerance, and for picking the
 * maximum or minimum element of a sequence. In the picking helpers, a later element replaces the
 * current pick only when it beats it by more than a given precision, so near-ties resolve to the
 * earliest element.
 */
using System;
using System.Collections.Generic;

namespace DCECommon.Numerics
{
    public static class Precision
    {
        public const float FLOAT_EPSILON = 5.9604645e-08f;
        public const double DOUBLE_EPSILON = 1.1102230246251565E-16;

        public static Boolean AlmostEquals(this Double a, Double b, Double epsilon = DOUBLE_EPSILON)
        {
            // The exact-equality check runs first so that equal infinities still match, because
            // their difference is NaN and would fail the tolerance test.
            if (a == b)
            {
                return true;
            }
            return Math.Abs(a - b) < epsilon;
        }

        public static Boolean AlmostEquals(this Single a, Single b, Single epsilon = FLOAT_EPSILON)
        {
            if (a == b)
            {
                return true;
            }
            return Math.Abs(a - b) < epsilon;
        }

        /// <summary>
        /// The comparison is strict, so a value exactly equal to the tolerance (1e-9 by default)
        /// does not count as zero.
        /// </summary>
        public static Boolean IsZero(this Double doubleValue, Double tolerance = 1e-9)
        {
            return Math.Abs(doubleValue) < tolerance;
        }

        public static Boolean IsEqual(this Double value, Double valueForCompare, Double tolerance = 1.0E-3)
        {
            return Math.Abs(value - valueForCompare) < tolerance;
        }

        /// <summary>
        /// Finds the first element in the container that maximizes the valuingFoo. It prioritize previous elements with maximum value, as they are lower than valuingFoo precission. 
        /// </summary>
        public static T MaxByWithPrecision<T>(this IEnumerable<T> container, Func<T, double> valuingFoo,
            double precission)
        {
            using var enumerator = container.GetEnumerator();

            // An empty sequence returns default(T) without ever calling valuingFoo.
            if (!enumerator.MoveNext())
                return default(T);

            var maxItem = enumerator.Current;
            var maxValue = valuingFoo(maxItem);

            while (enumerator.MoveNext())
            {
                var item = enumerator.Current;
                var value = valuingFoo(item);

                // Each item is compared with the current maximum, not with the first element. With
                // values 5, 5.0005 and 6 and a precision of 0.001, 5 is kept over 5.0005, then 6
                // replaces it because 6 - 5 > 0.001.
                if (value - maxValue > precission)
                {
                    maxValue = value;
                    maxItem = item;
                }
            }

            return maxItem;
        }

        /// <summary>
        /// Finds the first element in the container that minimizes the valuingFoo. It prioritize previous elements with minimum value, as they are lower than valuingFoo precission. 
        /// </summary>
        public static T MinByWithPrecision<T>(this IEnumerable<T> container, Func<T, double> valuingFoo,
            double precission)
        {
            using var enumerator = container.GetEnumerator();

            if (!enumerator.MoveNext())
                return default(T);

            var minItem = enumerator.Current;
            var minValue = valuingFoo(minItem);

            while (enumerator.MoveNext())
            {
                var item = enumerator.Current;
                var value = valuingFoo(item);

                // This mirrors the maximum case: a later item wins only when it is lower than the
                // current minimum by more than precission.
                if (minValue - value > precission)
                {
                    minValue = value;
                    minItem = item;
                }
            }

            return minItem;
        }
    }
}
