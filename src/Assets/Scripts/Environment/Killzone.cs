/*
 * Kills any object tagged Player entering this trigger, via its PlayerCollision with
 * onlinePermaKill false.
 */
using UnityEngine;

public class Killzone : MonoBehaviour
{
    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.CompareTag("Player"))
        {
            collider.gameObject.GetComponent<PlayerCollision>().KillPlayer(onlinePermaKill: false);
        }
    }
}
