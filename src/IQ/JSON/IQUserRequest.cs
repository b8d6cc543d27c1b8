using System.Collections.Generic;

namespace IQ.JSON
{
    /// <summary>
    /// Asks for the given users, or for the signed-in player when id is null.
    /// </summary>
    public class IQUserRequest : IQData
    {
        public bool previous;
        public bool compact;
        public IList<int> id;
    }
}
