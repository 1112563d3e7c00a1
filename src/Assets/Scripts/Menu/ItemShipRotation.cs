using UnityEngine;

//turns the ship shown in the menu around its up axis
public class ItemShipRotation : MonoBehaviour
{
    [SerializeField]
    private float _rotationSpeed = 10f;

    void Update()
    {
        transform.Rotate(0f, _rotationSpeed * Time.deltaTime, 0f);
    }
}
