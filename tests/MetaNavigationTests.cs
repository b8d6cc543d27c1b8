using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class MetaNavigationTests
{
	public MetaNavigationTests()
	{
		TestReset.Run();
	}

	static string Music
	{
		get
		{
			AudioClip clip = PlaylistController.InstanceByName("PlaylistMusic").ActiveAudioSource.clip;
			return clip == null ? null : clip.name;
		}
	}

	// Scene buttons go through the fader (input off while it runs) and each scene starts its music:
	// lobby, battle, the battle's treasure button to the shop, the shop's back button to the lobby.
	[Fact]
	public void SceneButtonsFadeBetweenScenesWithTheirMusic()
	{
		using (var game = new MetaGame())
		{
			Assert.Equal("meta", Music);

			game.Run("tap PlayButton");
			Assert.NotNull(Object.FindObjectOfType<SceneFader>());
			Assert.False(tk2dUIManager.Instance.InputEnabled);
			game.Reach("Battle");
			game.Run("wait 2");
			Assert.StartsWith("bb_gameplay", Music);
			Assert.True(tk2dUIManager.Instance.InputEnabled);
			Assert.Null(Object.FindObjectOfType<SceneFader>());

			game.Run("tap TreasureButton");
			game.Reach("Shop");
			Assert.Equal(ShopSceneController.TargetShopType.Treasure, ShopSceneController.TargetShop);

			game.Run("wait 1", "tap BackButton");
			game.Reach("Meta");
			game.Run("wait 1");
			Assert.Equal("meta", Music);
		}
	}
}
