using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

using Zalsato.Xna.Framework.GameState;

namespace Zalsato.Xna.Framework
{
    /// <summary>
    /// Provides extended game functionality.
    /// </summary>
    public static class GameExtension
    {
        /// <summary>
        /// Gets a registered game service.
        /// </summary>
        /// <typeparam name="T">The type of the game service.</typeparam>
        /// <param name="game">The specified game.</param>
        /// <returns>An instance of <see cref="T"/>.</returns>
        public static T GetService<T>(this Game game)
            where T : class
        {
            // Throws when the service is not found, in either the active screen or the game.
            return game.GetService<T>(true);
        }

        /// <summary>
        /// Gets a registered game service.
        /// </summary>
        /// <typeparam name="T">The type of the game service.</typeparam>
        /// <param name="game">The specified game.</param>
        /// <param name="throwError">
        /// <see langword="true"/> to throw <see cref="T:Zalsato.Xna.Framework.GameServiceNotFoundException"/> if the service could not be found; 
        /// <see langword="false"/> to return <see langword="null"/>.
        /// </param>
        /// <returns>An instance of <see cref="T"/> if found; otherwise <see langword="null"/> if the service could not be found.</returns>
        /// <exception cref="T:Zalsato.Xna.Framework.GameServiceNotFoundException">
        /// <para>The specified game does not support <see cref="T"/>.</para>
        /// </exception>
        public static T GetService<T>(this Game game, bool throwError)
            where T : class
        {
            T service = default(T);

            IInternalGameStateService state = game.Services.GetService(typeof(IInternalGameStateService)) as IInternalGameStateService;

            // The active screen's own services hide a game-wide service of the same type; lookups
            // therefore depend on which screen is active right now.
            if (null != state && null != state.ActiveScreen)
            {
                service = state.ActiveScreen.Services.GetService(typeof(T)) as T;

                if (null != service)
                {
                    return service;
                }
            }

            // Falls back to the game-wide services when there is no state service, no active
            // screen, or the screen lacks the type.
            service = game.Services.GetService(typeof(T)) as T;

            if (null == service && throwError)
            {
                throw new GameServiceNotFoundException(typeof(T));
            }

            return service;
        }

        /// <summary>
        /// Adds a new game service.
        /// </summary>
        /// <typeparam name="T">The type of the game service.</typeparam>
        /// <param name="game">The specified game.</param>
        /// <param name="serviceInstance">An instance of <see cref="T"/>.</param>
        /// <exception cref="T:Zalsato.Xna.Framework.GameServiceAlreadyExistsException">
        /// <para>The specified game already supports <see cref="T"/>.</para>
        /// </exception>
        public static void AddService<T>(this Game game, T serviceInstance)
            where T : class
        {
            game.AddService<T>(serviceInstance, false);
        }

        /// <summary>
        /// Adds a new game service.
        /// </summary>
        /// <typeparam name="T">The type of the game service.</typeparam>
        /// <param name="game">The specified game.</param>
        /// <param name="serviceInstance">An instance of <see cref="T"/>.</param>
        /// <param name="promote">
        /// <see langword="true"/> to force the service onto the game's internal service collection; 
        /// <see langword="false"/> to add the service to the active screen's internal service collection.
        /// </param>
        /// <exception cref="T:Zalsato.Xna.Framework.GameServiceAlreadyExistsException">
        /// <para>The specified game already supports <see cref="T"/>.</para>
        /// </exception>
        public static void AddService<T>(this Game game, T serviceInstance, bool promote)
            where T : class
        {
            // The duplicate check covers both the active screen and the game, so a screen cannot
            // shadow a game-wide service by adding one of the same type.
            if (null != game.GetService<T>(false))
            {
                throw new GameServiceAlreadyExistsException(typeof(T));
            }

            // Promote bypasses the active screen and registers game-wide.
            if (promote)
            {
                game.Services.AddService(typeof(T), serviceInstance);
            }
            else
            {
                IInternalGameStateService state = game.Services.GetService(typeof(IInternalGameStateService)) as IInternalGameStateService;

                // Without a state service or active screen, such as during game start-up, the
                // service goes game-wide.
                if (null != state && null != state.ActiveScreen)
                {
                    state.ActiveScreen.Services.AddService(typeof(T), serviceInstance);
                }
                else
                {
                    game.Services.AddService(typeof(T), serviceInstance);
                }
            }
        }

