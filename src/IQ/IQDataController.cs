/*
 * Reads and writes key-value data on the server. SaveData sends one "data" message for a single
 * key, while LoadData batches all keys into one "multidata" list message. Both have generic
 * variants that build the message without sending it. DataReceived stores a single returned key
 * and value in the data model.
 */
using UnityEngine;

using IQ.JSON;

namespace IQ
{
    public class IQDataController : ServerController
    {

        public IQDataController(IQFront aIQ) : base( aIQ )
        {
        }

        public override void DataReceived(Data aData)
        {
            IQDataResponse lResponse = (IQDataResponse)aData;

            // A reply with no key is ignored, so the model is never given a null key.
            if (lResponse.key != null) {
                IQ.dataModel.SetValue( lResponse.key, lResponse.value );
            }
        }

        public void LoadData(string[] aKeys)
        {
            IQListMessage<IQDataLoadRequest> lMessage = LoadData<IQListMessage<IQDataLoadRequest>>( aKeys );
            IQ.MakeRequest( lMessage );
        }

        /// <summary>
        /// Builds the message but does not send it; the non-generic overload sends what this
        /// returns.
        /// </summary>
        public IQListMessage<IQDataLoadRequest> LoadData<T>(string[] aKeys) where T: IQListMessage<IQDataLoadRequest>
        {
            var lContents = new System.Collections.Generic.List<IQDataLoadRequest>();
            // An empty key array still yields a message with an empty list, while a null array
            // throws NullReferenceException here.
            foreach (var iKey in aKeys)
            {
                lContents.Add(new IQDataLoadRequest(iKey));
            }
            return new IQListMessage<IQDataLoadRequest>( "multidata", lContents );
        }

        public void SaveData(string aKey, string aValue)
        {
            IQSingleMessage lMessage = SaveData<IQSingleMessage>( aKey, aValue );
            IQ.MakeRequest( lMessage );
        }

        /// <summary>
        /// Builds the "data" message without sending it, so a caller can send it later or bundle it
        /// itself.
        /// </summary>
        public IQSingleMessage SaveData<T>(string aKey, string aValue) where T: IQSingleMessage
        {
            var lContent = new IQDataSaveRequest(aKey, aValue);
            return new IQSingleMessage( "data", lContent );
        }

    }

}
