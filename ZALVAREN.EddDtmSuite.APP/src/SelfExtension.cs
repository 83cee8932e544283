using System;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// Lets an object be set up by an action inside an expression, such as an object initializer.
    /// </summary>
    internal static class SelfExtension
    {
        public static T Self<T>(this T item, Action<T> setUp)
        {
            setUp(item);
            return item;
        }
    }
}
