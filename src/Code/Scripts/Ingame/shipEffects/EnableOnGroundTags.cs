/*
 * Shows or hides all child objects of this transform depending on where the vehicle is. Start
 * caches the children and hides them, and finds the vehicle if none is assigned. With
 * _disableInSplitScreen set, it turns everything off for split-screen games. Each Update, a listed
 * ground tag at more than MinSpeed, or a listed zone tag, puts the children into the TurnOnAtTag
 * state; with neither, they switch to the opposite state. _childerenActive remembers that state so
 * SetActive only runs on a change.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EnableOnGroundTags : MonoBehaviour
{
    [SerializeField]
    private string[] GroundTags = null;

    [SerializeField]
    private string[] ZoneTags = null;

    [SerializeField]
    private VehicleBehaviour _vehicleBehaviour = null;

    [SerializeField]
    private float MinSpeed = 0.0f;

    private GameObject[] _childeren = null;

    private bool _childerenActive = false;

    private bool _foundTag = false;

	[SerializeField]
	private Scene[] SceneList = null;

	[SerializeField]
	private bool _disableInSplitScreen = false;

	[SerializeField]
	private bool TurnOnAtTag = true;

    void Start ()
    {
        int Count = transform.childCount;

        _childeren = new GameObject[Count];

        for (int i = 0; i < Count; i++)
        {
            _childeren[i] = transform.GetChild(i).gameObject;
            _childeren[i].SetActive(_childerenActive);
        }

        if (_vehicleBehaviour == null)
        {
            // Looks upward for PlayerObjectConfiguration, then down from it for the
            // VehicleBehaviour, so this object must sit under a player setup.
            _vehicleBehaviour = transform.GetComponentInParent<PlayerObjectConfiguration>().transform.GetComponentInChildren<VehicleBehaviour>();
        }

        //turn off when in splitscreen
        if (GameManager.Instance.CurrentGameType == GameManager.GameType.SplitScreenMultiplayer && _disableInSplitScreen)
        {
            for (int i = 0; i < Count; i++)
            {
                _childeren[i].SetActive(false);
            }
            enabled = false;
        }

    }

	void Update ()
    {
        //turn off when in splitscreen
        if (GameManager.Instance.CurrentGameType == GameManager.GameType.SplitScreenMultiplayer && _disableInSplitScreen)
        {
            return;
        }

        _foundTag = false;
        for (int i = 0; i < GroundTags.Length; i++)
        {
            if (_vehicleBehaviour.GroundTag.Equals(GroundTags[i]) && _vehicleBehaviour.GetSpeed() > MinSpeed)
            {
                _foundTag = true;
                if (_childerenActive != TurnOnAtTag)
                {
                    _childerenActive = TurnOnAtTag;
                    for (int j = 0; j < _childeren.Length; j++)
                    {
                        _childeren[j].SetActive(TurnOnAtTag);

                        // Every child needs a ParticleSystem for the ground-tag path, because
                        // GetComponent returns null otherwise and the Play or Stop call fails.
                        if (TurnOnAtTag)
                            _childeren[j].GetComponent<ParticleSystem>().Play();
                        else
                            _childeren[j].GetComponent<ParticleSystem>().Stop();
                    }
                }
            }
        }

        // Zone tags ignore MinSpeed and switch the children without playing or stopping particles.
        for (int i = 0; i < ZoneTags.Length; i++)
        {
            if (_vehicleBehaviour.ZoneTag.Equals(ZoneTags[i]))
            {
                _foundTag = true;
                if (_childerenActive != TurnOnAtTag)
                {
                    _childerenActive = TurnOnAtTag;
                    for (int j = 0; j < _childeren.Length; j++)
                    {
                        _childeren[j].SetActive(TurnOnAtTag);
                    }
                }
            }
        }


        // With TurnOnAtTag false the logic is inverted: the first Update with no tag finds
        // _childerenActive (false) equal to TurnOnAtTag and shows the children, and a matching tag
        // hides them again.
        if (!_foundTag && _childerenActive == TurnOnAtTag)
        {
            _childerenActive = !TurnOnAtTag;
            for (int i = 0; i < _childeren.Length; i++)
            {
                _childeren[i].SetActive(!TurnOnAtTag);

            }
        }
	}
}
