/*
 * Handles replies to the batched "multidata" load. The list of key-value pairs is stored in the
 * data model in one call, and then MultiDataSuccessEvent is raised with the raw reply. Errors that
 * the shared error manager reports for "multidata" are forwarded through MultiDataFailedEvent.
 */
using System.Collections.Generic;
using IQ.JSON;

namespace IQ
{
    public class IQMultiDataController : ServerController
    {

        public IQMultiDataController(IQFront aIQ) : base( aIQ )
        {
            IQ.errorManager.ErrorEvent += new ErrorManager.ErrorDelegate( HandleErrorEvent );
        }

        public delegate void HandleMultiDataSuccess(IQMultiDataResponse aResponse);
        public event HandleMultiDataSuccess MultiDataSuccessEvent;

        public event IQErrorController.ErrorDelegate MultiDataFailedEvent;

        private void HandleErrorEvent(string aMethod, int aError, string aMessage)
        {
            if (aMethod != "multidata")
                return;
            if (MultiDataFailedEvent != null)
            {
                // Only three arguments are passed, so the original message parameter takes its
                // default of null.
                MultiDataFailedEvent(aMethod, aError, aMessage);
            }
        }

        public override void DataReceived(Data aData)
        {
            IQMultiDataResponse lResponse = (IQMultiDataResponse)aData;

            var multidata = new Dictionary<string, string>();
            foreach(var singledata in lResponse.list)
            {
                // Dictionary.Add throws on a repeated key, so a reply that lists a key twice stops
                // before the model is updated or the event fires.
                multidata.Add(singledata.key, singledata.value);
            }

            IQ.dataModel.SetValues(multidata);

            if (MultiDataSuccessEvent != null)
            {
                MultiDataSuccessEvent(lResponse);
            }
        }

    }

}
