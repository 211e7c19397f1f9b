/*
 * Relays animation events from a child model to the AI or BossAI component on its parent. The
 * component is found once in Start, and AI wins when both exist.
 */
using UnityEngine;

public class AnimationEventHandler : MonoBehaviour {

	AI aiScript;
	BossAI boss;
	
	// Use this for initialization
	void Start ()
	{
		if(this.transform.parent.GetComponent<AI>())
		{
			aiScript = this.transform.parent.GetComponent<AI>();
		}
		
		else if(this.transform.parent.GetComponent<BossAI>())
		{
			boss = this.transform.parent.GetComponent<BossAI>();
		}
	}
	

	void FireBullet()
	{
		if(aiScript)
		{
			aiScript.InitBullet();
		}
		
		else if(boss)
		{
			boss.InitBullet();
		}
	}
	
	void DoMeeleDamage()
	{
		if(aiScript)
		{
			aiScript.CheckRangeAndApplyDamage();
		}
		
		// Unlike FireBullet, both checks run on their own.
		if(boss)
		{
			boss.CheckRangeAndApplyDamage();
		}
	}
	
	void SpecialAttackDamage()
	{
		boss.DoSpecialAttackDamage();
	}
}
