namespace Zalvaren.App.Core.Extensions
{
    public static class MapExtensions
    {
        /// <summary>
        /// Copies an object into a new object of another type, member by member of the same name,
        /// through the Json round trip of ObjectExtensions; null gives null.
        /// </summary>
        public static TDestination Map<TSource, TDestination>(this TSource source)
        {
            return source == null ? default(TDestination) : source.SerializeJson().DeserializeJson<TDestination>();
        }
    }
}
