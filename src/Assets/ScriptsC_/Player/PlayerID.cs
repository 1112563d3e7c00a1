/*
 * Stamps each player object with a player number from GameManager as soon as it wakes.
 */
using UnityEngine;

public class PlayerID : MonoBehaviour
{
    [SerializeField]
    private int _playerNumber;
    public int PlayerNumber
    {
        get { return _playerNumber; }
        set { _playerNumber = value; }
    }
    
    void Awake()
    {
        // The GameManager number overwrites any value set in the inspector.
        PlayerNumber = GameManager.Instance.GetCurrentPlayerNumber();
    }
}
