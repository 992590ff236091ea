// Stand-in for the Highscores2 library's score sharing between consoles, a peer-to-peer service
// that is not rebuilt here. On this machine there are no other consoles: it tries to connect,
// finds no session, and so never raises the other events; it has nobody to share scores with.
using System;
using Microsoft.Xna.Framework;

namespace Highscores2
{
    public class GamerEventArgs : EventArgs { }

    public class SessionEstablishedEventArgs : EventArgs { }

    public class Network : GameComponent
    {
        Network(Game game) : base(game) { }

        public static Network Instance { get; private set; }

        public event EventHandler<GamerEventArgs> GamerJoined;
        public event EventHandler<GamerEventArgs> GamerLeft;
        public event EventHandler TryingConnection;
        public event EventHandler<SessionEstablishedEventArgs> SessionEstablished;
        public event EventHandler SessionDisconnected;

        public static Network Attach(Game game, bool debug)
        {
            Instance = new Network(game);
            game.Components.Add(Instance);
            return Instance;
        }

        public override void Initialize()
        {
            if (TryingConnection != null)
                TryingConnection(this, EventArgs.Empty);
        }

        public void ShareSomeHighscores() { }
    }
}
