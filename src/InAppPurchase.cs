/*
 * Holds a lazily created plain singleton that stores the latest purchase status and queries Google
 * billing for the five product ids the listener handles.
 */
using UnityEngine;

public class InAppPurchase
{
	public InAppStatus inAppStatus=InAppStatus.NONE;

	public enum InAppStatus{NO_INTERNET,SUCCESS,CANCELLED,FAILED,NORMAL_MESSAGE,NONE}

	private  static InAppPurchase instance=null;

	public static InAppPurchase GetInstance()
	{
		if(instance==null)
		{
			instance=new InAppPurchase();
		}
		return instance;
	}

	void Update ()
	{
	
	}

	public void QueryInventory()
	{
		GameManager.GetInstance ().debugstring = "Query inventory";
		string[] tiers=new string[5];
		tiers[0]="cp";
		tiers[1]="cp1";
		tiers[2]="cp2";
		tiers[3]="cp3";
		tiers[4]="ra";
		GoogleIAB.queryInventory(tiers);
	}
}
