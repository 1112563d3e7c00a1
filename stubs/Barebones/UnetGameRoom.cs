// Stand-in for UnetGameRoom (Barebones MasterServer UNET example): the game only finds it by type.
using UnityEngine;

public class UnetGameRoom : MonoBehaviour
{
}
