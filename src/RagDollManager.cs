/*
 * Collects every rigidbody on this object and its children and switches them together between
 * kinematic and simulated ragdoll physics. SetupMesh must run first, since the other methods walk
 * the list it builds.
 */
using UnityEngine;
using System.Collections.Generic;

public class RagDollManager : MonoBehaviour
{	
	List<Rigidbody> ragdolls;
	
	public void SetupMesh()
	{
		ragdolls = new List<Rigidbody>();
		
		FindColliders(transform, 1);
		DisableRagdoll();
	}
	
	void FindColliders(Transform root, int depth)
	{
		// The given transform and all below it; depth is unused.
		foreach(var obj in root.GetComponentsInChildren<Transform>())
		{
			if( obj.rigidbody != null){
				ragdolls.Add(obj.rigidbody);
			}
		}
	}
	
	public void EnableRagdoll()
	{
        foreach(var ragdoll in ragdolls)
		{
			ragdoll.isKinematic = false;
		}
	}
	
	public void DisableRagdoll()
	{
        foreach(var ragdoll in ragdolls)
		{
			ragdoll.isKinematic = true;
		}	
	}
	
	public void ApplyDamage(Vector3 hitForce)
	{
        foreach(var ragdoll in ragdolls)
		{
			// Replaces each body's velocity with the same vector rather than adding a force; it
			// only moves bodies left non-kinematic by EnableRagdoll.
			ragdoll.velocity = hitForce;
		}
	}
}
