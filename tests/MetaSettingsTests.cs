using BriraVel;
using DarkTonic.MasterAudio;
using Xunit;

[Collection("Engine")]
public class MetaSettingsTests
{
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
}
