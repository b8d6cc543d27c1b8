using System.Collections.Generic;

namespace IQ
{
    /// <summary>
    /// The achievement definitions from the server, looked up by id.
    /// </summary>
    public class AchievementModel : Model
    {
        private IDictionary<int, Achievement> _achievements;

        public AchievementModel(IQFront aIQ) : base(aIQ)
        {
            _achievements = new Dictionary<int, Achievement>();
        }

        public void SetAchievements(IList<Achievement> aAchievements)
        {
            _achievements.Clear();
            foreach (Achievement achievement in aAchievements)
            {
                _achievements[achievement.id] = achievement;
            }
        }

        /// <summary>
        /// Returns null for an id the server has not sent.
        /// </summary>
        public Achievement GetAchievement(int aID)
        {
            Achievement achievement;
            _achievements.TryGetValue(aID, out achievement);
            return achievement;
        }

        public override void Reset()
        {
            _achievements.Clear();
        }
    }
}
