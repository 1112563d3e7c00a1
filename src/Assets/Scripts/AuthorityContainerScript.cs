/*
 * Empty MonoBehaviour; attaching it adds no fields or behaviour to a GameObject.
 */
using UnityEngine;

public class AuthorityContainerScript : MonoBehaviour
{
}
