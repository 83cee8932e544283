namespace Zalvaren.App.Core.HttpClient
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// T needs a parameterless constructor. The parameter dictionaries default to null, but
    /// UrlHelper.BuildGetUrl enumerates its dictionary, so it cannot take null.
    /// </summary>
    public interface IHttpClient
    {
        #region Public Methods and Operators

        /// <summary>The get async.</summary>
        /// <param name="url">The url.</param>
        /// <param name="parameter">The parameter.</param>
        Task<T> GetAsync<T>(Uri url, Dictionary<string, string> parameter = null) where T : new();

        /// <summary>The post async.</summary>
        /// <param name="url">The url.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="postBodyObject">The post body object.</param>
        Task<T> PostAsync<T>(Uri url, Dictionary<string, string> parameter = null, object postBodyObject = null)
            where T : new();

        void DeleteSession();
        #endregion
    }
}
