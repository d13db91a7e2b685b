/*
 * Adds a generic GetService to any IServiceProvider that casts the result to the requested type.
 */
using System;

namespace Zalsato.Xna.Framework
{
    public static class IServiceProviderExtension
    {
        #region Methods
        /// <summary>
        /// See System.IServiceProvider.GetService
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T GetService<T>(this IServiceProvider source) where T : class
        {
            // With as, a null result or one of another type comes back as null instead of
            // throwing.
            return source.GetService(typeof(T)) as T;
        }

        #endregion
    }
}
