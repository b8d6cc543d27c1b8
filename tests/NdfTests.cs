using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The shared helpers' rules that the pop-ups, spawners, texts and saved flags rest on.
[Collection("Engine")]
public class NdfTests
{
	public NdfTests()
	{
		TestReset.Run();
	}

	// The pop-up controller peeks and pops an empty stack when nothing is open.
	[Fact]
	public void EmptyStackGivesDefaultAndSortPutsTheLastItemOnTop()
	{
		var stack = new CustomStack<string>();
		Assert.Null(stack.Peek());
		Assert.Null(stack.Pop());
		Assert.Equal(0, stack.Count);

		// The fly spawner sorts by descending spawn time so the earliest spawn is popped first.
		var queue = new CustomStack<float>();
		queue.Push(2f);
		queue.Push(5f);
		queue.Push(1f, true);
		queue.Sort((x, y) => y.CompareTo(x));
		Assert.Equal(5f, queue.PeekFirst());
		Assert.Equal(1f, queue.Pop());
		Assert.Equal(2f, queue.Pop());
		Assert.Equal(1, queue.Count);
	}

	[Fact]
	public void LotteryFollowsWeightsWhiteListAndSeed()
	{
		var lottery = new KeyLottery();
		lottery.AddKey(1, "rare");
		lottery.AddKey(3, "common");
		lottery.AddKey(5, "banned", new List<string> { "rare", "common" });
		Assert.Equal(2, lottery.Count);

		int rare = 0;
		for (int i = 0; i < 4000; i++)
		{
			string key = lottery.Get();
			Assert.NotEqual("banned", key);
			if (key == "rare")
				rare++;
		}
		Assert.InRange(rare, 850, 1150);

		// Reseeding the loot table replays the same drops.
		var loot = new KeyLottery(new Dictionary<string, int> { { "a", 1 }, { "b", 1 }, { "c", 0 } }, 7);
		Assert.Equal(2, loot.Count);
		var first = new List<string>();
		for (int i = 0; i < 20; i++)
			first.Add(loot.Get());
		loot.ResetRNG(7);
		for (int i = 0; i < 20; i++)
			Assert.Equal(first[i], loot.Get());
	}

	[Fact]
	public void MissingTextKeyComesBackAsTheKeyAndArgumentsAreFormatted()
	{
		LanguageData previous = Localizator.ChangeLanguage(null);
		var language = new LanguageData { ID = "NDFTEST", DataFilePath = "Localization/NDFTEST.json" };
		Localizator.AddLanguage(language, "{ \"poverty\": \"You need {0} more honey.\", \"title\": \"weekly challenge\" }");
		try
		{
			Assert.Same(language, Localizator.ChangeLanguage(new LanguageData { ID = "NDFTEST" }));
			Assert.True(Localizator.IsReady);
			Assert.Equal("no_such_key", Localizator.GetValueByKey("no_such_key"));
			Assert.Equal("YOU NEED 25 MORE HONEY.", Localizator.GetValueByKey("poverty", Localizator.FormattingStyle.UPPERCASE, 25));
			Assert.Equal("Weekly Challenge", Localizator.GetValueByKey("title", Localizator.FormattingStyle.CAPITALIZE));
			Assert.Equal("2d 03:04:05", Localizator.FormatSecondsToTimeFormat(2 * 86400 + 3 * 3600 + 4 * 60 + 5, true));
		}
		finally
		{
			if (previous != null)
				Localizator.ChangeLanguage(previous);
		}
	}

	// Flags are kept as plain ints, so a counter from AddInt reads back through PlayerPrefs too.
	[Fact]
	public void PlayerPrefsPlusKeepsBoolsAndIntsAsPlainInts()
	{
		string file = Path.Combine(Path.GetTempPath(), "NdfTests-" + Guid.NewGuid().ToString("N") + ".json");
		PlayerPrefs.FilePath = file;
		try
		{
			Assert.True(PlayerPrefsPlus.GetBool("TUTORIAL", true));
			PlayerPrefsPlus.SetBool("TUTORIAL", false);
			Assert.False(PlayerPrefsPlus.GetBool("TUTORIAL", true));

			Assert.Equal(1, PlayerPrefsPlus.AddInt("SENT", 1));
			Assert.Equal(3, PlayerPrefsPlus.AddInt("SENT", 2));
			PlayerPrefsPlus.SetInt("NEXT", int.MaxValue);

			// A restart reads the values back from the file.
			PlayerPrefs.FilePath = file;
			Assert.False(PlayerPrefsPlus.GetBool("TUTORIAL", true));
			Assert.Equal(3, PlayerPrefs.GetInt("SENT", -1));
			Assert.Equal(int.MaxValue, PlayerPrefsPlus.GetInt("NEXT", 0));
		}
		finally
		{
			PlayerPrefs.FilePath = null;
			File.Delete(file);
		}
	}
}
