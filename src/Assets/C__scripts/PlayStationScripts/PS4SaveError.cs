using UnityEngine;

//the PS4 save-data error panel (only its type is referenced)
public class PS4SaveError : MonoBehaviour
{
}
