/*
 * Walks this object across the screen with an animation clip built at run time, then tells
 * GameControl once the walk is over. The end is signalled by an event inside the clip, not by a
 * timer.
 */
using UnityEngine;

/// <summary>
/// Xmas build: walks across the field; at the end of the walk GameControl heals the crops.
/// </summary>
public class XmasMan : MonoBehaviour
{
	private const string WALK_CLIP = "XmasManWalk";
	private const float WALK_TIME = 4.0f;
	
	private Animation FAni;
	
	void Awake()
	{
		// Walk uses this component, so Awake must run before Walk is called.
		FAni = gameObject.AddComponent<Animation>();
	}
	
	public void Walk()
	{
		gameObject.SetActiveRecursively(true);
		
		AnimationClip lAnim = new AnimationClip();
		// x runs from -6 at 0 s to 6 at WALK_TIME, which is 12 units in 4 s, or 3 units a second.
		lAnim.SetCurve(string.Empty, typeof(Transform), "localPosition.x", AnimationCurve.Linear(0, -6.0f, WALK_TIME, 6.0f));
		// The y and z curves are flat, so the row stays at y -3.2 and z 0.5 below GAME_Z.
		lAnim.SetCurve(string.Empty, typeof(Transform), "localPosition.y", AnimationCurve.Linear(0, -3.2f, WALK_TIME, -3.2f));
		lAnim.SetCurve(string.Empty, typeof(Transform), "localPosition.z", AnimationCurve.Linear(0, GameData.GAME_Z - 0.5f, WALK_TIME, GameData.GAME_Z - 0.5f));
		AnimationEvent lAnimEvent = new AnimationEvent();
		// The event calls WalkEnd by name, so renaming that method silently ends the hand-off to
		// GameControl.
		lAnimEvent.functionName = "WalkEnd";
		lAnimEvent.time = WALK_TIME;
		lAnim.AddEvent(lAnimEvent);
		
		FAni.AddClip(lAnim, WALK_CLIP);
		FAni.Play(WALK_CLIP);
		Destroy(lAnim);
		GameManager.Instance().SetAudio("0964");
	}
	
	private void WalkEnd()
	{
		GameControl.Instance().XmasManEnd();
	}
}
