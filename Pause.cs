/*
 * When the pause object starts, moves its home, retry and return children onto
 * GameData.Layer.Layer19.
 */
using UnityEngine;

public class Pause : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        transform.Find("SP_home").gameObject.layer = GameData.Layer.Layer19;
        transform.Find("SP_retry").gameObject.layer = GameData.Layer.Layer19;
        transform.Find("SP_return").gameObject.layer = GameData.Layer.Layer19;
    }
}
