/*
 * Passes each config reply straight to the config model as an IConfigResponse; the cast throws if
 * the data does not implement that interface.
 */
using UnityEngine;

using IQ.JSON;

namespace IQ
{
    public class IQConfigController : ServerController
    {

        public IQConfigController(IQFront aIQ) : base( aIQ )
        {
        }

        public override void DataReceived(Data aData)
        {
            IQ.configModel.SetData( (IConfigResponse)aData );
        }

    }

}
