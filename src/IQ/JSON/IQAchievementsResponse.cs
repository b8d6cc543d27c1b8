/*
 * Reply data for method achievements: the list of Achievement objects.
 */
using System.Collections.Generic;

namespace IQ.JSON
{
    public class IQAchievementsResponse : IQData
    {
        public IList<Achievement> list;
    }
}
