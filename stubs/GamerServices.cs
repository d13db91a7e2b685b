// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices (Xbox LIVE sign-in, the marketplace and
// gamer profiles), which MonoGame does not have. Nobody signs in, and the marketplace answers
// unpaid: the game stays in trial mode, and buying opens nothing.
using System;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// Runs the gamer services; the stand-in has none to run.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game)
        {
        }
    }

    public static class Guide
    {
        private static bool isTrialMode = true;

        /// <summary>
        /// True: the game has not been bought. Only the test assembly can change it.
        /// </summary>
        public static bool IsTrialMode
        {
            get { return isTrialMode; }
            internal set { isTrialMode = value; }
        }

        /// <summary>
        /// False: the stand-in shows no system screens.
        /// </summary>
        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// There is no sign-in screen; nobody signs in.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
        }

        /// <summary>
        /// There is no marketplace; nothing is bought.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        /// <summary>
        /// Picks the one storage device at once: the callback runs before this returns, and the
        /// result carries the caller's state.
        /// </summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            TaskCompletionSource<StorageDevice> selection = new TaskCompletionSource<StorageDevice>(state);
            selection.SetResult(new StorageDevice());
            if (callback != null)
                callback(selection.Task);
            return selection.Task;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return ((Task<StorageDevice>)result).Result;
        }
    }

    public abstract class Gamer
    {
        private static SignedInGamerCollection signedInGamers = new SignedInGamerCollection();
        private string gamertag;

        internal Gamer(string gamertag)
        {
            this.gamertag = gamertag;
        }

        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }

        public string Gamertag
        {
            get { return gamertag; }
        }
    }

    /// <summary>
    /// The gamers signed in on each controller: none.
    /// </summary>
    public class SignedInGamerCollection
    {
        internal SignedInGamerCollection()
        {
        }

        public SignedInGamer this[PlayerIndex index]
        {
            get { return null; }
        }
    }

    /// <summary>
    /// A signed-in gamer; with nobody signing in, none is ever made.
    /// </summary>
    public sealed class SignedInGamer : Gamer
    {
        private GamerPrivileges privileges = new GamerPrivileges();
        private GamerProfile profile = new GamerProfile();
        private AvatarDescription avatar = AvatarDescription.CreateRandom();

        internal SignedInGamer(string gamertag) : base(gamertag)
        {
        }

        public GamerPrivileges Privileges
        {
            get { return privileges; }
        }

        public AvatarDescription Avatar
        {
            get { return avatar; }
        }

        public GamerProfile GetProfile()
        {
            return profile;
        }
    }

    public sealed class GamerPrivileges
    {
        /// <summary>
        /// False: the stand-in marketplace sells nothing.
        /// </summary>
        public bool AllowPurchaseContent
        {
            get { return false; }
        }
    }

    public sealed class GamerProfile
    {
        /// <summary>
        /// No picture: profiles come from a service the stand-in does not have.
        /// </summary>
        public Texture2D GamerPicture
        {
            get { return null; }
        }
    }

    public class GamerPrivilegeException : Exception
    {
        public GamerPrivilegeException()
        {
        }
    }
}
