// Stand-in for the Facebook plugin: Login marks the player logged in and wall posts are printed.
// The addresses it is given are never contacted.
using UnityEngine;

public class CGFacebook : MonoBehaviour
{
    private bool FLoggedIn;

    public void Login()
    {
        FLoggedIn = true;
        Debug.Log("Facebook: logged in");
    }

    public bool GetIsLoggedIn() { return FLoggedIn; }

    public void PostMessageOnWallDialog(string pMessage, string pPicture, string pLink, string pName, string pCaption, string pDescription)
    {
        Debug.Log("Facebook: wall post \"" + pCaption + "\"");
    }
}
