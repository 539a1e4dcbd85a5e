/*
 * On Start, asks the PurchaseManager singleton for data on this component's productIds.
 */
using UnityEngine;

public class PurchaseCreator : MonoBehaviour
{
    public string[] productIds;

    void Start()
    {
        EVDAFEN.PurchaseManager.Instance.RequestData(productIds);
    }
}
