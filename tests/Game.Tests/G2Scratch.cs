using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
	public class G2Scratch
	{
		readonly ITestOutputHelper o;
		public G2Scratch(ITestOutputHelper o) { this.o = o; }

		[Fact]
		public void Run()
		{
			TestGame.Fresh();
			Example.Scenes.RegisterAll();
			Example.Scenes.RegisterLevels();
			Utils.PlayerPrefManager.SetInt(Utils.PlayerVariable.IsTutorialComplete, 1);
			int level = int.Parse(Environment.GetEnvironmentVariable("G2LEVEL") ?? "1");
			Host.Start(1 + level);
			LevelManager.GetInstance().SetSelectedLevel(level - 1);
			Host.Run(3);
			Example.Program.Click("SkipComic");
			Host.Run(3);
			Host.KeyDown(KeyCode.RightArrow);
			string[] watch = { "ExplosiveBarrel1", "ExplosiveBarrel2", "Fire1", "RollingBarrel1", "RollingBarrel2", "PowderKeg1", "Cart1", "Cart2", "Wheel1", "Cloud1", "Sky" };
			for(int s = 0; s < 60; s++)
			{
				Host.RunSeconds(0.5f);
				if(s % 2 == 0) { Host.KeyDown(KeyCode.Space); Host.Step(); Host.KeyUp(KeyCode.Space); }
				GameManager gm = GameManager.GetInstance();
				var ais = UnityEngine.Object.FindObjectsOfType<AI>();
				string line = $"t={Time.time:0.0} {gm.GetGameState()} hp={PlayerManager.GetInstance().playerHealth} px={PlayerManager.GetInstance().playerObject?.transform.position.x:0.0} kills={PlayerManager.GetInstance().GetKilledEnemies()} coins={PlayerManager.GetInstance().levelCoins} score={PlayerManager.GetInstance().levelScore} cam={Camera.main?.transform.position} ais=" +
					string.Join(",", ais.Select(a => a.name.Replace("(Clone)","") + "@" + a.transform.position.x.ToString("0.0") + ":" + a.GetAIState() + ":" + a.health));
				foreach(string w in watch)
				{
					GameObject g = GameObject.Find(w);
					if(g != null) line += $" {w}@{g.transform.position.x:0.0},{g.transform.position.y:0.0}";
				}
				var bottles = UnityEngine.Object.FindObjectsOfType<Dynamite>().Length;
				var cols = UnityEngine.Object.FindObjectsOfType<Collectables>().Select(c => c.transform.parent.tag);
				line += " dyn=" + bottles + " drops=" + string.Join("/", cols);
				o.WriteLine(line);
			}
			foreach(var e in Host.Exceptions.Take(5)) o.WriteLine(e.ToString());
			o.WriteLine("exceptions " + Host.Exceptions.Count);
		}
	}
}
