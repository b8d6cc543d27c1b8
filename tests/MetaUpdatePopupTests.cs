/*
 * An update-popup test copies a zipped data fixture to a temporary file and sets
 * IsNewVersionAvailable in its LoadableSettings.json. It then points DataManager.DataUrl at the
 * copy and reloads the game. The test follows the game until it stops at the update popup in
 * Bootstrap, then checks the store URL printed when the button is tapped. Finally it checks that a
 * focus cycle brings up a new popup.
 */
using System;
using System.IO;
using System.IO.Compression;
using BriraVel;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[Collection("Engine")]
public class MetaUpdatePopupTests
{
	public MetaUpdatePopupTests()
	{
		TestReset.Run();
	}

	// When this version's data says a newer one is out, the next start stops at the update popup
	// instead of the lobby; its button opens the store page, and coming back reloads the game.
	[Fact]
	public void NewVersionStopsAtUpdatePopup()
	{
		// A unique temporary copy leaves the fixture unchanged for other tests.
		string zip = Path.Combine(Path.GetTempPath(), "MetaUpdate-" + Guid.NewGuid().ToString("N") + ".zip");
		File.Copy(Path.Combine(AppContext.BaseDirectory, "1-2-4.zip"), zip);
		using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Update))
		{
			ZipArchiveEntry entry = archive.GetEntry("LoadableSettings.json");
			JObject settings;
			using (var reader = new StreamReader(entry.Open()))
				settings = JObject.Parse(reader.ReadToEnd());
			settings["IsNewVersionAvailable"] = true;
			// The entry is replaced rather than rewritten in place. Writing into the opened entry
			// would leave old bytes past the new end if the text got shorter.
			entry.Delete();
			using (var writer = new StreamWriter(archive.CreateEntry("LoadableSettings.json").Open()))
				writer.Write(settings.ToString());
		}

		TextWriter console = Console.Out;
		try
		{
			using (var game = new MetaGame())
			{
				DataManager.DataUrl = new Uri(zip).AbsoluteUri;
				Profile.ReloadGame();
				Assert.True(game.Until(() => MetaGame.InScene("Bootstrap") && game.OpenPopup == "update"));
				// After 25 more frames the game is still in Bootstrap, which shows it stopped
				// there instead of going on to the lobby.
				game.Run("wait 25");
				Assert.Equal("Bootstrap", SceneManager.GetActiveScene().name);

				var output = new StringWriter();
				// OpenURL is printed to the console, so the output is captured to check the URL.
				Console.SetOut(output);
				game.Run("tap UpdateButton");
				Assert.Contains("OpenURL: market://details?id=com.RenveRa.BriraVel", output.ToString());

				GameObject popup = UnityEngine.Object.FindObjectOfType<UpdatePopupController>().gameObject;
				game.Run("focus off", "focus on");
				// The old popup compares equal to null once destroyed. Its destruction together
				// with a new update popup shows that the game reloaded.
				Assert.True(game.Until(() => popup == null && MetaGame.InScene("Bootstrap") && game.OpenPopup == "update"));
			}
		}
		finally
		{
			// The console and the temporary file are restored even when an assertion fails.
			Console.SetOut(console);
			File.Delete(zip);
		}
	}
}
