using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Puts the one process the tests share back to what a new start of the app finds. Every test
/// class's constructor (or its class fixture's) calls Run first; a second game inside one test
/// (a restart on the same device) calls Restart.
/// </summary>
public static class TestReset
{
	// Every static field of the game and of the stand-ins that code may change, with its value
	// before the first test and, for a list, set or dictionary, the items it held then.
	static List<(FieldInfo field, object value, object[] items)> _fresh;

	// Application.persistentDataPath of tests that name no save folder: this run's own, not the
	// stand-in's default one shared by every run on the machine.
	static readonly string Data = Path.Combine(Path.GetTempPath(), "GameTests-" + Environment.ProcessId);

	/// <summary>A new player on a new device: a restart, an empty data folder, a server that knows nobody.</summary>
	public static void Run()
	{
		Restart();
		if (Directory.Exists(Data))
			Directory.Delete(Data, true);
		Application.persistentDataPath = Data;
		// The server stand-in keeps its players, sent logs and switches across its starts.
		Type server = typeof(IQServer.Server);
		lock (Field(server, "_lock"))
		{
			((IList)Field(server, "_users")).Clear();
			((IList)Field(server, "Logs")).Clear();
		}
		IQServer.Server.AllowPurchases = false;
		IQServer.Server.ClockShift = TimeSpan.Zero;
	}

	/// <summary>
	/// The app started again: the engine emptied, then every static of the game and the stand-ins
	/// (singletons, login state, switches, handlers of objects gone) as before the first test.
	/// Files and the server stay.
	/// </summary>
	public static void Restart()
	{
		// Teardown first: OnDestroy handlers reach statics (IQLogic.GetInstance, say).
		EngineHost.Reset();
		if (_fresh == null)
		{
			_fresh = Statics().Select(f => (f, f.GetValue(null), Items(f.GetValue(null)))).ToList();
			AppDomain.CurrentDomain.ProcessExit += (s, e) => { if (Directory.Exists(Data)) Directory.Delete(Data, true); };
			return;
		}
		foreach (var (field, value, items) in _fresh)
		{
			if (!field.IsInitOnly)
				field.SetValue(null, value);
			if (items != null)
				Refill(value, items);
		}
	}

	static object Field(Type type, string name)
	{
		return type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(null);
	}

	static IEnumerable<FieldInfo> Statics()
	{
		var assemblies = new[] { typeof(BriraVel.Profile).Assembly, typeof(EngineHost).Assembly };
		return assemblies.SelectMany(a => a.GetTypes())
			.Where(t => !t.ContainsGenericParameters)
			.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			.Where(f => !f.IsLiteral && !f.IsDefined(typeof(ThreadStaticAttribute)))
			.Where(f => !f.IsInitOnly || Items(f.GetValue(null)) != null);
	}

	// The items of a collection from System.Collections.*, or null for any other value.
	static object[] Items(object value)
	{
		if (value == null || value is Array || value.GetType().Namespace == null || !value.GetType().Namespace.StartsWith("System.Collections"))
			return null;
		if (value is IDictionary dictionary)
		{
			var entries = new List<object>();
			for (IDictionaryEnumerator entry = dictionary.GetEnumerator(); entry.MoveNext(); )
				entries.Add(entry.Entry);
			return dictionary.IsReadOnly ? null : entries.ToArray();
		}
		if (Add(value.GetType()) == null || value.GetType().GetMethod("Clear", Type.EmptyTypes) == null)
			return null;
		return ((IEnumerable)value).Cast<object>().ToArray();
	}

	static MethodInfo Add(Type type)
	{
		return type.GetMethods().FirstOrDefault(m => m.Name == "Add" && m.GetParameters().Length == 1);
	}

	static void Refill(object collection, object[] items)
	{
		collection.GetType().GetMethod("Clear", Type.EmptyTypes).Invoke(collection, null);
		if (collection is IDictionary dictionary)
		{
			foreach (DictionaryEntry entry in items)
				dictionary.Add(entry.Key, entry.Value);
			return;
		}
		MethodInfo add = Add(collection.GetType());
		foreach (object item in items)
			add.Invoke(collection, new[] { item });
	}
}
