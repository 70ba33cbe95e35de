using UnityEngine;

/// <summary>
/// Builds every season scene once and keeps exactly one active, plus up to four background layers
/// inside it.
/// </summary>
public class ScenesMag : MonoBehaviour
{
	/// <summary>
	/// Entries are read up to SEASON_NUMBER, so this list needs at least that many names.
	/// </summary>
	private string[] FScenceNameAy = new string[] {"ScenesA", "ScenesB", "ScenesC", "ScenesD", "ScenesE"};
	
	private GameObject[] FScenceAy = new GameObject[GameData.SEASON_NUMBER];
	private GameObject[] FBackAy = new GameObject[4];
	
	void Awake()
	{
		for ( int i = 0 ; i < FScenceAy.Length ; i++) {
			
			FScenceAy[i] = Resources.Load("1.Prefabs/Scenes/Obj/ScenesAy/"+FScenceNameAy[i]) as GameObject;
			FScenceAy[i] = (GameObject)Instantiate(FScenceAy[i]);
			FScenceAy[i].transform.parent = transform;
			FScenceAy[i].SetActiveRecursively(false);
			
		}
	}
	
	public void SetScence(int pNum)
	{
		// A number out of range falls back to scene 0; negative numbers are not caught.
		if ( pNum >= FScenceAy.Length ) { pNum = 0; }
		
		for ( int i = 0 ; i < FScenceAy.Length ; i++ ) {
			FScenceAy[i].SetActiveRecursively(i==pNum);
		}
		
		if ( pNum == 1 ) {
			// In scene 1 the wolf is hidden only on stage 9.
			FScenceAy[pNum].transform.Find("Scene_GB_wolf").gameObject.SetActiveRecursively(GameInfo.Instance().GetSelStage()!=9);
		}
		
		for ( int i = 0 ; i < FBackAy.Length ; i++ ) {
			// The background references are taken again for each scene, so SetScenceBack must come
			// after SetScence.
			FBackAy[i] = FScenceAy[pNum].transform.FindChild("Scene_BG_comp").transform.FindChild(GameData.BackNameAy[i]).gameObject;
		}
	}
	
	/// <summary>
	/// Shows the first pNum background layers: 0 hides all of them, 4 or more shows all four.
	/// </summary>
	public void SetScenceBack(int pNum)
	{
		for ( int i = 0 ; i < FBackAy.Length ; i++ ) {
			FBackAy[i].active = (i < pNum);	
		}
	}
}
