/*
 * Turns server JSON envelopes of the form {type, data} into AServMessage objects whose payload
 * class is chosen by the "cmd" field inside data, and turns outgoing objects back into that
 * envelope. ReadJson builds candidate class names from cmd and resolves them through
 * GetTypeByName. GetTypeByName scans every loaded assembly once per name and caches hits and
 * misses alike. CreateMessage then deserializes the data token into the resolved class with
 * lenient settings. GetMessage is the entry point and hands this converter to Json.NET, which
 * routes the root object to ReadJson.
 */
using IQ.JSON;
using NDF;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using VELRATO;

namespace IQ {
    public class AServResponseConverter : JsonConverter {

        /// <summary>
        /// Keys are lowercased full type names; a null value records that no type of that name
        /// exists, so a failed lookup is not repeated.
        /// </summary>
        private IDictionary<string, Type> typeCache;
        private JsonSerializerSettings settings;

        public AServResponseConverter() {
            typeCache = new Dictionary<string, Type>();
            settings = new JsonSerializerSettings();
            settings.NullValueHandling = NullValueHandling.Ignore;
            // Any member that fails to convert is logged and marked handled, so deserialization
            // goes on and that member keeps its default value instead of the whole message
            // failing.
            settings.Error = (sender, e) => {
                UnityEngine.Debug.LogWarning(String.Format(
                    "AServResponseConverter: Error converting value of {0}.{1}. Verify that value is properly assigned. Continuing with default value.",
                    e.CurrentObject.ToString(),
                    e.ErrorContext.Member.ToString()));

                e.ErrorContext.Handled = true;
            };
        }

        /// <summary>
        /// Returning true for every type means whatever root type is requested through this
        /// converter is read by ReadJson.
        /// </summary>
        public override bool CanConvert(Type objectType) {
            return true;
        }

        /// <summary>
        /// The lookup ignores case, e.g. "IQ.AServUserResponse" and "iq.aservuserresponse" share
        /// one cache entry. A stored null is still found by ContainsKey, so a known miss returns
        /// null at once without rescanning. If several types differ only in case, the first found
        /// in assembly order wins.
        /// </summary>
        public Type GetTypeByName(string name) {
            var lowname = name.ToLower();

            if(typeCache.ContainsKey(lowname)) {
                return typeCache[lowname];
            }

            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach(var a in assemblies) {
                foreach(var t in a.GetTypes()) {
                    if(t.FullName.ToLower() == lowname) {
                        typeCache[lowname] = t;
                        return t;
                    }
                }
            }
            typeCache[lowname] = null;
            return null;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) {
            var o = JObject.Load(reader);

            var type = o.Value<string>("type");
            var data = o.Value<JToken>("data");


            // An envelope whose data or cmd is missing makes this line or the StartsWith below
            // throw.
            var cmd = data.Value<string>("cmd");

            // Commands prefixed "iq_" are folded into one "iq" command: e.g. cmd "iq_purchase"
            // becomes cmd "iq" with iqcmd "purchase", and the lookup below searches for
            // AServiqResponse. The data token itself is rewritten, so the typed payload sees both
            // fields.
            if(cmd.StartsWith("iq_")) {
                data["cmd"] = "iq";
                data["iqcmd"] = cmd.Substring(3);
                cmd = "iq";
            }

            AServMessage message = null;

            // Resolution order is the converter's own namespace, then AServMessage's namespace,
            // then the bare name with no namespace, and finally the generic AServData when none of
            // these exists.
            Type responseType = GetTypeByName(string.Format("{0}.AServ{1}Response", GetType().Namespace, cmd));
            if(responseType == null) {
                responseType = GetTypeByName(string.Format("{0}.AServ{1}Response", typeof(AServMessage).Namespace, cmd));
            }
            if(responseType != null) {
                message = CreateMessage(responseType, type, serializer, data);
            } else {
                responseType = GetTypeByName(string.Format("AServ{0}Response", cmd));
                if(responseType != null) {
                    message = CreateMessage(responseType, type, serializer, data);
                } else {
                    message = CreateMessage(typeof(AServData), type, serializer, data);
                }
            }

            return message;

        }

        public AServMessage GetMessage(string aResponse) {
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            // Passing this converter makes Json.NET call ReadJson for the root AServMessage.
            var message = JsonConvert.DeserializeObject<AServMessage>(aResponse, this);
            stopwatch.Stop();
            return message;
        }

        private AServMessage CreateMessage(Type aType, string messageType, JsonSerializer serializer, JToken aData) {
            // The data token is turned back into text and parsed again with settings that do not
            // include this converter, so nested objects follow ordinary Json.NET rules rather than
            // re-entering ReadJson. If the resolved type is not an AServData, the "as" cast leaves
            // the message with a null payload.
            var typedData = JsonConvert.DeserializeObject(aData.ToString(), aType, settings);

            return new AServMessage(messageType, typedData as AServData);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
            // Non-object values are written unchanged. Objects are reshaped into the envelope that
            // ReadJson expects: the method moves into data as cmd, type "user" is put first, and
            // the method and id properties are removed.
            JToken o = JToken.FromObject(value);

            if(o.Type != JTokenType.Object) {
                o.WriteTo(writer);
            } else {
                var obj = (JObject)o;
                var data = obj.Value<JObject>("data");
                var meth = obj.Value<string>("method");
                // These five methods get the "iq_" prefix that ReadJson later splits off, e.g.
                // "purchase" becomes "iq_purchase". Any other method is joined without an
                // underscore, e.g. "stats" becomes "iqstats".
                if((meth == "purchase") || (meth == "feed") || (meth == "apprequest") || (meth == "log") || (meth == "user")) {
                    meth = "iq_" + meth;
                } else {
                    meth = "iq" + meth;
                }
                data.AddFirst(new JProperty("cmd", meth));
                obj.AddFirst(new JProperty("type", "user"));
                obj.Remove("method");
                obj.Remove("id");
                obj.WriteTo(writer);
            }


        }

        public override bool CanWrite {
            get {
                return true;
            }
        }

    }
}
