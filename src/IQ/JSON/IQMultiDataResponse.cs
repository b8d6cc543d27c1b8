/*
 * Reply data for method multidata: several IQDataResponse entries in list.
 */
using System.Collections.Generic;

namespace IQ.JSON
{
    public class IQMultiDataResponse : IQData
    {
        public IList<IQDataResponse> list;
    }
}
