/*
 * Keeps a player's score and win/loss tallies, writes them as XML to a save file in a storage
 * container, and turns the win count into a rank name. The constructor builds a threshold table
 * with one entry per rank name. getRating walks that table to find the first threshold that the
 * wins fall below.
 */
using System;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using System.Xml.Serialization;

namespace PuzzleFighter
{
    [Serializable]
    public class Player_Score
    {
        public int score;
        public int totalRoundsPlayed;
        public int totalWins;
        public int totalLosses;

        public int[] benchMarks;

        public string[] rating = {"Newbie", "Beginner", "Green", "Improving", "OKish", "Average", "Showing Potential", "Rather Good", "Awesome",
                                  "Contender", "Serious Contender", "Challenger", "Champion", "Conqueror", "World Champion", "Master of the Universe", "God", "God Slayer" };

        public Player_Score()
        {
            populateBenchMarks();
        }

        public void SaveScores(StorageDevice device)
        {
            StorageContainer container = device.OpenContainer("Puzzle");

            string filename = Path.Combine(container.Path, "playerScores.sav");
            // FileMode.Create replaces any earlier save file of the same name.
            FileStream file = File.Open(filename, FileMode.Create);
            XmlSerializer xs = new XmlSerializer(typeof(Player_Score));

            xs.Serialize(file, this);
            file.Close();

            container.Dispose();
        }

        public void populateBenchMarks()
        {
            // Thresholds run 10, 20, 30 and so on, so rank i covers wins from 10*i to 10*i+9. For
            // example, 25 wins is first below 30 at index 2, which gives "Green".
            benchMarks = new int[rating.Length];

            int playerCount = 10;

            for(int i = 0; i < rating.Length; i++)
            {
                benchMarks[i] = playerCount;
                playerCount += 10;
            }
        }

        public string getRating()
        {
            for (int i = 0; i <= rating.Length; i++)
            {
                // This is reached only when the wins are at or above the last threshold (180 for
                // 18 names), so the top rank is returned instead of reading past the end.
                if(i == rating.Length)
                    return rating[i - 1];

                if (totalWins < benchMarks[i])
                    return rating[i];
            }

            return "";
        }
    }
}
