/*
 * Spawns the tutorial overlay once, on the first frame in which players exist, if the setup
 * enabled it, then switches itself off.
 */
using UnityEngine;

public class AddTutorial : MonoBehaviour
{
    private bool _tutorialActive = true;
    [SerializeField] private GameObject _tutorialObject;

    private void Start()
    {
        _tutorialActive = GameSetupScript.Instance.EnableTutorial;
    }

    private void Update()
    {
        if (GameManager.Instance.ArePlayersInstantiated() && _tutorialActive == true)
        {

            var instan = Instantiate(_tutorialObject);
            instan.transform.position = new Vector3(0, -540, 0);
            instan.transform.SetParent(ObjectManager.Instance.AllPlayers[0].GetComponent<PlayerObjectConfiguration>().Canvas.transform); ;
            // The world position set earlier is replaced here, so the overlay ends centred on the
            // first player's canvas at unit scale.
            instan.transform.localPosition = new Vector3(0, 0, 0);
            instan.transform.localScale = new Vector3(1, 1, 1);

            PlayerMessageScript.EnableTutorial = true;

            // Clearing the setup flag and disabling this component keep the overlay from being
            // spawned again.
            GameSetupScript.Instance.EnableTutorial = false;

            this.enabled = false;
        }
    }
}
