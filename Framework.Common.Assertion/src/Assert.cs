using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Framework.Common.Assertion
{
    /// <summary>
    /// Defines a set of common assertions used throughout the framework.
    /// 
    /// Overview: Each method in this class tests for some condition.  If the 
    /// condition is true, the method returns normally.  If the condition is
    /// not true, the method throws an exception.
    /// </summary>
    public static partial class Assert
    {
        /// <summary>
        /// Asserts that the condition is true. Throws an exception if the condition is false.
        /// </summary>
        /// <param name="argumentName">The name of the argument.</param>
        /// <param name="actual">The actual value (should be true).</param>
        public static void True(string argumentName, bool actual)
        {
            // Passing string.Empty means only the fixed text appears in the exception. Every
            // overload without a message delegates in the same way, so a change in wording needs
            // to be made only in the overload that takes a message.
            Assert.True(argumentName, actual, string.Empty);
        }

        /// <summary>
        /// Asserts that the condition is true. Throws an exception if the condition is false.
        /// </summary>
        /// <param name="argumentName">The name of the argument.</param>
        /// <param name="actual">The actual value (should be true).</param>
        /// <param name="message">The message to include in the exception when condition is false.  The message is shown in test results.</param>
        public static void True(string argumentName, bool actual, string message)
        {
            // The caller's message is appended after "expected true." with no separator, so it
            // should begin with a space.
            if (!actual)
            {
                // The parameter name given to the exception is always the literal "actual";
                // argumentName appears only in the message text.
                throw new ArgumentException("[True] " + "\"" + argumentName + "\" is false, expected true." + message, "actual");
            }
        }

        /// <summary>
        /// Asserts that the condition is false. Throws an exception if the condition is true.
        /// </summary>
        /// <param name="argumentName">The name of the argument.</param>
        /// <param name="actual">The actual value (should be false).</param>
        public static void False(string argumentName, bool actual)
        {
            // Delegates with an empty message so the wording is defined in one place.
            Assert.False(argumentName, actual, string.Empty);
        }

        /// <summary>
        /// Asserts that the condition is false. Throws an exception if the condition is true.
        /// </summary>
        /// <param name="argumentName">The name of the argument.</param>
        /// <param name="actual">The actual value (should be false).</param>
        /// <param name="message">The message to include in the exception when condition is true.  The message is shown in test results.</param>
        public static void False(string argumentName, bool actual, string message)
        {
            // The caller's message is appended after "expected false." with no separator, so it
            // should begin with a space.
            if (actual)
            {
                // As in True, the exception's parameter name is always "actual", not argumentName.
                throw new ArgumentException("[False] " + "\"" + argumentName + "\" is true, expected false." + message, "actual");
            }
        }

        /// <summary>
        /// Asserts that two values are equal. Throws an exception if they are not equal.
        /// </summary>
        /// <param name="argumentName">The name of the argument.</param>
        /// <param name="actual">The actual value.</param>
        /// <param name="expected">The expected value.</param>
        public static void Equal<T>(string argumentName, T actual, T expected)
        {
            // The type argument is stated explicitly, so both values are compared as the same T
            // and no other overload is picked.
            Assert.Equal<T>(argumentName, actual, expected, string.Empty);
        }

        /// <summary>
        /// Asserts that two values are equal. Throws an exception if they are not equal.
        /// </summary>
        /// <param name="argumentName">The name of the argument.</param>
        /// <param name="actual">The actual value.</param>
        /// <param name="expected">The expected value.</param>
        /// <param name="message">The message to include in the exception when actual is not expected.  The message is shown in test results.</param>
        public static void Equal<T>(string argumentName, T actual, T expected, string message)
        {
            // object.Equals returns true when both values are null and false when only one is
            // null, so a null on either side never throws NullReferenceException here. Otherwise
            // it calls the Equals override of actual, so a type without an override is compared by
            // reference. Value types are boxed before the call. For double and float, Equals
            // treats NaN as equal to NaN, unlike the == operator, so Equal(name, double.NaN,
            // double.NaN) passes.
            if (!object.Equals(actual, expected))
            {
                // The caller's message is appended straight after the period with no separator, so
                // callers should begin it with a space. The parameter name given to the exception
                // is always the literal "actual"; argumentName appears only inside the message
                // text. A null actual or expected is formatted as an empty string by
                // string.Format.
                throw new ArgumentException(
                    string.Format("[Equal] \"{0}\" with actual value:\"{1}\" is expected to be equal to \"{2}\".{3}", argumentName, actual, expected, message), "actual");
            }
        }

        /// <summary>
        /// Asserts that two values are not equal. Throws an exception if they are equal.
        /// </summary>
        /// <param name="argumentName">The name of the argument.</param>
        /// <param name="actual">The actual value.</param>
        /// <param name="notExpected">The actual value is expected to be different from this value.</param>
        public static void NotEqual<T>(string argumentName, T actual, T notExpected)
        {
            // Delegates with an empty message; equality follows the same object.Equals rules as
            // Equal.
            Assert.NotEqual<T>(argumentName, actual, notExpected, string.Empty);
        }

        /// <summary>
        /// Asserts that two values are not equal. Throws an exception if they are equal.
        /// </summary>
        /// <param name="argumentName">The name of the argument.</param>
        /// <param name="actual">The actual value.</param>
        /// <param name="notExpected">The actual value is expected to be different from this value.</param>
        /// <param name="message">The message to include in the exception when actual is equal to notExpected.  The message is shown in test results.</param>
        public static void NotEqual<T>(string argumentName, T actual, T notExpected, string message)
        {
            // object.Equals gives the same results here as in Equal, so two nulls count as equal
            // and throw, and NaN compared with NaN also throws.
            if (object.Equals(actual, notExpected))
            {
                throw new ArgumentException(
                    string.Format("[NotEqual] \"{0}\" with actual value:\"{1}\" is expected to be not equal to \"{2}\".{3}", argumentName, actual, notExpected, message), "actual");
            }
        }

        /// <summary>
        /// Asserts that the object is null. Throws an exception if it is not null.
        /// </summary>
        /// <param name="argumentName">The name of the argument.</param>
        /// <param name="actual">The argument that is expected to equal null.</param>
        public static void Null<T>(string argumentName, T actual)
        {
            // Delegates with an empty message; the same value-type rule as in the overload with a
            // message applies.
            Assert.Null<T>(argumentName, actual, string.Empty);
        }

        /// <summary>
        /// Asserts that the object is null. Throws an exception if it is not null.
        /// </summary>
        /// <param name="argumentName">The name of the argument.</param>
        /// <param name="actual">The argument that is expected to equal null.</param>
        /// <param name="message">The message to include in the exception when actual is not null.  The message is shown in test results.</param>
        public static void Null<T>(string argumentName, T actual, string message)
        {
            // For a non-nullable value type T, actual is never null, so this comparison is always
            // true and the method throws.
            if (actual != null)
            {
                // ArgumentNullException is constructed with the parameter name first and the
                // message second, which is the reverse of ArgumentException. The parameter name is
                // again the fixed text "actual".
                throw new ArgumentNullException("actual", "[Null] " + "\"" + argumentName + "\" must be null." + message);
            }
        }

        /// <summary>
        /// Asserts that the object is not null. Throws an exception if it is null.
        /// </summary>
        /// <param name="argumentName">The name of the argument.</param>
        /// <param name="actual">The argument that is expected to not equal null.</param>
        public static void NotNull<T>(string argumentName, T actual)
        {
            // Delegates with an empty message; a non-nullable value type always passes.
            Assert.NotNull<T>(argumentName, actual, string.Empty);
        }

        /// <summary>
        /// Asserts that the object is not null. Throws an exception if it is null.
        /// </summary>
        /// <param name="argumentName">The name of the argument.</param>
        /// <param name="actual">The argument that is expected to not equal null.</param>
        /// <param name="message">The message to include in the exception when actual is null.  The message is shown in test results.</param>
        public static void NotNull<T>(string argumentName, T actual, string message)
        {
            // For a non-nullable value type T, actual can never be null, so this check never
            // throws. It only has an effect for reference types and Nullable<T>.
            if (actual == null)
            {
                // argumentName appears only in the message; ParamName is always "actual".
                throw new ArgumentNullException("actual", "[NotNull] " + "\"" + argumentName + "\" must not be null." + message);
            }
        }

        /// <summary>
        /// Asserts that the collection is not null or empty. Throws an exception if it is null or empty.
        /// </summary>
        /// <param name="argumentName">The name of the argument.</param>
        /// <param name="actual">The collection that is expected to not be null or empty.</param>
        public static void NotEmpty<T>(string argumentName, IEnumerable<T> actual)
        {
            // Delegates with an empty message. Because strings are also IEnumerable<char>, a
            // string argument goes to the string overload, which has the more specific parameter
            // type.
            Assert.NotEmpty<T>(argumentName, actual, string.Empty);
        }

        /// <summary>
        /// Asserts that the collection is not null or empty. Throws an exception if it is null or empty.
        /// </summary>
        /// <param name="argumentName">The name of the argument.</param>
        /// <param name="actual">The collection that is expected to not be null or empty.</param>
        /// <param name="message">The message to include in the exception when the collection is null or empty.  The message is shown in test results.</param>
        public static void NotEmpty<T>(string argumentName, IEnumerable<T> actual, string message)
        {
            // The null test must come first: the || operator short-circuits, so Any is never
            // called on null, which would throw ArgumentNullException. Any reads at most one
            // element, so a lazy sequence is partly enumerated here, and any side effects of
            // producing that first element occur once.
            if (actual == null || !actual.Any())
            {
                // The caller's message is appended with no separator.
                throw new ArgumentException("[NotEmpty] " + "\"" + argumentName + "\" must not be null or a non-empty array." + message, "actual");
            }
        }

        /// <summary>
        /// Asserts that the string is not null or empty. Throws an exception if it is null or empty.
        /// </summary>
        /// <param name="argumentName">The name of the argument.</param>
        /// <param name="actual">The string that is expected to not be null or empty.</param>
        public static void NotEmpty(string argumentName, string actual)
        {
            // Delegates with an empty message; whitespace-only text passes this check.
            Assert.NotEmpty(argumentName, actual, string.Empty);
        }

        /// <summary>
        /// Asserts that the string is not null or empty. Throws an exception if it is null or empty.
        /// </summary>
        /// <param name="argumentName">The name of the argument.</param>
        /// <param name="actual">The string that is expected to not be null or empty.</param>
        /// <param name="message">The message to include in the exception when the string is null or empty.  The message is shown in test results.</param>
        public static void NotEmpty(string argumentName, string actual, string message)
        {
            // Only null and "" fail this check. A string of spaces such as "   " passes;
            // NotWhiteSpace rejects it.
            if (string.IsNullOrEmpty(actual))
            {
                // The caller's message is appended with no separator.
                throw new ArgumentException("[NotEmpty] " + "\"" + argumentName + "\" must not be null or an empty string." + message, "actual");
            }
        }

        /// <summary>
        /// Asserts that the string is not null or whitespace. Throws an exception if it is null or whitespace.
        /// </summary>
        /// <param name="argumentName">The name of the argument.</param>
        /// <param name="actual">The string that is expected to not be null or whitespace.</param>
        public static void NotWhiteSpace(string argumentName, string actual)
        {
            // Delegates with an empty message; whitespace-only text fails this check.
            Assert.NotWhiteSpace(argumentName, actual, string.Empty);
        }

        /// <summary>
        /// Asserts that the string is not null or whitespace. Throws an exception if it is null or whitespace.
        /// </summary>
        /// <param name="argumentName">The name of the argument.</param>
        /// <param name="actual">The string that is expected to not be null or whitespace.</param>
        /// <param name="message">The message to include in the exception when the string is null or whitespace.  The message is shown in test results.</param>
        public static void NotWhiteSpace(string argumentName, string actual, string message)
        {
            // Null, "", and strings made only of whitespace characters, such as " " or "\t\n", all
            // fail this check. A single non-whitespace character is enough to pass.
            if (string.IsNullOrWhiteSpace(actual))
            {
                // The caller's message is appended with no separator.
                throw new ArgumentException("[NotWhiteSpace] " + "\"" + argumentName + "\" must not be null or whitespace only." + message, "actual");
            }
        }

        public static void NotGreater(string argumentName, sbyte actual, sbyte expectedInclusiveMax)
        {
            Assert.NotGreater(argumentName, actual, expectedInclusiveMax, string.Empty);
        }

        public static void NotGreater(string argumentName, sbyte actual, sbyte expectedInclusiveMax, string message)
        {
            // sbyte operands are promoted to int before the comparison, so there is no overflow or
            // wrap-around. The maximum is inclusive: NotGreater(name, 5, 5) passes and
            // NotGreater(name, 6, 5) throws.
            if (actual > expectedInclusiveMax)
            {
                // ArgumentOutOfRangeException stores actual in its ActualValue property and also
                // adds it to the end of Message. The value therefore appears twice: once in the
                // formatted text and once in the appended line.
                throw new ArgumentOutOfRangeException(
                    "actual", actual, string.Format("[NotGreater] \"{0}\" with actual value: \"{1}\" must not be greater than {2}.{3}", argumentName, actual, expectedInclusiveMax, message));
            }
        }

        public static void NotGreater(string argumentName, byte actual, byte expectedInclusiveMax)
        {
            Assert.NotGreater(argumentName, actual, expectedInclusiveMax, string.Empty);
        }

        public static void NotGreater(string argumentName, byte actual, byte expectedInclusiveMax, string message)
        {
            // The maximum is inclusive: 255 with a maximum of 255 passes. A byte can never be
            // below 0, so a maximum of byte.MaxValue makes this check always pass.
            if (actual > expectedInclusiveMax)
            {
                throw new ArgumentOutOfRangeException(
                    "actual", actual, string.Format("[NotGreater] \"{0}\" with actual value: \"{1}\" must not be greater than {2}.{3}", argumentName, actual, expectedInclusiveMax, message));
            }
        }

        public static void NotGreater(string argumentName, short actual, short expectedInclusiveMax)
        {
            Assert.NotGreater(argumentName, actual, expectedInclusiveMax, string.Empty);
        }

        public static void NotGreater(string argumentName, short actual, short expectedInclusiveMax, string message)
        {
            // short operands are compared as int, so the comparison cannot overflow. The maximum
            // is inclusive.
            if (actual > expectedInclusiveMax)
            {
                throw new ArgumentOutOfRangeException(
                    "actual", actual, string.Format("[NotGreater] \"{0}\" with actual value: \"{1}\" must not be greater than {2}.{3}", argumentName, actual, expectedInclusiveMax, message));
            }
        }

        public static void NotGreater(string argumentName, ushort actual, ushort expectedInclusiveMax)
        {
            Assert.NotGreater(argumentName, actual, expectedInclusiveMax, string.Empty);
        }

        /// <summary>
        /// Asserts that the actual value is not greater than the maximum (inclusive).  Throws an exception if the actual value is greater than the maximum value.
        /// </summary>
        /// <param name="argumentName">Name of the argument.</param>
        /// <param name="actual">The actual value.</param>
        /// <param name="expectedInclusiveMax">The expected inclusive maximum value.</param>
        /// <param name="message">The message to include in the exception when actual is greater than the maximum value. The message is shown in test results.</param>
        public static void NotGreater(string argumentName, ushort actual, ushort expectedInclusiveMax, string message)
        {
            // ushort operands are compared as int, so the comparison cannot overflow. The maximum
            // is inclusive.
            if (actual > expectedInclusiveMax)
            {
                throw new ArgumentOutOfRangeException(
                    "actual", actual, string.Format("[NotGreater] \"{0}\" with actual value: \"{1}\" must not be greater than {2}.{3}", argumentName, actual, expectedInclusiveMax, message));
            }
        }

        public static void NotGreater(string argumentName, int actual, int expectedInclusiveMax)
        {
            Assert.NotGreater(argumentName, actual, expectedInclusiveMax, string.Empty);
        }

        public static void NotGreater(string argumentName, int actual, int expectedInclusiveMax, string message)
        {
            // The maximum is inclusive: 10 with a maximum of 10 passes, and 11 throws.
            if (actual > expectedInclusiveMax)
            {
                throw new ArgumentOutOfRangeException(
                    "actual", actual, string.Format("[NotGreater] \"{0}\" with actual value: \"{1}\" must not be greater than {2}.{3}", argumentName, actual, expectedInclusiveMax, message));
            }
        }

        public static void NotGreater(string argumentName, uint actual, uint expectedInclusiveMax)
        {
            Assert.NotGreater(argumentName, actual, expectedInclusiveMax, string.Empty);
        }

        public static void NotGreater(string argumentName, uint actual, uint expectedInclusiveMax, string message)
        {
            // This is an unsigned comparison. A negative int cast to uint becomes a large value
            // and will usually exceed the maximum.
            if (actual > expectedInclusiveMax)
            {
                throw new ArgumentOutOfRangeException(
                    "actual", actual, string.Format("[NotGreater] \"{0}\" with actual value: \"{1}\" must not be greater than {2}.{3}", argumentName, actual, expectedInclusiveMax, message));
            }
        }

        public static void NotGreater(string argumentName, long actual, long expectedInclusiveMax)
        {
            Assert.NotGreater(argumentName, actual, expectedInclusiveMax, string.Empty);
        }

        public static void NotGreater(string argumentName, long actual, long expectedInclusiveMax, string message)
        {
            // The maximum is inclusive; a maximum of long.MaxValue makes this check always pass.
            if (actual > expectedInclusiveMax)
            {
                throw new ArgumentOutOfRangeException(
                    "actual", actual, string.Format("[NotGreater] \"{0}\" with actual value: \"{1}\" must not be greater than {2}.{3}", argumentName, actual, expectedInclusiveMax, message));
            }
        }

        public static void NotGreater(string argumentName, ulong actual, ulong expectedInclusiveMax)
        {
            Assert.NotGreater(argumentName, actual, expectedInclusiveMax, string.Empty);
        }

        public static void NotGreater(string argumentName, ulong actual, ulong expectedInclusiveMax, string message)
        {
            // This is an unsigned comparison; a maximum of ulong.MaxValue makes this check always
            // pass.
            if (actual > expectedInclusiveMax)
            {
                throw new ArgumentOutOfRangeException(
                    "actual", actual, string.Format("[NotGreater] \"{0}\" with actual value: \"{1}\" must not be greater than {2}.{3}", argumentName, actual, expectedInclusiveMax, message));
            }
        }

        public static void NotGreater(string argumentName, float actual, float expectedInclusiveMax)
        {
            Assert.NotGreater(argumentName, actual, expectedInclusiveMax, string.Empty);
        }

        public static void NotGreater(string argumentName, float actual, float expectedInclusiveMax, string message)
        {
            // With float, any comparison involving NaN is false, so a NaN actual or NaN maximum
            // never throws here.
            if (actual > expectedInclusiveMax)
            {
                throw new ArgumentOutOfRangeException(
                    "actual", actual, string.Format("[NotGreater] \"{0}\" with actual value: \"{1}\" must not be greater than {2}.{3}", argumentName, actual, expectedInclusiveMax, message));
            }
        }

        public static void NotGreater(string argumentName, double actual, double expectedInclusiveMax)
        {
            Assert.NotGreater(argumentName, actual, expectedInclusiveMax, string.Empty);
        }

        public static void NotGreater(string argumentName, double actual, double expectedInclusiveMax, string message)
        {
            // With double, any comparison involving NaN is false, so a NaN actual or NaN maximum
            // never throws here. Positive infinity is greater than any finite maximum, so it
            // throws.
            if (actual > expectedInclusiveMax)
            {
                throw new ArgumentOutOfRangeException(
                    "actual", actual, string.Format("[NotGreater] \"{0}\" with actual value: \"{1}\" must not be greater than {2}.{3}", argumentName, actual, expectedInclusiveMax, message));
            }
        }

        public static void NotGreater(string argumentName, decimal actual, decimal expectedInclusiveMax)
        {
            Assert.NotGreater(argumentName, actual, expectedInclusiveMax, string.Empty);
        }

        public static void NotGreater(string argumentName, decimal actual, decimal expectedInclusiveMax, string message)
        {
            // decimal comparison is exact, with no rounding. For example, 1.10m and 1.1m compare
            // as equal.
            if (actual > expectedInclusiveMax)
            {
                throw new ArgumentOutOfRangeException(
                    "actual", actual, string.Format("[NotGreater] \"{0}\" with actual value: \"{1}\" must not be greater than {2}.{3}", argumentName, actual, expectedInclusiveMax, message));
            }
        }

        /// <summary>
        /// Asserts that the actual value is not greater or equal to the maximum (exclusive).  Throws an exception if the actual value is greater than or equal to the maximum value.
        /// </summary>
        /// <param name="argumentName">Name of the argument.</param>
        /// <param name="actual">The actual value.</param>
        /// <param name="expectedExclusiveMax">The expected exclusive maximum.</param>
        public static void NotGreaterOrEqual(string argumentName, sbyte actual, sbyte expectedExclusiveMax)
        {
            Assert.NotGreaterOrEqual(argumentName, actual, expectedExclusiveMax, string.Empty);
        }

        /// <summary>
        /// Asserts that the actual value is not greater or equal to the maximum (exclusive).  Throws an exception if the actual value is greater than or equal to the maximum value.
        /// </summary>
        /// <param name="argumentName">Name of the argument.</param>
        /// <param name="actual">The actual value.</param>
        /// <param name="expectedExclusiveMax">The expected exclusive maximum.</param>
        /// <param name="message">The message to include in the exception when actual is greater than or equal to the maximum value. The message is shown in test results.</param>
        public static void NotGreaterOrEqual(string argumentName, sbyte actual, sbyte expectedExclusiveMax, string message)
        {
            // The maximum is exclusive: NotGreaterOrEqual(name, 5, 5) throws and 4 passes. A
            // maximum of sbyte.MinValue therefore rejects every value.
            if (actual >= expectedExclusiveMax)
            {
                throw new ArgumentOutOfRangeException(
                    "actual", actual, string.Format("[NotGreaterOrEqual] \"{0}\" with actual value: \"{1}\" must not be greater than {2}.{3}", argumentName, actual, expectedExclusiveMax, message));
            }
        }

        public static void NotGreaterOrEqual(string argumentName, byte actual, byte expectedExclusiveMax)
        {
            Assert.NotGreaterOrEqual(argumentName, actual, expectedExclusiveMax, string.Empty);
        }

        public static void NotGreaterOrEqual(string argumentName, byte actual, byte expectedExclusiveMax, string message)
        {
            // The maximum is exclusive, so a maximum of 0 rejects every byte.
            if (actual >= expectedExclusiveMax)
            {
                throw new ArgumentOutOfRangeException(
                    "actual", actual, string.Format("[NotGreaterOrEqual] \"{0}\" with actual value: \"{1}\" must not be greater than {2}.{3}", argumentName, actual, expectedExclusiveMax, message));
            }
        }

        public static void NotGreaterOrEqual(string argumentName, short actual, short expectedExclusiveMax)
        {
            Assert.NotGreaterOrEqual(argumentName, actual, expectedExclusiveMax, string.Empty);
        }

        public static void NotGreaterOrEqual(string argumentName, short actual, short expectedExclusiveMax, string message)
        {
            // The maximum is exclusive, so a maximum of short.MinValue rejects every value.
            if (actual >= expectedExclusiveMax)
            {
                throw new ArgumentOutOfRangeException(
                    "actual", actual, string.Format("[NotGreaterOrEqual] \"{0}\" with actual value: \"{1}\" must not be greater than {2}.{3}", argumentName, actual, expectedExclusiveMax, message));
            }
        }

        public static void NotGreaterOrEqual(string argumentName, ushort actual, ushort expectedExclusiveMax)
        {
            Assert.NotGreaterOrEqual(argumentName, actual, expectedExclusiveMax, string.Empty);
        }

        public static void NotGreaterOrEqual(string argumentName, ushort actual, ushort expectedExclusiveMax, string message)
        {
            // The maximum is exclusive, so a maximum of 0 rejects every ushort.
            if (actual >= expectedExclusiveMax)
            {
                throw new ArgumentOutOfRangeException(
                    "actual", actual, string.Format("[NotGreaterOrEqual] \"{0}\" with actual value: \"{1}\" must not be greater than {2}.{3}", argumentName, actual, expectedExclusiveMax, message));
            }
        }

        public static void NotGreaterOrEqual(string argumentName, int actual, int expectedExclusiveMax)
        {
            Assert.NotGreaterOrEqual(argumentName, actual, expectedExclusiveMax, string.Empty);
        }

        public static void NotGreaterOrEqual(string argumentName, int actual, int expectedExclusiveMax, string message)
        {
            // The maximum is exclusive, which suits index checks. For example, an index of 3
            // against a count of 3 throws, and 2 passes.
            if (actual >= expectedExclusiveMax)
            {
                throw new ArgumentOutOfRangeException(
                    "actual", actual, string.Format("[NotGreaterOrEqual] \"{0}\" with actual value: \"{1}\" must not be greater than {2}.{3}", argumentName, actual, expectedExclusiveMax, message));
            }
        }

        public static void NotGreaterOrEqual(string argumentName, uint actual, uint expectedExclusiveMax)
        {
            Assert.NotGreaterOrEqual(argumentName, actual, expectedExclusiveMax, string.Empty);
        }

        public static void NotGreaterOrEqual(string argumentName, uint actual, uint expectedExclusiveMax, string message)
        {
            // The maximum is exclusive, so a maximum of 0 rejects every uint.
            if (actual >= expectedExclusiveMax)
            {
                throw new ArgumentOutOfRangeException(
                    "actual", actual, string.Format("[NotGreaterOrEqual] \"{0}\" with actual value: \"{1}\" must not be greater than {2}.{3}", argumentName, actual, expectedExclusiveMax, message));
            }
        }

        public static void NotGreaterOrEqual(string argumentName, long actual, long expectedExclusiveMax)
        {
            Assert.NotGreaterOrEqual(argumentName, actual, expectedExclusiveMax, string.Empty);
        }

        public static void NotGreaterOrEqual(string argumentName, long actual, long expectedExclusiveMax, string message)
        {
            // The maximum is exclusive, so a maximum of long.MinValue rejects every value.
            if (actual >= expectedExclusiveMax)
            {
                throw new ArgumentOutOfRangeException(
                    "actual", actual, string.Format("[NotGreaterOrEqual] \"{0}\" with actual value: \"{1}\" must not be greater than {2}.{3}", argumentName, actual, expectedExclusiveMax, message));
            }
        }

        public static void NotGreaterOrEqual(string argumentName, ulong actual, ulong expectedExclusiveMax)
        {
            Assert.NotGreaterOrEqual(argumentName, actual, expectedExclusiveMax, string.Empty);
        }

        public static void NotGreaterOrEqual(string argumentName, ulong actual, ulong expectedExclusiveMax, string message)
        {
            // The maximum is exclusive, so a maximum of 0 rejects every ulong.
            if (actual >= expectedExclusiveMax)
            {
                throw new ArgumentOutOfRangeException(
                    "actual", actual, string.Format("[NotGreaterOrEqual] \"{0}\" with actual value: \"{1}\" must not be greater than {2}.{3}", argumentName, actual, expectedExclusiveMax, message));
            }
        }

        public static void NotGreaterOrEqual(string argumentName, float actual, float expectedExclusiveMax)
        {
            Assert.NotGreaterOrEqual(argumentName, actual, expectedExclusiveMax, string.Empty);
        }

        public static void NotGreaterOrEqual(string argumentName, float actual, float expectedExclusiveMax, string message)
        {
            // With float, a NaN actual or NaN maximum makes the >= test false, so it passes.
            if (actual >= expectedExclusiveMax)
            {
                throw new ArgumentOutOfRangeException(
                    "actual", actual, string.Format("[NotGreaterOrEqual] \"{0}\" with actual value: \"{1}\" must not be greater than {2}.{3}", argumentName, actual, expectedExclusiveMax, message));
            }
        }

        public static void NotGreaterOrEqual(string argumentName, double actual, double expectedExclusiveMax)
        {
            Assert.NotGreaterOrEqual(argumentName, actual, expectedExclusiveMax, string.Empty);
        }

        public static void NotGreaterOrEqual(string argumentName, double actual, double expectedExclusiveMax, string message)
        {
            // With double, a NaN actual or NaN maximum makes the >= test false, so it passes.
            if (actual >= expectedExclusiveMax)
            {
                throw new ArgumentOutOfRangeException(
                    "actual", actual, string.Format("[NotGreaterOrEqual] \"{0}\" with actual value: \"{1}\" must not be greater than {2}.{3}", argumentName, actual, expectedExclusiveMax, message));
            }
        }

        public static void NotGreaterOrEqual(string argumentName, decimal actual, decimal expectedExclusiveMax)
        {
            Assert.NotGreaterOrEqual(argumentName, actual, expectedExclusiveMax, string.Empty);
        }

        public static void NotGreaterOrEqual(string argumentName, decimal actual, decimal expectedExclusiveMax, string message)
        {
            // The maximum is exclusive and decimal comparison is exact. For example, 9.999m passes
            // against 10m, and 10.0m throws.
            if (actual >= expectedExclusiveMax)
            {
                throw new ArgumentOutOfRangeException(
                    "actual", actual, string.Format("[NotGreaterOrEqual] \"{0}\" with actual value: \"{1}\" must not be greater than {2}.{3}", argumentName, actual, expectedExclusiveMax, message));
            }
        }

        public static void NotLess(string argumentName, sbyte actual, sbyte expectedInclusiveMin)
        {
            Assert.NotLess(argumentName, actual, expectedInclusiveMin, string.Empty);
        }

        public static void NotLess(string argumentName, sbyte actual, sbyte expectedInclusiveMin, string message)
        {
            // The minimum is inclusive: NotLess(name, 0, 0) passes and -1 throws. Operands are
            // promoted to int before comparing.
            if (actual < expectedInclusiveMin)
            {
                throw new ArgumentOutOfRangeException(
                    "actual", actual, string.Format("[NotLess] \"{0}\" with actual value: \"{1}\" must not be less than {2}.{3}", argumentName, actual, expectedInclusiveMin, message));
            }
        }

        public static void NotLess(string argumentName, byte actual, byte expectedInclusiveMin)
        {
            Assert.NotLess(argumentName, actual, expectedInclusiveMin, string.Empty);
        }

        public static void NotLess(string argumentName, byte actual, byte expectedInclusiveMin, string message)
        {
            // A byte is never below 0, so a minimum of 0 always passes.
            if (actual < expectedInclusiveMin)
            {
                throw new ArgumentOutOfRangeException(
                    "actual", actual, string.Format("[NotLess] \"{0}\" with actual value: \"{1}\" must not be less than {2}.{3}", argumentName, actual, expectedInclusiveMin, message));
            }
        }

        public static void NotLess(string argumentName, short actual, short expectedInclusiveMin)
        {
            Assert.NotLess(argumentName, actual, expectedInclusiveMin, string.Empty);
        }

        public static void NotLess(string argumentName, short actual, short expectedInclusiveMin, string message)
        {
            // The minimum is inclusive, and the comparison happens after promotion to int.
            if (actual < expectedInclusiveMin)
            {
                throw new ArgumentOutOfRangeException(
                    "actual", actual, string.Format("[NotLess] \"{0}\" with actual value: \"{1}\" must not be less than {2}.{3}", argumentName, actual, expectedInclusiveMin, message));
            }
        }

        public static void NotLess(string argumentName, ushort actual, ushort expectedInclusiveMin)
        {
            Assert.NotLess(argumentName, actual, expectedInclusiveMin, string.Empty);
        }

        /// <summary>
        /// Asserts that the actual value is not less than the minimum (inclusive).  Throws an exception if the actual value is less than the minimum value.
        /// </summary>
        /// <param name="argumentName">Name of the argument.</param>
        /// <param name="actual">The actual value.</param>
        /// <param name="expectedInclusiveMin">The expected inclusive minimum value.</param>
        /// <param name="message">The message to include in the exception when actual is less than the minimum value. The message is shown in test results.</param>
        public static void NotLess(string argumentName, ushort actual, ushort expectedInclusiveMin, string message)
        {
            // A ushort is never below 0, so a minimum of 0 always passes.
            if (actual < expectedInclusiveMin)
            {
                throw new ArgumentOutOfRangeException(
                    "actual", actual, string.Format("[NotLess] \"{0}\" with actual value: \"{1}\" must not be less than {2}.{3}", argumentName, actual, expectedInclusiveMin, message));
            }
        }

        public static void NotLess(string argumentName, int actual, int expectedInclusiveMin)
        {
            Assert.NotLess(argumentName, actual, expectedInclusiveMin, string.Empty);
        }

        public static void NotLess(string argumentName, int actual, int expectedInclusiveMin, string message)
        {
            // The minimum is inclusive: 1 with a minimum of 1 passes, and 0 throws.
            if (actual < expectedInclusiveMin)
            {
                throw new ArgumentOutOfRangeException(
                    "actual", actual, string.Format("[NotLess] \"{0}\" with actual value: \"{1}\" must not be less than {2}.{3}", argumentName, actual, expectedInclusiveMin, message));
            }
        }

        public static void NotLess(string argumentName, uint actual, uint expectedInclusiveMin)
        {
            Assert.NotLess(argumentName, actual, expectedInclusiveMin, string.Empty);
        }

        /// <summary>
        /// Asserts that the actual value is not less than the minimum (inclusive).  Throws an exception if the actual value is less than the minimum value.
        /// </summary>
        /// <param name="argumentName">Name of the argument.</param>
        /// <param name="actual">The actual value.</param>
        /// <param name="expectedInclusiveMin">The expected inclusive minimum value.</param>
        /// <param name="message">The message to include in the exception when actual is less than the minimum value. The message is shown in test results.</param>
        public static void NotLess(string argumentName, uint actual, uint expectedInclusiveMin, string message)
        {
            // A uint is never below 0, so a minimum of 0 always passes.
            if (actual < expectedInclusiveMin)
            {
                throw new ArgumentOutOfRangeException(
                    "actual", actual, string.Format("[NotLess] \"{0}\" with actual value: \"{1}\" must not be less than {2}.{3}", argumentName, actual, expectedInclusiveMin, message));
            }
        }

        public static void NotLess(string argumentName, long actual, long expectedInclusiveMin)
        {
            Assert.NotLess(argumentName, actual, expectedInclusiveMin, string.Empty);
        }

        public static void NotLess(string argumentName, long actual, long expectedInclusiveMin, string message)
        {
            // The minimum is inclusive; a minimum of long.MinValue makes this check always pass.
            if (actual < expectedInclusiveMin)
            {
                throw new ArgumentOutOfRangeException(
                    "actual", actual, string.Format("[NotLess] \"{0}\" with actual value: \"{1}\" must not be less than {2}.{3}", argumentName, actual, expectedInclusiveMin, message));
            }
        }

        public static void NotLess(string argumentName, ulong actual, ulong expectedInclusiveMin)
        {
            Assert.NotLess(argumentName, actual, expectedInclusiveMin, string.Empty);
        }

        public static void NotLess(string argumentName, ulong actual, ulong expectedInclusiveMin, string message)
        {
            // A ulong is never below 0, so a minimum of 0 always passes.
            if (actual < expectedInclusiveMin)
            {
                throw new ArgumentOutOfRangeException(
                    "actual", actual, string.Format("[NotLess] \"{0}\" with actual value: \"{1}\" must not be less than {2}.{3}", argumentName, actual, expectedInclusiveMin, message));
            }
        }

        public static void NotLess(string argumentName, float actual, float expectedInclusiveMin)
        {
            Assert.NotLess(argumentName, actual, expectedInclusiveMin, string.Empty);
        }

        /// <summary>
        /// Asserts that the actual value is not less than the minimum (inclusive).  Throws an exception if the actual value is less than the minimum value.
        /// </summary>
        /// <param name="argumentName">Name of the argument.</param>
        /// <param name="actual">The actual value.</param>
        /// <param name="expectedInclusiveMin">The expected inclusive minimum value.</param>
        /// <param name="message">The message to include in the exception when actual is less than the minimum value. The message is shown in test results.</param>
        public static void NotLess(string argumentName, float actual, float expectedInclusiveMin, string message)
        {
            // With float, any comparison involving NaN is false, so a NaN actual or NaN minimum
            // passes this check.
            if (actual < expectedInclusiveMin)
            {
                throw new ArgumentOutOfRangeException(
                    "actual", actual, string.Format("[NotLess] \"{0}\" with actual value: \"{1}\" must not be less than {2}.{3}", argumentName, actual, expectedInclusiveMin, message));
            }
        }

        public static void NotLess(string argumentName, double actual, double expectedInclusiveMin)
        {
            Assert.NotLess(argumentName, actual, expectedInclusiveMin, string.Empty);
        }

        public static void NotLess(string argumentName, double actual, double expectedInclusiveMin, string message)
        {
            // With double, any comparison involving NaN is false, so a NaN actual or NaN minimum
            // passes this check.
            if (actual < expectedInclusiveMin)
            {
                throw new ArgumentOutOfRangeException(
                    "actual", actual, string.Format("[NotLess] \"{0}\" with actual value: \"{1}\" must not be less than {2}.{3}", argumentName, actual, expectedInclusiveMin, message));
            }
        }

        public static void NotLess(string argumentName, decimal actual, decimal expectedInclusiveMin)
        {
            Assert.NotLess(argumentName, actual, expectedInclusiveMin, string.Empty);
        }

        /// <summary>
        /// Asserts that the actual value is not less than the minimum (inclusive).  Throws an exception if the actual value is less than the minimum value.
        /// </summary>
        /// <param name="argumentName">Name of the argument.</param>
        /// <param name="actual">The actual value.</param>
        /// <param name="expectedInclusiveMin">The expected inclusive minimum value.</param>
        /// <param name="message">The message to include in the exception when actual is less than the minimum value. The message is shown in test results.</param>
        public static void NotLess(string argumentName, decimal actual, decimal expectedInclusiveMin, string message)
        {
            // The minimum is inclusive, and decimal comparison is exact.
            if (actual < expectedInclusiveMin)
            {
                throw new ArgumentOutOfRangeException(
                    "actual", actual, string.Format("[NotLess] \"{0}\" with actual value: \"{1}\" must not be less than {2}.{3}", argumentName, actual, expectedInclusiveMin, message));
            }
        }

        public static void NotLessOrEqual(string argumentName, sbyte actual, sbyte expectedExclusiveMin)
        {
            Assert.NotLessOrEqual(argumentName, actual, expectedExclusiveMin, string.Empty);
        }

        /// <summary>
        /// Asserts that the actual value is not less or equal to the minimum (exclusive).  Throws an exception if the actual value is less than or equal to the minimum value.
        /// </summary>
        /// <param name="argumentName">Name of the argument.</param>
        /// <param name="actual">The actual value.</param>
        /// <param name="expectedExclusiveMin">The expected exclusive minimum value.</param>
        /// <param name="message">The message to include in the exception when actual is not greater than the minimum value. The message is shown in test results.</param>
        public static void NotLessOrEqual(string argumentName, sbyte actual, sbyte expectedExclusiveMin, string message)
        {
            // The minimum is exclusive: NotLessOrEqual(name, 0, 0) throws and 1 passes. A minimum
            // of sbyte.MaxValue rejects every value.
            if (actual <= expectedExclusiveMin)
            {
                throw new ArgumentOutOfRangeException(
                    "actual", actual, string.Format("[NotLessOrEqual] \"{0}\" with actual value: \"{1}\" must not be less than or equal to {2}.{3}", argumentName, actual, expectedExclusiveMin, message));
            }
        }

        public static void NotLessOrEqual(string argumentName, byte actual, byte expectedExclusiveMin)
        {
            Assert.NotLessOrEqual(argumentName, actual, expectedExclusiveMin, string.Empty);
        }

        public static void NotLessOrEqual(string argumentName, byte actual, byte expectedExclusiveMin, string message)
        {
            // The minimum is exclusive, so with a minimum of 0 only the value 0 fails. A minimum
            // of byte.MaxValue rejects every value.
            if (actual <= expectedExclusiveMin)
            {
                throw new ArgumentOutOfRangeException(
                    "actual", actual, string.Format("[NotLessOrEqual] \"{0}\" with actual value: \"{1}\" must not be less than or equal to {2}.{3}", argumentName, actual, expectedExclusiveMin, message));
            }
        }

        public static void NotLessOrEqual(string argumentName, short actual, short expectedExclusiveMin)
        {
            Assert.NotLessOrEqual(argumentName, actual, expectedExclusiveMin, string.Empty);
        }

        public static void NotLessOrEqual(string argumentName, short actual, short expectedExclusiveMin, string message)
        {
            // The minimum is exclusive, so a minimum of short.MaxValue rejects every value.
            if (actual <= expectedExclusiveMin)
            {
                throw new ArgumentOutOfRangeException(
                    "actual", actual, string.Format("[NotLessOrEqual] \"{0}\" with actual value: \"{1}\" must not be less than or equal to {2}.{3}", argumentName, actual, expectedExclusiveMin, message));
            }
        }

        public static void NotLessOrEqual(string argumentName, ushort actual, ushort expectedExclusiveMin)
        {
            Assert.NotLessOrEqual(argumentName, actual, expectedExclusiveMin, string.Empty);
        }

        public static void NotLessOrEqual(string argumentName, ushort actual, ushort expectedExclusiveMin, string message)
        {
            // The minimum is exclusive, so with a minimum of 0 only the value 0 fails.
            if (actual <= expectedExclusiveMin)
            {
                throw new ArgumentOutOfRangeException(
                    "actual", actual, string.Format("[NotLessOrEqual] \"{0}\" with actual value: \"{1}\" must not be less than or equal to {2}.{3}", argumentName, actual, expectedExclusiveMin, message));
            }
        }

        public static void NotLessOrEqual(string argumentName, int actual, int expectedExclusiveMin)
        {
            Assert.NotLessOrEqual(argumentName, actual, expectedExclusiveMin, string.Empty);
        }

        public static void NotLessOrEqual(string argumentName, int actual, int expectedExclusiveMin, string message)
        {
            // The minimum is exclusive; a minimum of 0 is a "strictly positive" check, where 0
            // throws and 1 passes.
            if (actual <= expectedExclusiveMin)
            {
                throw new ArgumentOutOfRangeException(
                    "actual", actual, string.Format("[NotLessOrEqual] \"{0}\" with actual value: \"{1}\" must not be less than or equal to {2}.{3}", argumentName, actual, expectedExclusiveMin, message));
            }
        }

        public static void NotLessOrEqual(string argumentName, uint actual, uint expectedExclusiveMin)
        {
            Assert.NotLessOrEqual(argumentName, actual, expectedExclusiveMin, string.Empty);
        }

        public static void NotLessOrEqual(string argumentName, uint actual, uint expectedExclusiveMin, string message)
        {
            // The minimum is exclusive, so with a minimum of 0 only the value 0 fails.
            if (actual <= expectedExclusiveMin)
            {
                throw new ArgumentOutOfRangeException(
                    "actual", actual, string.Format("[NotLessOrEqual] \"{0}\" with actual value: \"{1}\" must not be less than or equal to {2}.{3}", argumentName, actual, expectedExclusiveMin, message));
            }
        }

        public static void NotLessOrEqual(string argumentName, long actual, long expectedExclusiveMin)
        {
            Assert.NotLessOrEqual(argumentName, actual, expectedExclusiveMin, string.Empty);
        }

        public static void NotLessOrEqual(string argumentName, long actual, long expectedExclusiveMin, string message)
        {
            // The minimum is exclusive, so a minimum of long.MaxValue rejects every value.
            if (actual <= expectedExclusiveMin)
            {
                throw new ArgumentOutOfRangeException(
                    "actual", actual, string.Format("[NotLessOrEqual] \"{0}\" with actual value: \"{1}\" must not be less than or equal to {2}.{3}", argumentName, actual, expectedExclusiveMin, message));
            }
        }

        public static void NotLessOrEqual(string argumentName, ulong actual, ulong expectedExclusiveMin)
        {
            Assert.NotLessOrEqual(argumentName, actual, expectedExclusiveMin, string.Empty);
        }

        /// <summary>
        /// Asserts that the actual value is not less or equal to the minimum (exclusive).  Throws an exception if the actual value is less than or equal to the minimum value.
        /// </summary>
        /// <param name="argumentName">Name of the argument.</param>
        /// <param name="actual">The actual value.</param>
        /// <param name="expectedExclusiveMin">The expected exclusive minimum value.</param>
        /// <param name="message">The message to include in the exception when actual is not greater than the minimum value. The message is shown in test results.</param>
        public static void NotLessOrEqual(string argumentName, ulong actual, ulong expectedExclusiveMin, string message)
        {
            // The minimum is exclusive, so with a minimum of 0 only the value 0 fails.
            if (actual <= expectedExclusiveMin)
            {
                throw new ArgumentOutOfRangeException(
                    "actual", actual, string.Format("[NotLessOrEqual] \"{0}\" with actual value: \"{1}\" must not be less than or equal to {2}.{3}", argumentName, actual, expectedExclusiveMin, message));
            }
        }

        public static void NotLessOrEqual(string argumentName, float actual, float expectedExclusiveMin)
        {
            Assert.NotLessOrEqual(argumentName, actual, expectedExclusiveMin, string.Empty);
        }

        /// <summary>
        /// Asserts that the actual value is not less or equal to the minimum (exclusive).  Throws an exception if the actual value is less than or equal to the minimum value.
        /// </summary>
        /// <param name="argumentName">Name of the argument.</param>
        /// <param name="actual">The actual value.</param>
        /// <param name="expectedExclusiveMin">The expected exclusive minimum value.</param>
        /// <param name="message">The message to include in the exception when actual is not greater than the minimum value. The message is shown in test results.</param>
        public static void NotLessOrEqual(string argumentName, float actual, float expectedExclusiveMin, string message)
        {
            // With float, a NaN actual or NaN minimum makes the <= test false, so it passes.
            if (actual <= expectedExclusiveMin)
            {
                throw new ArgumentOutOfRangeException(
                    "actual", actual, string.Format("[NotLessOrEqual] \"{0}\" with actual value: \"{1}\" must not be less than or equal to {2}.{3}", argumentName, actual, expectedExclusiveMin, message));
            }
        }

        public static void NotLessOrEqual(string argumentName, double actual, double expectedExclusiveMin)
        {
            Assert.NotLessOrEqual(argumentName, actual, expectedExclusiveMin, string.Empty);
        }

        /// <summary>
        /// Asserts that the actual value is not less or equal to the minimum (exclusive).  Throws an exception if the actual value is less than or equal to the minimum value.
        /// </summary>
        /// <param name="argumentName">Name of the argument.</param>
        /// <param name="actual">The actual value.</param>
        /// <param name="expectedExclusiveMin">The expected exclusive minimum value.</param>
        /// <param name="message">The message to include in the exception when actual is not greater than the minimum value. The message is shown in test results.</param>
        public static void NotLessOrEqual(string argumentName, double actual, double expectedExclusiveMin, string message)
        {
            // With double, a NaN actual or NaN minimum makes the <= test false, so it passes.
            if (actual <= expectedExclusiveMin)
            {
                throw new ArgumentOutOfRangeException(
                    "actual", actual, string.Format("[NotLessOrEqual] \"{0}\" with actual value: \"{1}\" must not be less than or equal to {2}.{3}", argumentName, actual, expectedExclusiveMin, message));
            }
        }

        public static void NotLessOrEqual(string argumentName, decimal actual, decimal expectedExclusiveMin)
        {
            Assert.NotLessOrEqual(argumentName, actual, expectedExclusiveMin, string.Empty);
        }

        /// <summary>
        /// Asserts that the actual value is not less or equal to the minimum (exclusive).  Throws an exception if the actual value is less than or equal to the minimum value.
        /// </summary>
        /// <param name="argumentName">Name of the argument.</param>
        /// <param name="actual">The actual value.</param>
        /// <param name="expectedExclusiveMin">The expected exclusive minimum value.</param>
        /// <param name="message">The message to include in the exception when actual is not greater than the minimum value. The message is shown in test results.</param>
        public static void NotLessOrEqual(string argumentName, decimal actual, decimal expectedExclusiveMin, string message)
        {
            // The minimum is exclusive and decimal comparison is exact: 0.0001m passes against 0m,
            // and 0m throws.
            if (actual <= expectedExclusiveMin)
            {
                throw new ArgumentOutOfRangeException(
                    "actual", actual, string.Format("[NotLessOrEqual] \"{0}\" with actual value: \"{1}\" must not be less than or equal to {2}.{3}", argumentName, actual, expectedExclusiveMin, message));
            }
        }

        /// <summary>
        /// Asserts that the array contains the expected elements else it throws argumentOutOfRangeException with the actual value.
        /// </summary>
        /// <param name="argumentName">Name of the argument.</param>
        /// <param name="actual">The actual array.</param>
        /// <param name="expectedInArray">The expected elements.</param>
        public static void InArray<T>(string argumentName, IEnumerable<T> actual, IEnumerable<T> expectedInArray)
        {
            // Delegates with an empty message; an empty expected set always passes.
            Assert.InArray<T>(argumentName, actual, expectedInArray, string.Empty);
        }

        /// <summary>
        /// Asserts that the array contains the expected elements else it throws argumentOutOfRangeException with the actual value.
        /// </summary>
        /// <param name="argumentName">Name of the argument.</param>
        /// <param name="actual">The actual array.</param>
        /// <param name="expectedInArray">The expected elements.</param>
        /// <param name="message">The message.</param>
        public static void InArray<T>(string argumentName, IEnumerable<T> actual, IEnumerable<T> expectedInArray, string message)
        {
            // Every element of expectedInArray must occur in actual, so the check is a subset
            // test: an empty expectedInArray always passes, and duplicates in it are tested once
            // each, not counted. Any stops at the first missing element, and actual is searched
            // again for each expected element. With 3 expected and 1,000 actual items, up to about
            // 3,000 comparisons are made, and a lazy actual sequence is enumerated up to 3 times.
            // Contains uses the default equality comparer for T. A null actual or expectedInArray
            // makes LINQ throw ArgumentNullException before this assertion's own exception.
            if (expectedInArray.Any(x => !actual.Contains(x)))
            {
                // The whole sequence is passed as ActualValue, so the message shows the result of
                // its ToString method, not its elements. The caller's message is appended without
                // a separator.
                throw new ArgumentOutOfRangeException(
                    "actual", actual, "[InArray] The array " + argumentName + " does not contain the expected elements." + message);
            }
        }

        /// <summary>
        /// Asserts that the array contains the expected element else it throws argumentOutOfRangeException with actual value.
        /// </summary>
        /// <param name="argumentName">Name of the argument.</param>
        /// <param name="actual">The actual array.</param>
        /// <param name="expectedInArray">The expected elements.</param>
        public static void InArray<T>(string argumentName, IEnumerable<T> actual, T expectedInArray)
        {
            // Delegates with an empty message; this overload tests a single element.
            Assert.InArray<T>(argumentName, actual, expectedInArray, string.Empty);
        }

        /// <summary>
        /// Asserts that the array contains the expected element else it throws argumentOutOfRangeException with actual value.
        /// </summary>
        /// <param name="argumentName">Name of the argument.</param>
        /// <param name="actual">The actual array.</param>
        /// <param name="expectedInArray">The expected elements.</param>
        /// <param name="message">The message.</param>
        public static void InArray<T>(string argumentName, IEnumerable<T> actual, T expectedInArray, string message)
        {
            // Contains uses the default equality comparer for T, and a null element can be
            // searched for. If actual is an ICollection<T>, its own Contains method is used. A
            // null actual makes LINQ throw ArgumentNullException.
            var notPresentInArray = !actual.Contains(expectedInArray);

            if (notPresentInArray)
            {
                // The whole sequence is passed as ActualValue, so the message shows the result of
                // its ToString method, not its elements.
                throw new ArgumentOutOfRangeException(
                    "actual", actual, "[InArray] The array " + argumentName + " does not contain the expected element." + message);
            }
        }

        /// <summary>
        /// Asserts that the array does  not contain the expected elements else it throws argumentOutOfRangeException with actual value.
        /// </summary>
        /// <param name="argumentName">Name of the argument.</param>
        /// <param name="actual">The actual array.</param>
        /// <param name="expectedNotInArray">The expected elements.</param>
        public static void NotInArray<T>(string argumentName, IEnumerable<T> actual, IEnumerable<T> expectedNotInArray)
        {
            // The type argument is stated explicitly, so the call resolves by the type of
            // expectedNotInArray within this partial class.
            Assert.NotInArray<T>(argumentName, actual, expectedNotInArray, string.Empty);
        }

        /// <summary>
        /// Asserts that the array does not contain the expected element else it throws argumentOutOfRangeException with actual value.
        /// </summary>
        /// <param name="argumentName">Name of the argument.</param>
        /// <param name="actual">The actual array.</param>
        /// <param name="expectedNotInArray">The expected elements.</param>
        public static void NotInArray<T>(string argumentName, IEnumerable<T> actual, T expectedNotInArray)
        {
            // Delegates with an empty message; this overload tests a single element.
            Assert.NotInArray<T>(argumentName, actual, expectedNotInArray, string.Empty);
        }

        /// <summary>
        /// Asserts that the array does not contain the expected element else it throws argumentOutOfRangeException with actual value.
        /// </summary>
        /// <param name="argumentName">Name of the argument.</param>
        /// <param name="actual">The actual array.</param>
        /// <param name="expectedNotInArray">The expected elements.</param>
        /// <param name="message">The message.</param>
        public static void NotInArray<T>(string argumentName, IEnumerable<T> actual, T expectedNotInArray, string message)
        {
            // Contains uses the default equality comparer for T and stops at the first match. A
            // null actual makes LINQ throw ArgumentNullException.
            var presentInArray = actual.Contains(expectedNotInArray);

            if (presentInArray)
            {
                // The whole sequence is passed as ActualValue, and the caller's message is
                // appended with no separator.
                throw new ArgumentOutOfRangeException(
                    "actual", actual, "[NotInArray] The array " + argumentName + " contains unexpected elements." + message);
            }
        }

        /// <summary>
        /// Asserts that the value is defined in the enumeration.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum type.</typeparam>
        /// <param name="enumValue">The enum value.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">The value is not defined in the enumeration.</exception>
        public static void IsDefinedInEnum<TEnum>(int enumValue) where TEnum : struct, IConvertible
        {
            // Enum.IsDefined accepts only named values, so a combination of flags that has no name
            // of its own is rejected: with A = 1 and B = 2, the value 3 fails. Passing an int
            // means the enum's underlying type must be int; otherwise Enum.IsDefined throws
            // ArgumentException rather than returning false. The struct, IConvertible constraint
            // does not limit TEnum to enums; a non-enum type argument also makes Enum.IsDefined
            // throw ArgumentException.
            if (!Enum.IsDefined(typeof(TEnum), enumValue))
            {
                // This exception is built from the message alone, so its ParamName is null and
                // ActualValue is not set. Unlike the other assertions, it takes no argument name
                // and no caller message.
                throw new ArgumentOutOfRangeException(string.Format("The given {0} with id: {1} is not defined. Please ensure the {2} is defined.", nameof(TEnum), enumValue, nameof(TEnum)));
            }
        }
    }
}
