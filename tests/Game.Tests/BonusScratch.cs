using System;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
	public class BonusScratch
	{
		readonly ITestOutputHelper o;
		public BonusScratch(ITestOutputHelper o) { this.o = o; }

		[Fact]
		public void Explore()
		{
			TestGame.Fresh();
			Scenes.RegisterAll();
			Host.Start(Scenes.FirstBonusScene);
			Host.Run(3);
			var w = PlayerManager.GetInstance().basantiControl.whipTransform;
			for(Transform x = w; x != null; x = x.parent) o.WriteLine("chain " + x.name + " lp " + x.localPosition + " lr " + x.localRotation.eulerAngles + " p " + x.position);
			o.WriteLine("fwd " + PlayerManager.GetInstance().playerObject.transform.forward + " whip " + w.position + " " + w.GetComponent<BoxCollider>().bounds);
			var sw = System.Diagnostics.Stopwatch.StartNew();
			for(int s = 0; s < 30; s++)
			{
				if(s == 2) Host.KeyDown(KeyCode.RightArrow);
				if(s == 3) { Host.KeyUp(KeyCode.RightArrow); }
				if(s >= 16)
				{
					for(int k = 0; k < 3; k++)
					{
						Host.KeyDown(KeyCode.Space); Host.Step(); Host.KeyUp(KeyCode.Space); Host.RunSeconds(0.3f);
					}
				}
				else Host.RunSeconds(1f);
				var p = PlayerManager.GetInstance().playerObject;
				var b = PlayerManager.GetInstance().basantiControl;
				string en = string.Join(" ", UnityEngine.Object.FindObjectsOfType<AI>().Select(a => a.aiType + "@" + a.transform.position.x.ToString("0.0") + "," + a.transform.position.y.ToString("0.0") + ":" + a.GetAIState() + ":" + a.health));
				o.WriteLine($"kills {PlayerManager.GetInstance().GetKilledEnemies()} score {PlayerManager.GetInstance().levelScore} drops {UnityEngine.Object.FindObjectsOfType<Collectables>().Length} t{s} {GameManager.GetInstance().GetGameState()} timer {BonusLevelManager.Instance.GetTimer():0.0} pos {p.transform.position} grounded {b.IsGrounded} state {b.GetCurrentCharState()} hp {PlayerManager.GetInstance().playerHealth} coins {PlayerManager.GetInstance().levelCoins} | {en}");
			}
			o.WriteLine("ms " + sw.ElapsedMilliseconds + " exc " + Host.Exceptions.Count + " " + string.Join("\n", Host.Exceptions.Take(3)));
		}
	}
}
