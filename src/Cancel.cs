/*
 * Moves the shared purchase panel to the same fixed position that Buy uses.
 */
using UnityEngine;

public class Cancel : MonoBehaviour
{
    void Execute()
    {    
        NoAds.transPurchase.position = new Vector3(0, 25, -3);
    }
}
