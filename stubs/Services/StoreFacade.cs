// Stand-in for the app-store billing plugin. A purchase is answered unpaid: it raises
// PurchaseFailedEvent. Only a test's own call to PayForTest makes it pay.
using UnityEngine;

#pragma warning disable 67 // PurchaseCanceledEvent: nobody cancels here

public class StoreFacade : MonoBehaviour
{
    private bool FPays;

    public event System.Action<string, string, int> PurchaseSucceededEvent;
    public event System.Action<string> PurchaseCanceledEvent;
    public event System.Action<string> PurchaseFailedEvent;

    /// <summary>For tests only: later purchases succeed.</summary>
    public void PayForTest() { FPays = true; }

    public void PurchaseProduct(string pProductId)
    {
        Debug.Log("Store: purchase " + pProductId);
        if (FPays)
        {
            if (PurchaseSucceededEvent != null) { PurchaseSucceededEvent(pProductId, "test-receipt", 1); }
        }
        else if (PurchaseFailedEvent != null) { PurchaseFailedEvent("Payment not made"); }
    }
}
