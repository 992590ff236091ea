// Stand-in for the XNA 3.1 / Xbox 360 host: gamers come only from the controller script's signin,
// and the guide shows nothing but prints what it was asked to show. Trial mode answers true, as
// an unpaid copy does.
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon { None, Error, Warning, Alert }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }
    }

    public class SignedInGamerCollection
    {
        internal readonly SignedInGamer[] gamers = new SignedInGamer[4];

        public SignedInGamer this[PlayerIndex index]
        {
            get { return gamers[(int)index]; }
        }
    }

    public class Gamer
    {
        static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        public static SignedInGamerCollection SignedInGamers { get { return signedInGamers; } }

        public string Gamertag { get; protected set; }
    }

    public class GamerPrivileges
    {
        public bool AllowOnlineSessions { get; internal set; }
    }

    public class GamerProfile
    {
        public Texture2D GamerPicture { get; internal set; }
        public string Motto { get; internal set; }
    }

    public class SignedInGamer : Gamer
    {
        internal SignedInGamer(string gamertag, PlayerIndex pad, bool live)
        {
            Gamertag = gamertag;
            PlayerIndex = pad;
            IsSignedInToLive = live;
            Privileges = new GamerPrivileges { AllowOnlineSessions = live };
            Avatar = new AvatarDescription();
        }

        public PlayerIndex PlayerIndex { get; private set; }
        public bool IsSignedInToLive { get; private set; }
        public GamerPrivileges Privileges { get; private set; }
        public AvatarDescription Avatar { get; private set; }

        public IAsyncResult BeginGetProfile(AsyncCallback callback, object asyncState)
        {
            // Completes at once with a blank 64x64 picture and an empty motto, while XNA fetches
            // the real profile in the background.
            return Completed.Call(callback, asyncState, new GamerProfile { GamerPicture = new Texture2D(64, 64), Motto = "" });
        }

        public GamerProfile EndGetProfile(IAsyncResult result)
        {
            return (GamerProfile)((Completed)result).value;
        }
    }

    /// <summary>
    /// An asynchronous call that has already finished when it is handed out.
    /// </summary>
    class Completed : IAsyncResult
    {
        internal object value;

        public static IAsyncResult Call(AsyncCallback callback, object asyncState, object value)
        {
            // The callback runs on the caller's thread before the Begin call returns, while in XNA
            // it runs later, once the work has finished.
            Completed result = new Completed { AsyncState = asyncState, value = value };
            if (callback != null)
                callback(result);
            return result;
        }

        public object AsyncState { get; private set; }
        public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
        public bool CompletedSynchronously { get { return true; } }
        public bool IsCompleted { get { return true; } }
    }

    public static class Guide
    {
        // The guide is never opened here; only a test's own call may set this.
        internal static bool visible;

        public static bool IsVisible { get { return visible; } }

        public static bool IsTrialMode { get { return true; } }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            Console.Out.WriteLine("guide: sign in (" + paneCount + " pane)");
        }

        public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            Console.Out.WriteLine("guide: message box \"" + title + "\": " + text + " [" + string.Join(", ", buttons) + "]");
            // Nothing is shown and the call completes at once, with the focus button stored as the
            // chosen one, while XNA waits for the player to pick.
            return Completed.Call(callback, state, (int?)focusButton);
        }

        public static void ShowComposeMessage(PlayerIndex player, string text, IEnumerable<Gamer> recipients)
        {
            Console.Out.WriteLine("guide: compose message from " + Gamer.SignedInGamers[player].Gamertag + ": " + text.Replace("\n", " / "));
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.Out.WriteLine("guide: marketplace for " + Gamer.SignedInGamers[player].Gamertag);
        }

        public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            return Completed.Call(callback, state, new StorageDevice(player.ToString()));
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return (StorageDevice)((Completed)result).value;
        }
    }
}
