/*
 * Puts the Bottom, Left and Right children on layer 11 at Start.
 */
using UnityEngine;

public class Wall : MonoBehaviour {

	void Start () 
	{
        transform.Find("Bottom").gameObject.layer = 11;
        transform.Find("Left").gameObject.layer = 11;
        transform.Find("Right").gameObject.layer = 11;
	}
}
