using UnityEngine;

//the race manager of the UNET online race (only its type is referenced)
public class NetworkRaceManager : MonoBehaviour
{
}
