/*
 * Moves a dragon across the scene along an animation clip built at runtime, from one of two fixed
 * start points towards the other side, then hides it and reports the end to GameControl. Awake
 * adds an Animation component and picks a random side. Walk builds the clip from linear x, y and z
 * curves and adds an event at its end that calls WalkEnd. WalkEnd picks the side for the next
 * walk, removes the clip, deactivates the object and calls GameControl.DragonEnd. The side stored
 * in FKind is shared by these methods, so it must be set before Walk builds its curves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class NYDragon : MonoBehaviour
{
    private int FKind;
	
	private Animation FAni;
	
	private Vector3	FLeftPos = new Vector3(-6, 0, 206);
	private Vector3	FRightPos = new Vector3(6, 0, 206);
	
	// Use this for initialization
	void Awake () 
    {
		FAni = (Animation)gameObject.AddComponent("Animation");
		FAni.transform.parent = transform;
		
		SetRotation();
	}
	
	void SetRotation()
	{
		// The integer Random.Range excludes its upper bound, so FKind is only ever 0 or 1.
		FKind = UnityEngine.Random.Range(0, 2);
		
		// Kind 0 starts at the left point with no rotation; kind 1 starts at the right point
		// turned 180 degrees about y so the sprite faces the other way.
		if ( FKind == 0 ) {
			gameObject.GetComponent<Transform>().position = FLeftPos;
			gameObject.GetComponent<Transform>().rotation = Quaternion.Euler(0, 0, 0);
		} else {
			gameObject.GetComponent<Transform>().position = FRightPos;
			gameObject.GetComponent<Transform>().rotation = Quaternion.Euler(0, 180, 0);
		}
	}
	
	IEnumerator WalkEnd()
    {
		SetRotation();
		
        yield return new WaitForFixedUpdate();
		
		AnimationClip clip = FAni.GetClip("NYDragonWalk");
		if ( clip != null ) {
			Destroy(clip);
			FAni.RemoveClip("NYDragonWalk");
		}
		
		gameObject.SetActiveRecursively(false);
		GameControl.Instance().DragonEnd();
	}
	
	public void Walk()
	{
		// Restarts animation 0 of the child sprite each time a walk begins.
		transform.FindChild("CNY_Dragon").GetComponent<PackedSprite>().PlayAnim(0);
		
		float ty;
		float time = 2.5f;
		
		gameObject.SetActiveRecursively(true);
		
		AnimationClip nClip = null;
		AnimationEvent ae = null;
		AnimationCurve cx = null;
		AnimationCurve cy = null;
		AnimationCurve cz = null;
		
		// Removes any clip left under the same name so that AddClip below registers the new one.
		if ( FAni.GetClip("NYDragonWalk") != null ) {
			FAni.RemoveClip("NYDragonWalk");
		}
		
		nClip = new AnimationClip();
		nClip.ClearCurves();
		
		// Version 1 lowers the path by 1.6 and version 2 lowers it by 0.8; any other version keeps
		// FLeftPos.y. For example, version 1 gives ty = 0 - 1.6 = -1.6.
		if ( GameInfo.Instance().Version == 1 ) {
			ty = FLeftPos.y - 1.6f;
		} else if ( GameInfo.Instance().Version == 2 ) {
			ty = FLeftPos.y - 0.8f;
		} else {
			ty = FLeftPos.y;
		}
		
		if ( FKind == 0 ) {
			// Kind 0 runs x from -6 to 10 over 2.5 seconds, and kind 1 runs x from 6 to -10. Both
			// points share z = 206, so z stays constant.
			cx = AnimationCurve.Linear(0.0f, FLeftPos.x, time, (FLeftPos.x+16));
			cy = AnimationCurve.Linear(0.0f, ty, time, ty);
			cz = AnimationCurve.Linear(0.0f, FLeftPos.z, time, FRightPos.z);
		} else {
			cx = AnimationCurve.Linear(0.0f, FRightPos.x, time, (FRightPos.x-16));
			cy = AnimationCurve.Linear(0.0f, ty, time, ty);
			cz = AnimationCurve.Linear(0.0f, FRightPos.z, time, FLeftPos.z);
		}
		
        // The empty path applies the curves to this object's own Transform, through localPosition.
        nClip.SetCurve(string.Empty, typeof(Transform), "localPosition.x", cx);
        nClip.SetCurve(string.Empty, typeof(Transform), "localPosition.y", cy);
        nClip.SetCurve(string.Empty, typeof(Transform), "localPosition.z", cz);
		
        // The event fires at the last frame of the clip and calls WalkEnd on this object.
        ae = new AnimationEvent();
        ae.functionName = "WalkEnd";
        ae.time = time;
        nClip.AddEvent(ae);
		
        FAni.AddClip(nClip, "NYDragonWalk");
        FAni.Play("NYDragonWalk");
		
		// Destroys the local clip object after it has been handed to AddClip and played.
		Destroy(nClip);
		
        GameManager.Instance().SetAudio("0207");	
	}
	
	/// <summary>
	/// Empties both child particle emitters at once.
	/// </summary>
	public void ClearParticles()
	{
		transform.FindChild("CNY_spots").GetComponent<ParticleEmitter>().ClearParticles();
		transform.FindChild("CNY_spots_green").GetComponent<ParticleEmitter>().ClearParticles();
	}
}
