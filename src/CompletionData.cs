/*
 * Holds one level's completion results: its ID, total time, number of calls, enemies killed and a
 * scene flag, each behind a plain get/set property.
 */
using Microsoft.Xna.Framework;

namespace ProjAlpha
{
    public class CompletionData
    {
        string levelID;
        double totalLevelTime;
        int numCalls;
        int numEnemiesKilled;
        bool openScene;

        /// <summary>
        /// Time and call count start at their type's maximum values, and kills start at zero until
        /// real results are assigned.
        /// </summary>
        public CompletionData()
        {
            levelID = "";
            TotalLevelTime = double.MaxValue;
            numCalls = int.MaxValue;
            numEnemiesKilled = 0;
            openScene = false;
        }


        public string LevelID
        {
            get { return levelID; }
            set { levelID = value; }
        }
        public double TotalLevelTime
        {
            get { return totalLevelTime; }
            set { totalLevelTime = value; }
        }
        public int NumCalls
        {
            get { return numCalls; }
            set { numCalls = value; }
        }

        public int NumEnemiesKilled
        {
            get { return numEnemiesKilled; }
            set { numEnemiesKilled = value; }
        }

        public bool OpenScene
        {
            get { return openScene; }
            set { openScene = value; }
        }
    }
}
