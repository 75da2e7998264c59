/*
 * Shared test harness: each test gets a new random data folder, and the static log captures debug
 * output and opened URLs. Load gives a clean start, while Reload keeps the stored data to simulate
 * the next run of the game. The log and lists are static, so the assembly disables parallel tests.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Test helper: a fresh data folder, a scene loaded as the example loads it, and the log.</summary>
public static class TestGame
{
	public static readonly List<string> Log = new List<string>();
	public static readonly List<string> Urls = new List<string>();
	public static readonly PublisherServer Server = new PublisherServer(Path.GetTempFileName());

	/// <summary>
	/// Runs once: web requests go to the local server, and invariant culture keeps number formats
	/// like "12.5 km" the same on every machine.
	/// </summary>
	static TestGame()
	{
		WWW.proxy = Server.Url;
		System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
		System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
		Application.urlOpened = Urls.Add;
	}

	public static void Fresh()
	{
		// A new random folder means no stored data carries over between tests.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName());
		Log.Clear();
		Urls.Clear();
		// The Log list is cleared, and from here on it collects every debug message.
		Debug.output = m => Log.Add(m);
		NativeDialogs.Instance.Close();
		Billing.SetPaidForTest(false);
		Time.timeScale = 1;
	}

	public static void Load(string scene)
	{
		Fresh();
		Host.Load(scene);
	}

	/// <summary>The next run of the game: same stored data, the scene loaded anew.</summary>
	public static void Reload(string scene)
	{
		Log.Clear();
		Host.Load(scene);
	}

	public static void Run(params string[] commands)
	{
		// Commands run in the order given, so a frame wait can come before a click in one call.
		foreach (var c in commands) Host.Run(c);
	}

	public static T Get<T>(string path) where T : class { return Host.Find(path).GetComponent<T>(); }
	public static string Text(string path) { return Get<UILabel>(path).text; }
	public static QueryConfig Config { get { return DataManagerController.Instance.queryConfig; } }
}
