/*
 * Moves the main camera to the origin at z -10 when executed.
 */
using UnityEngine;

public class MenuStart : MonoBehaviour
{
    void Execute()
    { 
        Camera.main.transform.position = new Vector3(0, 0, -10);
    }
}
