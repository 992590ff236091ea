// Replacement for the outside Highscores2 library, written from the game's calls: a local
// high-score table kept in a file under SavedGames/ (see README).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;

namespace Highscores2
{
    public class Highscore
    {
        public Highscore(DateTime date, string gamertag, string gametype, int score, int statistic, string data)
        {
            Date = date;
            Gamertag = gamertag;
            Gametype = gametype;
            Score = score;
            Statistic = statistic;
            Data = data;
        }

        public DateTime Date { get; private set; }
        public string Gamertag { get; private set; }
        public string Gametype { get; private set; }
        public int Score { get; private set; }
        public int Statistic { get; private set; }
        public string Data { get; private set; }
    }

    public class HighscoreEventArgs : EventArgs
    {
        public HighscoreEventArgs(Highscore highscore)
        {
            Highscore = highscore;
        }

        public Highscore Highscore { get; private set; }
    }

    /// <summary>
    /// The table of scores, loaded from and saved to highscores.xml in the "Highscores" storage
    /// container. Loading and saving finish before StartLoading and StartSaving return.
    /// </summary>
    public class Storage : GameComponent
    {
        readonly List<Highscore> table = new List<Highscore>();
        StorageDevice device = new StorageDevice("");

        Storage(Game game) : base(game) { }

        public static Storage Instance { get; private set; }

        public event EventHandler HighscoresChanged;
        public event EventHandler LoadComplete;
        public event EventHandler SaveComplete;
        public event EventHandler UserRefusedStorage;
        public event EventHandler<HighscoreEventArgs> NewHighscoreFound;

        public static Storage Attach(Game game, bool debug)
        {
            Instance = new Storage(game);
            game.Components.Add(Instance);
            return Instance;
        }

        string FilePath()
        {
            using (StorageContainer container = device.OpenContainer("Highscores"))
                return Path.Combine(container.Path, "highscores.xml");
        }

        public bool StartLoading()
        {
            string path = FilePath();
            table.Clear();
            if (File.Exists(path))
                foreach (XElement row in XDocument.Load(path).Root.Elements("Highscore"))
                    table.Add(new Highscore(DateTime.Parse((string)row.Attribute("Date"), null, System.Globalization.DateTimeStyles.RoundtripKind),
                        (string)row.Attribute("Gamertag"), (string)row.Attribute("Gametype"), (int)row.Attribute("Score"),
                        (int)row.Attribute("Statistic"), (string)row.Attribute("Data")));
            if (table.Count > 0 && HighscoresChanged != null)
                HighscoresChanged(this, EventArgs.Empty);
            if (LoadComplete != null)
                LoadComplete(this, EventArgs.Empty);
            return true;
        }

        public void ReselectStorage()
        {
            device = new StorageDevice("");
        }

        public bool StartSaving()
        {
            new XDocument(new XElement("Highscores", table.Select(h => new XElement("Highscore",
                new XAttribute("Date", h.Date.ToString("o")), new XAttribute("Gamertag", h.Gamertag),
                new XAttribute("Gametype", h.Gametype ?? ""), new XAttribute("Score", h.Score),
                new XAttribute("Statistic", h.Statistic), new XAttribute("Data", h.Data ?? ""))))).Save(FilePath());
            if (SaveComplete != null)
                SaveComplete(this, EventArgs.Empty);
            return true;
        }

        public void AddHighscore(Highscore highscore, bool share)
        {
            table.Add(highscore);
            if (NewHighscoreFound != null)
                NewHighscoreFound(this, new HighscoreEventArgs(highscore));
        }

        /// <summary>
        /// The best scores first, those of the given gamertag and game type where these are not null.
        /// </summary>
        public Highscore[] QueryHighscores(string gamertag, string gametype, string data, string since, int count)
        {
            return table.Where(h => (gamertag == null || h.Gamertag == gamertag) && (gametype == null || h.Gametype == gametype))
                .OrderByDescending(h => h.Score).Take(count).ToArray();
        }
    }
}
