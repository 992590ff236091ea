/*
 * Keeps a highscore table through the Highscores2 Storage and Network components attached to the
 * game. The constructor attaches both, wires their events and starts loading; if loading completes
 * with an empty table, ten default entries are added. Storage events only raise flags, which the
 * game polls through scoresSaved and highScoreAdded, and each clears its flag as it reports it.
 * Scores are added with addHighScore and written by save, and getHighScores reads them back,
 * optionally filtered by game type.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Highscores2;

namespace PuzzleFighter
{
    class OnlineHighScores
    {
        private bool saveComplete = false, isHighscores = false, newHighScoreFound = false, networkAttached = false;
        protected Network nw;
        private CuBlocks root;
        private List<Text> hiscoreText = new List<Text>();
        /// <summary>
        /// Index into gametypes used as the query filter; -1 means no game type is passed.
        /// </summary>
        private int gametypeFilter = -1;

        static string[] gametypes =
        {
            "Single Player"
        };

        public OnlineHighScores(CuBlocks gameIn)
        {
            root = gameIn;
            Storage st = Storage.Attach(root, false /*debug*/);

            st.HighscoresChanged += HighscoresChanged;
            st.LoadComplete += st_LoadComplete;
            st.NewHighscoreFound += st_NewHighscoreFound;
            st.SaveComplete += st_SaveComplete;
            st.UserRefusedStorage += st_UserRefusedStorage;

            // On a false return from StartLoading, falls back to ReselectStorage; save follows the
            // same pattern.
            if (!st.StartLoading())
                st.ReselectStorage();

            nw = Network.Attach(root, false /*debug*/);

            nw.GamerJoined += nw_GamerJoined;
            nw.GamerLeft += nw_GamerLeft;
            nw.TryingConnection += nw_TryingConnection;
            nw.SessionEstablished += nw_SessionEstablished;
            nw.SessionDisconnected += nw_SessionDisconnected;
            // Set only after every network handler is wired; disconnectNetwork clears it again.
            networkAttached = true;
        }

        public void reset()
        {
            saveComplete = false;
            isHighscores = false;
            newHighScoreFound = false;
        }

        //debug function (console not supported on xbox)
        private void print(string t)
        {
            System.Diagnostics.Debug.WriteLine(t);
        }
        /// <summary>
        /// Removing the component from the game's component list detaches the network, and the flag
        /// lets callers check this through isNetworkActive.
        /// </summary>
        public void disconnectNetwork(Game root)
        {
            root.Components.Remove(nw);
            networkAttached = false;
        }
        public bool isNetworkActive()
        {
            return networkAttached;
        }

        public void save()
        {
            if (!Storage.Instance.StartSaving())
                Storage.Instance.ReselectStorage();
        }

        /// <summary>
        /// Seeds ten entries scoring 0, 250, 500 and so on up to 2250, all at level 0, so a fresh
        /// table has rows to show.
        /// </summary>
        public void addDefaultScores()
        {
            int pointsPerRow = 0;
            for (int i = 0; i < 10; ++i)
            {
                Highscores2.Highscore hs = new Highscores2.Highscore(System.DateTime.Now,
                    "Stinky Badger", "", pointsPerRow, 0, "");

                Storage.Instance.AddHighscore(hs, false);

                pointsPerRow += 250;
            }
        }

        public void addHighScore(string gamertag, int score, int level)
        {
            Highscores2.Highscore hs = new Highscores2.Highscore(System.DateTime.Now,
                    gamertag, "", score, level, "");

            Storage.Instance.AddHighscore(hs, false);
        }

        public Highscores2.Highscore[] getHighScores(int numberOfScores)
        {
            // When gametypeFilter is -1 the game type argument is null; otherwise the name at that
            // index, here only Single Player, is passed to the query.
            return Storage.Instance.QueryHighscores(null,
                    (gametypeFilter == -1 ? null : gametypes[gametypeFilter]), null, null, numberOfScores);
        }

        /// <summary>
        /// Reports a finished save once: the flag is cleared on read, so a second call returns
        /// false until the next SaveComplete event.
        /// </summary>
        public bool scoresSaved()
        {
            if (saveComplete)
            {
                saveComplete = false;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Uses the same read-and-clear pattern; both HighscoresChanged and NewHighscoreFound set
        /// this flag.
        /// </summary>
        public bool highScoreAdded()
        {
            if (newHighScoreFound)
            {
                newHighScoreFound = false;
                return true;
            }
            else
                return false;
        }
        
        void nw_GamerLeft(object sender, Highscores2.GamerEventArgs e)
        {
        }

        void nw_GamerJoined(object sender, Highscores2.GamerEventArgs e)
        {
            
        }

        void nw_TryingConnection(object sender, EventArgs e)
        {
        }

        void nw_SessionEstablished(object sender, Highscores2.SessionEstablishedEventArgs e)
        {
        }

        void nw_SessionDisconnected(object sender, EventArgs e)
        {
            // When a network session ends, ShareSomeHighscores is called on the Network instance.
            Network.Instance.ShareSomeHighscores();
        }

        public void HighscoresChanged(object sender, EventArgs e)
        {
            newHighScoreFound = true;
        }

        void st_UserRefusedStorage(object sender, EventArgs e)
        {
        }

        void st_SaveComplete(object sender, EventArgs e)
        {
            saveComplete = true;
        }

        void st_LoadComplete(object sender, EventArgs e)
        {
            // Asking for just two entries is enough to tell whether any scores were loaded; none
            // means the defaults are added.
            if (getHighScores(2).Length == 0)
            {
                addDefaultScores();
            }
        }

        void st_NewHighscoreFound(object sender, HighscoreEventArgs e)
        {
            newHighScoreFound = true;
        }
    }
}
