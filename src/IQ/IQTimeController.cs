/*
 * Requests the server time and stores the Unix time from the response in the time model.
 */
using UnityEngine;

namespace IQ
{
    public class IQTimeController : ServerController
    {
        public IQTimeController(IQFront aIQ) : base(aIQ) { }

        public override void DataReceived(Data aData)
        {
            JSON.IQTimeResponse response = aData as JSON.IQTimeResponse;

            IQ.timeModel.UnixTime = response.unix_time;
        }

        public void Time()
        {
            JSON.IQTimeRequest data = new JSON.IQTimeRequest();
            JSON.IQSingleMessageHTTPRequest request = new JSON.IQSingleMessageHTTPRequest("time", data);

            IQ.MakeRequest(request);
        }
    }
}
