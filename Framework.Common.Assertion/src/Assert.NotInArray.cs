using System;
using System.Collections.Generic;
using System.Linq;

namespace Framework.Common.Assertion
{
    public static partial class Assert
    {
        /// <summary>
        /// Asserts that the array does not contain any of the given elements else it throws argumentOutOfRangeException with actual value.
        /// </summary>
        /// <param name="argumentName">Name of the argument.</param>
        /// <param name="actual">The actual array.</param>
        /// <param name="expectedNotInArray">The elements that must not occur.</param>
        /// <param name="message">The message.</param>
        public static void NotInArray<T>(string argumentName, IEnumerable<T> actual, IEnumerable<T> expectedNotInArray, string message)
        {
            if (expectedNotInArray.Any(x => actual.Contains(x)))
            {
                throw new ArgumentOutOfRangeException(
                    "actual", actual, "[NotInArray] The array " + argumentName + " contains unexpected elements." + message);
            }
        }
    }
}
