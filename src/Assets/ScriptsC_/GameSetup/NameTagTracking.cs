/*
 * Shows a fading label over the rival directly ahead of the local player, with that rival's race
 * place and short name. Start looks up the owning player from the parent PlayerID, then finds that
 * player's ship, camera and the canvas two levels up. Each frame, Update checks the track distance
 * to the rival in front and sets the CanvasGroup alpha from it. It also maps the rival ship's
 * world position into canvas coordinates. The public flags ToFar and IsHidden report or force the
 * hidden state.
 */
using UnityEngine;
using UnityEngine.UI;

public class NameTagTracking : MonoBehaviour
{
    private GameObject _player = null;
    public GameObject Player
    {
        get
        {
            return _player;
        }
        set
        {
            _player = value;
        }
    }
    public Camera Cam
    {
        get
        {
            return _cam;
        }
        set
        {
            _cam = value;
        }
    }
    [SerializeField]
    private float _minDistancePerc = 0.3f;
    [SerializeField]
    private Vector2 _offset = new Vector2(0.0f, 20.0f);
    private RectTransform _canvas;
    private Camera _cam;
    [SerializeField]
    private int _trackedPLayerID = -1;
    private TrackManager _raceTrackManager;
    private CanvasGroup _blending;
    private RectTransform _trans;
    private Text _oppponentText;
    public int RacePosition = -1;
    private int _oldIndex = -1;
    private int _playerNumber;
    public bool IsHidden = false;
    public bool ToFar = false;

    private void Awake()
    {
        // The setup-wide DisablePlayerTags switch is applied here before Start runs, and Update
        // exits early under the same switch, so a disabled tag stays invisible.
        if (GameSetupScript.Instance.DisablePlayerTags)
        {
            CanvasGroup canvasgroup = GetComponent<CanvasGroup>();
            canvasgroup.interactable = false;
            canvasgroup.alpha = 0;
        }
        else
        {
            CanvasGroup canvasgroup = GetComponent<CanvasGroup>();
            canvasgroup.interactable = true;
            canvasgroup.alpha = 1;
        }
    }

    void Start ()
    {
        _raceTrackManager = ObjectManager.Instance.RaceTrackManager;
        // The PlayerID is searched from the parent upward, so this object must sit under a player
        // hierarchy that has a PlayerID.
        _playerNumber = transform.parent.GetComponentInParent<PlayerID>().PlayerNumber;
        _player = ObjectManager.Instance.GetPlayerShip(_playerNumber);
        _cam = ObjectManager.Instance.AllPlayers[_playerNumber].GetComponent<PlayerObjectConfiguration>().MainCamera.GetComponent<Camera>();
        _canvas = transform.parent.parent.GetComponent<RectTransform>();
        _oppponentText = GetComponent<Text>();

        _trans = GetComponent<RectTransform>();
        _blending = GetComponent<CanvasGroup>();
        // The tag starts transparent and only appears once Update finds a rival within range.
        _blending.alpha = 0;
    }
	
	// Update is called once per frame
	void Update ()
    {
        // The early exits keep tags off for players not controlled on this machine, and a finished
        // player's tag is hidden every frame.
        if (GameSetupScript.Instance.DisablePlayerTags)
        {
            return;   
        }

        if (!GameManager.Instance.IsControlledPlayer(_playerNumber))
        {
            return;
        }

        if (GameManager.Instance.HasPlayerFinished(_playerNumber))
        {
            _blending.alpha = 0f;
            return;
        }

        int trackindex = _raceTrackManager.GetPlayerIndexInfront(_playerNumber);
        _trackedPLayerID = trackindex;

        // All checks must pass to show the tag: a camera exists, the index is a valid player other
        // than this one, the rival is within _minDistancePerc of track distance, and the rival's
        // ship is alive.
        if (_cam != null && trackindex >= 0 && trackindex < GameManager.Instance.TotalNumberOfPlayers && trackindex != _playerNumber && Mathf.Abs(_raceTrackManager.GetRelativeDistancePercentage(trackindex,_playerNumber)) < _minDistancePerc && ObjectManager.Instance.AllPlayerShips[trackindex].GetComponent<PlayerCollision>().Alive)
        {
            _blending.alpha = 1f;
            ToFar = false;
            //calculates alpha-blending between 0 and 1, depending on how close the player of opponent is to the allowed distance (_minDistancePerc)            
            float temp = Mathf.Abs(_raceTrackManager.GetRelativeDistancePercentage(trackindex, _playerNumber)) / _minDistancePerc;
            // The alpha fades quadratically as the rival gets farther. With _minDistancePerc 0.3
            // and a distance of 0.15, temp is 0.5 and alpha is 0.25; at distance 0 alpha is 1.
            _blending.alpha = Mathf.Pow((1.0f - temp), 2);
            
            var opponentPosition = ObjectManager.Instance.AllPlayerShips[trackindex].transform.position;
            RacePosition = ObjectManager.Instance.RaceTrackManager.GetPlace(trackindex);
            //update text: 
            if (_oldIndex != trackindex)
            {
                _oppponentText.text = ToOrdinal(RacePosition) + "\n " + PlayerMessageScript.ShortName(ObjectManager.Instance.AllPlayers[trackindex].GetComponent<PlayerObjectConfiguration>()._name);
            }

            var ViewportPosition = _cam.WorldToViewportPoint(opponentPosition);
            // Viewport coordinates run from 0 to 1, and the anchored position is measured from the
            // canvas centre. On an 800x600 canvas, viewport (0.75, 0.5) becomes (200, 0), and the
            // default offset then lifts it to (200, 20).
            Vector2 WorldObject_ScreenPosition = new Vector2(ViewportPosition.x * _canvas.sizeDelta.x - (_canvas.sizeDelta.x * 0.5f), ViewportPosition.y * _canvas.sizeDelta.y - (_canvas.sizeDelta.y * 0.5f));

            _trans.anchoredPosition = WorldObject_ScreenPosition + _offset;
            if(_player != null)
            {
                // A negative dot product means the rival is behind the camera.
                // WorldToViewportPoint would still give an on-screen position for it, so the tag
                // is hidden.
                float diffz = Vector3.Dot(_cam.transform.forward.normalized, Vector3.Normalize(opponentPosition - _cam.transform.position));

                if(diffz < 0)
                { //off screen
                    _blending.alpha = 0;
                    ToFar = true;
                    
                }
            }
            
        }
        else
        {
            _blending.alpha = 0;
            ToFar = true;
        }

        // IsHidden is checked last so that it overrides every alpha set above.
        if(IsHidden)
        {
            _blending.alpha = 0;
        }
    }
    public void SetCamera(Camera camera)
    {
        _cam = camera;
    }

    public string ToOrdinal(int num)
    {
        // Zero and negative numbers get no suffix.
        if (num <= 0) return num.ToString();

        // 11, 12 and 13 (and 111, 112 and so on) take "th" even though they end in 1, 2 or 3. For
        // example, 112 gives "112th" but 21 gives "21st".
        switch (num % 100)
        {
            case 11:
            case 12:
            case 13:
                return num + "th";
        }

        switch (num % 10)
        {
            case 1:
                return num + "st";
            case 2:
                return num + "nd";
            case 3:
                return num + "rd";
            default:
                return num + "th";
        }
    }
}
