/*
 * Loads one prefab per season from Resources, instantiates each as an inactive child, then shows
 * one scene at a time and toggles its background layers. SetScene activates only the chosen scene
 * and caches its four background objects, and SetSceneBack then shows the first pNum of them.
 */
using UnityEngine;

public class ScenesMag : MonoBehaviour
{
	private string[] FSceneNameAy = new string[] {"ScenesA", "ScenesB", "ScenesC", "ScenesD", "ScenesE"};
	
	private GameObject[] FSceneAy = new GameObject[GameData.SEASON_NUMBER];
	private GameObject[] FBackAy = new GameObject[4];
	
	void Awake()
	{
		// FSceneAy has GameData.SEASON_NUMBER entries, and each takes its name by index from
		// FSceneNameAy, which lists five.
		for ( int i = 0 ; i < FSceneAy.Length ; i++) {
			
			FSceneAy[i] = Resources.Load("1.Prefabs/Scenes/Obj/ScenesAy/"+FSceneNameAy[i]) as GameObject;
			FSceneAy[i] = (GameObject)Instantiate(FSceneAy[i]);
			FSceneAy[i].transform.parent = transform;
			FSceneAy[i].SetActiveRecursively(false);
			
		}
	}
	
	public void SetScene(int pNum)
	{
		// A number past the last scene falls back to scene 0.
		if ( pNum >= FSceneAy.Length ) { pNum = 0; }
		
		for ( int i = 0 ; i < FSceneAy.Length ; i++ ) {
			FSceneAy[i].SetActiveRecursively(i==pNum);
		}
		
		if ( pNum == 1 ) {
			// Scene 1 hides its wolf when the selected stage is 9.
			FSceneAy[pNum].transform.Find("Scene_GB_wolf").gameObject.SetActiveRecursively(GameInfo.Instance().GetSelStage()!=9);
		}
		
		for ( int i = 0 ; i < FBackAy.Length ; i++ ) {
			// The background references are taken again for each scene, so SetSceneBack must come
			// after SetScene.
			FBackAy[i] = FSceneAy[pNum].transform.FindChild("Scene_BG_comp").transform.FindChild(GameData.BackNameAy[i]).gameObject;
		}
	}
	
	public void SetSceneBack(int pNum)
	{
		for ( int i = 0 ; i < FBackAy.Length ; i++ ) {
			// For example, pNum 2 shows backgrounds 0 and 1 and hides the rest, while 0 hides them
			// all.
			FBackAy[i].active = (i < pNum);	
		}
	}
}
