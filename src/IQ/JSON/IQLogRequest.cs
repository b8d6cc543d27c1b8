/*
 * Request data for a log call: a message, the kind of entry, and typed extra data.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace IQ.JSON
{
    public class IQLogRequest : IQData
    {
        public enum Type
        {
            Sys_Info,
            Client_Info,
            Client_Debug,
            Client_Stat,
            Facebook_Cancel,
            Facebook_Apprequest
        }

        public string message;
        /// <summary>
        /// StringEnumConverter writes the member name, e.g. "Client_Stat" rather than its number 3,
        /// so renaming a member changes what is sent while reordering does not.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public Type type;
        public AbstractLogData data;

        public IQLogRequest(string aMessage, Type aType, AbstractLogData aData)
        {
            message = aMessage;
            type = aType;
            data = aData;
        }
    }
}
