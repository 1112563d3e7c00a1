using UnityEngine;


/// <summary>
/// PlayerSetup will configure everything needed by the player.
/// 
/// Colormaterial will be set at start of game.
/// 
/// </summary>
public class PlayerSetup : MonoBehaviour
{   
    // Ship materials and gameobject
    [SerializeField]
    [Header("Ship")]
    private GameObject _shipBody;
    [SerializeField]
    private Material[] _shipMaterials;
    [SerializeField]
    private Material[] _partsMaterials;

    // ShipUI gameobject for enabling Layer per player
    [SerializeField]
    [Header("ShipUI")]
    private GameObject _onShipUI;

    #region Layers
    [SerializeField]
    private int _player1LayerID = 10;
    [SerializeField]
    private int _player2LayerID = 11;
    #endregion

    private void Awake()
    {
        int playerNumber = GetComponentInParent<PlayerID>().PlayerNumber;

        if (GameManager.Instance.CurrentGameType == GameManager.GameType.SplitScreenMultiplayer)
        {
            // Player 0 keeps the prefab materials, and player n takes entry n - 1, so player 1
            // uses index 0. The bound checks only _shipMaterials, so _partsMaterials must be at
            // least as long. The renderer needs two material slots.
            if (playerNumber > 0 && playerNumber <= _shipMaterials.Length)
            {
                // Shipbody logic            
                Renderer rend = _shipBody.GetComponent<Renderer>();
                Material[] mats = rend.materials;
                mats[0] = _shipMaterials[playerNumber - 1];
                mats[1] = _partsMaterials[playerNumber - 1];
                // rend.materials returns a copy, so the edited array must be assigned back.
                rend.materials = mats;
            }
        }
    }
}
