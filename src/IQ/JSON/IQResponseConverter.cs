/*
 * GetMessage hands the text to JsonConvert with this converter; ReadJson loads a JObject, and
 * CreateResponse builds the IQMessageResponse, recursing into includes. GetDataType turns a method
 * name into a type by scanning the loaded assemblies once per name and caching the result, misses
 * included. All conversion goes through the private serializer rather than the one Json.NET passes
 * in, so its null and error settings always apply.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NDF;
using Debug = NDF.Debug;

namespace IQ.JSON
{
    /// <summary>
    /// Writes IQ messages as JSON, leaving out null members, and reads server replies
    /// {method, data, includes[]} into IQMessageResponse. Reply data is typed
    /// IQ.JSON.IQ{method}Response ("config" gives IQ.JSON.{GAME_NAME}ConfigResponse); a method
    /// without such a type gives plain IQData.
    /// </summary>
    public class IQResponseConverter : JsonConverter
    {
        /// <summary>
        /// Maps a lowercased full type name to the type found for it, or to null when none matched.
        /// </summary>
        private IDictionary<string, Type> typeCache;
        /// <summary>
        /// Used for both reading and writing instead of the serializer passed to the overrides.
        /// </summary>
        private JsonSerializer serializer;

        public IQResponseConverter()
        {
            typeCache = new Dictionary<string, Type>();

            JsonSerializerSettings settings = new JsonSerializerSettings();
            // Null members are left out when writing, and JSON nulls leave fields at their
            // defaults when reading.
            settings.NullValueHandling = NullValueHandling.Ignore;
            // A bad field is logged and left at its default instead of dropping the whole reply.
            settings.Error = (sender, e) => {
                Debug.LogWarningFormat("IQResponseConverter: Error converting value of {0}.{1}. Continuing with default value.", Debug.cat.NETWORK, e.CurrentObject, e.ErrorContext.Member);
                e.ErrorContext.Handled = true;
            };
            serializer = JsonSerializer.Create(settings);
        }

        public override bool CanConvert(Type objectType)
        {
            // Claims IQMessage and every subclass, so any such object handled with this converter
            // goes through WriteJson or ReadJson.
            return typeof(IQMessage).IsAssignableFrom(objectType);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer aSerializer)
        {
            // This converter is not among the private serializer's converters, so FromObject does
            // not loop back into WriteJson.
            JToken.FromObject(value, serializer).WriteTo(writer);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer aSerializer)
        {
            // objectType and existingValue are ignored, so every read yields a new
            // IQMessageResponse; JObject.Load throws if the token is not an object, and GetMessage
            // catches that.
            return CreateResponse(JObject.Load(reader));
        }

        /// <summary>
        /// Returns null when the text is not a valid reply.
        /// </summary>
        public IQMessageResponse GetMessage(string aResponse)
        {
            try
            {
                // Malformed JSON, an include that is not an object, or a data type that does not
                // derive from IQData all end here as null, so callers must check.
                return JsonConvert.DeserializeObject<IQMessageResponse>(aResponse, this);
            }
            catch (Exception e)
            {
                Debug.LogWarningFormat("IQResponseConverter: Could not read reply ({0})", Debug.cat.NETWORK, e.Message);
                return null;
            }
        }

        private IQMessageResponse CreateResponse(JObject aReply)
        {
            IQMessageResponse response = new IQMessageResponse();
            response.method = aReply.Value<string>("method");

            JToken data = aReply["data"];
            // Data that is missing, null, an array or a scalar leaves response.data as
            // constructed; only an object is converted.
            if (data != null && data.Type == JTokenType.Object)
            {
                // Per-field errors are absorbed by the Error handler, but if the resolved type
                // does not derive from IQData the cast throws InvalidCastException, which reaches
                // GetMessage.
                response.data = (IQData)data.ToObject(GetDataType(response.method), serializer);
            }

            // An includes value that is absent or is not an array is skipped without error.
            JArray includes = aReply["includes"] as JArray;
            if (includes != null)
            {
                foreach (JToken include in includes)
                {
                    // Each include is read by the same rules, so includes can nest to any depth.
                    response.includes.Add(CreateResponse((JObject)include));
                }
            }

            return response;
        }

        private Type GetDataType(string aMethod)
        {
            // The check is on the exact lowercase "config"; any other casing, e.g. "Config", is
            // looked up as iq.json.iqconfigresponse. Otherwise "bundles" gives
            // iq.json.iqbundlesresponse, which matches IQBundlesResponse.
            string name = aMethod == "config"
                ? string.Format("{0}.{1}ConfigResponse", GetType().Namespace, Config.GAME_NAME)
                : string.Format("{0}.IQ{1}Response", GetType().Namespace, aMethod);
            // Because both sides are lowercased, the match ignores case: "Bundles" and "BUNDLES"
            // find the same type and share one cache entry.
            name = name.ToLower();

            Type type;
            if (!typeCache.TryGetValue(name, out type))
            {
                // The first lookup of a name walks every type in every loaded assembly; assemblies
                // loaded after a miss are not searched again for that name.
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    foreach (var t in assembly.GetTypes())
                    {
                        // The type == null test keeps the first match when two types differ only
                        // in case or appear in two assemblies.
                        if (type == null && t.FullName.ToLower() == name)
                        {
                            type = t;
                        }
                    }
                }
                // Stored even when null, so an unknown method costs one scan and is read as plain
                // IQData from then on.
                typeCache[name] = type;
            }

            return type ?? typeof(IQData);
        }
    }
}
