/*
 * Sends client log entries to the server as "log" messages through IQFront. Log is the single
 * sending path; the other methods choose a log type and wrap their arguments in a matching data
 * object. Replies are ignored.
 */
using System;
using UnityEngine;

using IQ.JSON;

namespace IQ
{
    public class IQLogController : ServerController
    {

        public IQLogController(IQFront aIQ) : base( aIQ )
        {
        }

        public override void DataReceived(Data aData)
        {
        }

        public void Log(string aMessage, IQLogRequest.Type aLogType, AbstractLogData aLogData)
        {
            var iqRequestData = new IQLogRequest(aMessage, aLogType, aLogData);
            var message = new IQSingleMessage("log", iqRequestData);
            IQ.MakeRequest(message);
        }

        public void EventLog(string aMessage)
        {
            // A system info entry carries only its text, with null log data.
            Log( aMessage, IQLogRequest.Type.Sys_Info, null );
        }

        public void ClientInfo(string aMessage, string aData = "")
        {
            var logData = new IQLogClientInfoData(aMessage, aData);
            // The message appears twice: once as the log text and once inside the client info
            // data.
            Log( aMessage, IQLogRequest.Type.Client_Info, logData );
        }

        public void ClientDebug(string aDebugData)
        {
            var logData = new IQLogClientDebugData(aDebugData);
            // Debug and stat entries send an empty message, so their content travels only in the
            // data object.
            Log( string.Empty, IQLogRequest.Type.Client_Debug, logData );
        }

        public void ClientStat(string aKey, int aValue)
        {
            var logData = new IQLogClientStatData(aKey, aValue);
            Log( string.Empty, IQLogRequest.Type.Client_Stat, logData );
        }

    }

}
