/*
 * Newtonsoft converter that accepts any type and re-deserializes each token with its own lenient
 * settings. GetMessage parses a response into an FBMessage through this converter, while
 * GetMessage<T> parses straight into a given FBData type.
 */
using UnityEngine;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Reflection;
using IQ;

namespace VELRATO
{
	public class FBResponseConverter : JsonConverter
	{
		JsonSerializerSettings settings;

		public FBResponseConverter()
		{
			// These settings hold no converters, so deserializing with them never re-enters this
			// converter.
			settings = new JsonSerializerSettings ();
			settings.NullValueHandling = NullValueHandling.Ignore;
			settings.Error = delegate(object sender, Newtonsoft.Json.Serialization.ErrorEventArgs e) {
				Debug.LogWarning(string.Format("Error converting value of {0}.{1}. Verify that value is properly assigned. Continuing with default value.", e.CurrentObject, e.ErrorContext.Member));

				// Marking the error handled lets deserialization continue and leaves the failing
				// member at its default value.
				e.ErrorContext.Handled = true;
			};
		}

		public override bool CanConvert (Type objectType)
		{
			return true;
		}

		/// <summary>
		/// Scans every loaded assembly for a type whose full name matches case-insensitively, and
		/// returns the first match or null.
		/// </summary>
		public Type GetTypeByName(string name)
		{
			var assemblies = AppDomain.CurrentDomain.GetAssemblies();

			foreach (var assembly in assemblies)
			{
				foreach (var type in assembly.GetTypes())
				{
					if (type.FullName.ToLower() == name.ToLower())
					{
						return type;
					}
				}
			}

			return null;
		}

		public override object ReadJson (JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			// Loads the whole token, then deserializes its text with this converter's own settings
			// instead of the passed serializer.
			return JsonConvert.DeserializeObject(JToken.Load(reader).ToString(), objectType, settings);
		}

		FBMessage CreateMessage(Type aType, string messageType, JsonSerializer serializer, JToken aData)
		{
			var obj = JsonConvert.DeserializeObject(aData.ToString(), aType, settings);
			return new FBMessage (messageType, (FBData)obj);
		}

		public override bool CanWrite {
			get {
				return true;
			}
		}

		public override void WriteJson (JsonWriter writer, object value, JsonSerializer serializer)
		{
			throw new NotSupportedException ();
		}

		public FBMessage GetMessage (string aResponse)
		{
			return JsonConvert.DeserializeObject<FBMessage>(aResponse, this);
		}

		public FBData GetMessage<T> (string aResponse) where T:FBData
		{
			return JsonConvert.DeserializeObject(aResponse, typeof(T), settings) as T;
		}
	}

}
