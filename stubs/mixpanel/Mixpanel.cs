// Stand-in for the Mixpanel Unity SDK (mixpanel.Mixpanel, mixpanel.Value): tracked events and people properties kept in memory.
using System.Collections.Generic;
using System.Globalization;

namespace mixpanel
{
	/// <summary>A JSON-like value: a scalar or a map of named values (the indexer turns it into a map).</summary>
	public class Value
	{
		private readonly object _scalar;
		private Dictionary<string, Value> _map;

		public Value()
		{
		}

		private Value(object scalar)
		{
			_scalar = scalar;
		}

		public Value this[string key]
		{
			get
			{
				Value value;
				return _map != null && _map.TryGetValue(key, out value) ? value : null;
			}
			set
			{
				if (_map == null)
					_map = new Dictionary<string, Value>();
				_map[key] = value;
			}
		}

		public static implicit operator Value(string value) { return new Value(value); }
		public static implicit operator Value(bool value) { return new Value(value); }
		public static implicit operator Value(int value) { return new Value(value); }
		public static implicit operator Value(float value) { return new Value(value); }
		public static implicit operator Value(double value) { return new Value(value); }

		/// <summary>JSON text of the value.</summary>
		public override string ToString()
		{
			if (_map != null)
			{
				List<string> parts = new List<string>();
				foreach (KeyValuePair<string, Value> pair in _map)
					parts.Add(System.Text.Json.JsonSerializer.Serialize(pair.Key) + ":" + (pair.Value == null ? "null" : pair.Value.ToString()));
				return "{" + string.Join(",", parts) + "}";
			}
			if (_scalar is bool)
				return (bool)_scalar ? "true" : "false";
			if (_scalar is string || _scalar == null)
				return _scalar == null ? "null" : System.Text.Json.JsonSerializer.Serialize((string)_scalar);
			return System.Convert.ToString(_scalar, CultureInfo.InvariantCulture);
		}
	}

	public static class Mixpanel
	{
		/// <summary>Every event tracked, in order.</summary>
		public static readonly List<KeyValuePair<string, Value>> Events = new List<KeyValuePair<string, Value>>();

		public static string DistinctId { get; private set; }

		public static People people { get; } = new People();

		public static void Identify(string uniqueId)
		{
			DistinctId = uniqueId;
		}

		public static void Track(string eventName, Value properties)
		{
			Events.Add(new KeyValuePair<string, Value>(eventName, properties));
		}

		/// <summary>Nothing to send: events stay in memory.</summary>
		public static void FlushQueue()
		{
		}

		public class People
		{
			/// <summary>The people properties set, by name.</summary>
			public readonly Dictionary<string, Value> Properties = new Dictionary<string, Value>();

			public string Email { set { Set("$email", value); } }
			public string FirstName { set { Set("$first_name", value); } }
			public string LastName { set { Set("$last_name", value); } }

			public void Set(string property, Value to)
			{
				Properties[property] = to;
			}
		}
	}
}
