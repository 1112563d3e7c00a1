using UnityEngine;

//the pieces of a breaking floor: on MakeThemFall each child's rigidbody is handed to the physics and falls
public class LetChilderenFall : MonoBehaviour
{
    public void MakeThemFall()
    {
        foreach (Transform child in transform)
        {
            Rigidbody rigBod = child.GetComponent<Rigidbody>();
            rigBod.isKinematic = false;
            rigBod.useGravity = true;
        }
    }
}
