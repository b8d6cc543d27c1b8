using BriraVel;
using DarkTonic.MasterAudio;
using Xunit;

[Collection("Engine")]
public class MetaSettingsTests
{
	public MetaSettingsTests()
	{
		TestReset.Run();
	}

	// The lobby's settings: the music and sound switches are applied at once and are still off
	// after a restart.
	[Fact]
	public void MusicAndSoundSwitchesAreAppliedAndKept()
	{
		string save;
		using (var game = new MetaGame(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "MetaSettings-" + System.Guid.NewGuid().ToString("N"))))
		{
			save = game.Save;
			game.Run("tap SettingsButton", "wait 1", "tap Toggle_Music/ToggleItem", "tap Toggle_Sounds/ToggleItem");
			Assert.Equal("settings", game.OpenPopup);
			Assert.False(Profile.GetOptions().MusicEnabled);
			Assert.Equal(0f, PersistentAudioSettings.MusicVolume);
			Assert.Equal(0f, PersistentAudioSettings.MixerVolume);
		}
		using (var game = new MetaGame(save))
		{
			Assert.False(Profile.GetOptions().MusicEnabled);
			Assert.False(Profile.GetOptions().AudioFXEnabled);
			Assert.Equal(0f, PersistentAudioSettings.MusicVolume);
		}
		System.IO.Directory.Delete(save, true);
	}

	// The settings' language popup: a language chosen there is used at once and after a restart.
	[Fact]
	public void ChosenLanguageIsUsedAndKept()
	{
		string save = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "MetaLanguage-" + System.Guid.NewGuid().ToString("N"));
		try
		{
			using (var game = new MetaGame(save))
			{
				game.Run("tap SettingsButton", "wait 1", "tap LanguageButton", "wait 1", "tap DE", "wait 1");
				Assert.Equal("settings", game.OpenPopup);
				Assert.Equal("DE", Profile.GetOptions().CurrentLanguageData.ID);
			}
			using (var game = new MetaGame(save))
			{
				Assert.Contains("Text_Title: EINSTELLUNGEN", game.Run("tap SettingsButton", "wait 1", "screen"));
				Assert.Contains("Text_Title: SPRACHE", game.Run("tap LanguageButton", "wait 1", "screen"));
			}
		}
		finally
		{
			// The texts are one per process; later tests read English.
			Localizator.ChangeLanguage(new LanguageData { ID = "EN" });
			System.IO.Directory.Delete(save, true);
		}
	}

	// Signed in, the settings offer to disconnect; confirming signs out of Facebook and the server.
	[Fact]
	public void DisconnectSignsOut()
	{
		using (var game = new MetaGame())
		{
			Assert.True(game.Until(() => IQ.ConnectionChecker.Instance.IsConnected));
			Facebook.Unity.FB.Init("meta-disconnect-" + System.Guid.NewGuid().ToString("N"), true, true, true, false, true, null, "en_US", null, null);
			game.Run("tap FacebookLoginButton");
			Assert.True(game.Until(() => WeeklyChallengeHelper.IsAuthenticated));

			game.Run("wait 1", "tap SettingsButton", "wait 1", "tap FBDisconnectButton", "wait 1");
			Assert.Equal("disconnect_confirm", game.OpenPopup);
			game.Run("tap ConfirmDisconnectButton", "wait 1");
			Assert.False(IQLogic.GetInstance().IQF.authenticationModel.Authenticated);
			Assert.False(Facebook.Unity.FB.IsLoggedIn);
			Assert.False(PlayerPrefsPlus.GetBool("BRIRAVEL::YESPLEASECONNECTOFB", true));
			Assert.Contains("FacebookLoginButton", game.Run("screen"));
		}
	}
}
