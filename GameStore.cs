/*
 * Store panel that finds five buy buttons and a return button by child name. It sends each buy
 * click to GameManager.BuyPoint with the button's index 0 to 4, and Start puts all six objects on
 * layer 20.
 */
using UnityEngine;

public class GameStore : MonoBehaviour {
    private GameObject FObj;
    private string[] ObjNameAy = new string[6] {"btn_buySP01", "btn_buySP02", "btn_buySP03", "btn_buySP04", "btn_buySP05", "btn_return"};
    /// <summary>
    /// Only the first five names become buy buttons. The return button is found but gets no click
    /// handler here.
    /// </summary>
    private UIButton[] FBtnAy = new UIButton[5];

    void ClickBuyBtn(IUIObject pObj) {
        GameManager.Instance().BuyPoint(CheckBtn((UIButton)pObj));    
    }
    /// <summary>
    /// Linear search by reference. It returns -1 for a button not in FBtnAy, and ClickBuyBtn passes
    /// that value on unchanged.
    /// </summary>
    private int CheckBtn(UIButton pBtn) {
       for(int i = 0; i < FBtnAy.Length; ++i) {
           if(FBtnAy[i] == pBtn) {
               return i;    
           }
       }
       return -1;
    }
	void Awake () {
        for(int i = 0; i < ObjNameAy.Length; ++i) {
            FObj = transform.Find(ObjNameAy[i]).gameObject;
            if(i < FBtnAy.Length) {
                FBtnAy[i] = FObj.GetComponent<UIButton>();
                FBtnAy[i].SetValueChangedDelegate(ClickBuyBtn);
            }
        }
	}

    void Start() {
        for(int i = 0; i < ObjNameAy.Length; ++i) {
            FObj = transform.Find(ObjNameAy[i]).gameObject;
            FObj.layer = 20;
        }
    }
}