        /// <summary>
        /// Removes a game service.
        /// </summary>
        /// <typeparam name="T">The type of the game service.</typeparam>
        /// <param name="game">The specified game.</param>
        public static void RemoveService<T>(this Game game)
            where T : class
        {
            game.RemoveService<T>(false);
        }

        /// <summary>
        /// Removes a game service.
        /// </summary>
        /// <typeparam name="T">The type of the game service.</typeparam>
        /// <param name="game">The specified game.</param>
        /// <param name="promote">
        /// <see langword="true"/> to force the service onto the game's internal service collection;
        /// <see langword="false"/> to remove the service from the active screen's internal service collection.
        /// </param>
        public static void RemoveService<T>(this Game game, bool promote)
            where T : class
        {
            // Removal without promote reaches only the active screen's services when one exists,
            // even if the type is registered game-wide; no error is raised when the type is
            // absent.
            if (promote)
            {
                game.Services.RemoveService(typeof(T));
            }
            else
            {
                IInternalGameStateService state = game.Services.GetService(typeof(IInternalGameStateService)) as IInternalGameStateService;

                if (null != state && null != state.ActiveScreen)
                {
                    state.ActiveScreen.Services.RemoveService(typeof(T));
                }
                else
                {
                    game.Services.RemoveService(typeof(T));
                }
            }
        }

        /// <summary>
        /// Gets the content manager for the active screen.
        /// </summary>
        /// <param name="game">The specified game.</param>
        /// <returns>An instance of <see cref="ContentManager"/>.</returns>
        public static ContentManager GetContent(this Game game)
        {
            // The default is true here, the opposite of GetServiceProvider, so the game's content
            // manager is returned unless false is passed.
            return game.GetContent(true);
        }

        /// <summary>
        /// Gets the content manager for the active screen.
        /// </summary>
        /// <param name="game">The specified game.</param>
        /// <param name="promote">
        /// <see langword="true"/> to force the service onto the game's internal service collection; 
        /// <see langword="false"/> to use the active screen's internal service collection.
        /// </param>
        /// <returns>An instance of <see cref="ContentManager"/>.</returns>
        public static ContentManager GetContent(this Game game, bool promote)
        {
            if (promote)
            {
                return game.Content;
            }
            else
            {
                IInternalGameStateService state = game.Services.GetService(typeof(IInternalGameStateService)) as IInternalGameStateService;

                // Screen content is returned only while a screen is active; otherwise the game's
                // content manager.
                if (null != state && null != state.ActiveScreen)
                {
                    return state.ActiveScreen.Content;
                }
                else
                {
                    return game.Content;
                }
            }
        }

        /// <summary>
        /// Gets the service provider for the active screen.
        /// </summary>
        /// <param name="game">The specified game.</param>
        /// <returns>An instance of <see cref="IServiceProvider"/>.</returns>
        public static IServiceProvider GetServiceProvider(this Game game)
        {
            // The default is false, so this returns the active screen's services when one is
            // active.
            return game.GetServiceProvider(false);
        }

        /// <summary>
        /// Gets the service provider for the active screen.
        /// </summary>
        /// <param name="game">The specified game.</param>
        /// <param name="promote">
        /// <see langword="true"/> to force the service onto the game's internal service collection; 
        /// <see langword="false"/> to use the active screen's internal service collection.
        /// </param>
        /// <returns>An instance of <see cref="IServiceProvider"/>.</returns>
        public static IServiceProvider GetServiceProvider(this Game game, bool promote)
        {
            if (promote)
            {
                return game.Services;
            }
            else
            {
                IInternalGameStateService state = game.Services.GetService(typeof(IInternalGameStateService)) as IInternalGameStateService;

                if (null != state && null != state.ActiveScreen)
                {
                    return state.ActiveScreen.Services;
                }
                else
                {
                    return game.Services;
                }
            }
        }
    }
}
