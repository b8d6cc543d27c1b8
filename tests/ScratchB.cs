using System;
using System.Linq;
using BriraVel;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ScratchB : IClassFixture<BattleBGame>
{
	readonly BattleBGame _game;
	public ScratchB(BattleBGame g) { _game = g; }

	[Fact]
	public void EachFly()
	{
		foreach (string id in DataManager.GetFlyData().Keys)
		{
			_game.Battle();
			EngineHost.Exceptions.Clear();
			FlyBase f = BattleBGame.Fly(id, 6, 0);
			int hp = f.Health.Value;
			string path = "";
			for (int i = 0; i < 150; i++) { EngineHost.Frame(); if (i % 30 == 0) path += " (" + f.transform.position.x.ToString("0.0") + "," + f.transform.position.y.ToString("0.0") + ")"; }
			int beesHp = Game().Player.Bees.Sum(b => b.Health.Value);
			f.Health.Kill();
			for (int i = 0; i < 60; i++) EngineHost.Frame();
			Console.WriteLine("FLY " + id + " hp " + hp + " path" + path + " alive " + f.gameObject.activeSelf + " beesHp " + beesHp + " flies " + Game().FlySpawner.CurrentFlyCount + " exc " + string.Join(" | ", EngineHost.Exceptions.Select(e => e.GetType().Name + ":" + e.Message + " @ " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim())));
		}
	}
	static GameController Game() { return GameController.Instance; }
}
