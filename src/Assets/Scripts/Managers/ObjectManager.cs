/*
 * Keeps one scene-object registry alive across scene loads and, each time a game scene loads,
 * looks up its named objects: camera, track manager, network room, traps, cinematic camera and AI
 * targets. The first instance claims the static Instance, subscribes to sceneLoaded and runs
 * LoadObjects, and any later copy destroys itself. On clients it also works out each player's
 * start slot through the TrackManager, sorts traps by x position and gives them matching indices.
 * Pickups register into a list kept sorted by x. Registered post-processing volumes are
 * initialised later by a coroutine that spreads the work over several frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.PostProcessing;

public class ObjectManager : MonoBehaviour {

	//general Shit
	public bool PPVolumesInitialised = false;
	public AITargetStructure AITargetStructure { get; set; }
	//************** Players  ********
	private bool[] _randomStartPositionList;
	public GameObject[] AllPlayers { get; private set; }
	public GameObject[] AllPlayerShips { get; private set; }
	public VehicleBehaviour[] AllPlayerVehicleBehaviour { get; private set; }
	public GameObject[] AllPlayerCameras { get; private set; }
	public GameObject FirstCam { get; private set; }
	//*********** Scene Manager ************
	public TrackManager RaceTrackManager { get; private set; }
	public GameObject RaceSummaryScreen { get; private set; }
	public GameObject Finish { get; private set; }
	public GameObject NetworkRaceManager { get; private set; }
	/// <summary>
	/// Counts the non-null volumes initialised since the last yield. As a field it carries over
	/// between coroutine runs, so a new run can yield earlier than five volumes.
	/// </summary>
	private int _nrofPPVolumesChecked = 0;
	/// <summary>
	/// Upper bound on volume initialisations per frame before InitialisePPVs yields.
	/// </summary>
	private int _maxNrChecksperFrame = 5;
	//*********** /Scene Manager ************
	// *********** Start Locations
	public Vector3[] PlayerStartLocations { get; private set; }
	public Quaternion[] PlayerStartRotation { get; private set; }
	public GameObject PlayersParentObject{ get; private set; }
	//************** /Players ********
	public GameObject ItemDatabase{ get; private set; }
	public PostProcessingProfile LevelProfile;
	public UnetGameRoom GameRoom { get; private set; }
	public AuthorityContainerScript AuthorityObjectsArrayScript { get; private set; }// this script is used to call objects to get it authority on the clients and as such be able to use RPCs
	public GameObject[] AllTraps{ get; private set; }
	public IntroSwoopingSetup[] AllSwoopingIntros{ get; private set; }
	public IntroSwoopingSetup SwoopingIntro{ get; private set; }
	public PostProcessingBehaviour[] PPBehaviours { get; private set; }
	public List<PickupBehaviour> AllPickups{ get; private set; }
	public List<PostProcessingVolume> PPVolumes { get; set; }
	public IntroCinematics IntroCinematic{ get; private set; }

	/// <summary>
	/// Set by the first Awake and never replaced while that object lives.
	/// </summary>
	public static ObjectManager Instance;

	private bool _isFirstFrame = true;

	//*************************
	void Awake()
	{

		// Singleton claim: only the first instance subscribes to sceneLoaded, so LoadObjects runs
		// once per load and not once per copy.
		if (Instance == null)
		{
			Instance = this;
			DontDestroyOnLoad (this.gameObject);
			SceneManager.sceneLoaded += OnSceneWasChanged;
			LoadObjects ();
		} else if (Instance != this)
		{
			// A copy arriving with a newly loaded scene removes itself, which keeps the persistent
			// instance as the only one.
			Destroy (gameObject);
		}
	}

	void OnSceneWasChanged(Scene scene, LoadSceneMode sceneMode)
	{

		// Only load all this stuff if engine is on OnSceneWasChanged

		if (this != Instance) {
			return;
		}
		LoadObjects ();
		_isFirstFrame = true;
		PPVolumesInitialised = false;
	}

	void Update()
	{
	}

	void OnDestroy()
	{
		// Removing a handler that was never added does nothing, so destroyed copies also pass
		// through here harmlessly.
		SceneManager.sceneLoaded -= OnSceneWasChanged;
	}

	/// <summary>
	/// Outside game scenes nothing is touched, so every property keeps the values from the last
	/// game scene. GameObject.Find matches exact object names and returns null when an object is
	/// missing, which leaves FirstCam, RaceSummaryScreen, Finish or PlayersParentObject null.
	/// </summary>
	void LoadObjects()
	{
		/////Only need these objects if in actual game
		if (GameSetupScript.Instance.IsThisAGameScene () == true) {

			//find first cam

			FirstCam = GameObject.Find ("Camera");

			//find RaceSummaryScreen
			RaceSummaryScreen = GameObject.Find ("RaceSummaryPanel");

			//find RaceFinish
			Finish = GameObject.Find ("FinishTrigger");

			// find player parent object
			PlayersParentObject = GameObject.Find ("Players");

			// find trackmanager
			GameObject _trackManager = GameObject.Find ("TrackManager");
			// When no TrackManager is found, RaceTrackManager is not cleared and keeps whatever
			// the previous load assigned.
			if (_trackManager != null) {
				RaceTrackManager = _trackManager.GetComponent<TrackManager> ();
			}
			//Finding the GameRoom
			GameObject _gameRoom = GameObject.Find("UnetGameRoom");
			if(_gameRoom != null)
				GameRoom = _gameRoom.GetComponent<UnetGameRoom>();

			//find center of universe, with a lot of static useful scrupts
			GameObject NetMgr = GameObject.Find("NetworkManager");
			if(NetMgr != null)
				AuthorityObjectsArrayScript = NetMgr.GetComponent<AuthorityContainerScript>();

			// cooupling is here, to bad , but since i dont have cups yet i think its legit for now!!
			GameManager Gmgr = GameManager.Instance;

			// Falls back to the object named GameManager when its static Instance is not yet set.
			if (Gmgr == null) {

				Gmgr = GameObject.Find ("GameManager").GetComponent<GameManager> ();
			}

			// as a client, we need information about players start locations as well
			if (GameSetupScript.Instance.IsServer == false) {
				//generate startpositions on client

				PlayerStartLocations = new Vector3[Gmgr.GetNrofPlayers ()];
				// Client-only start data. The three arrays are sized by the total player count,
				// but AllSwoopingIntros uses the controlled-player count.
				PlayerStartRotation = new Quaternion[Gmgr.GetNrofPlayers ()];
				_randomStartPositionList = new bool[Gmgr.GetNrofPlayers ()];
				AllSwoopingIntros = new IntroSwoopingSetup[Gmgr.GetNrofControlledPlayers ()];
				for (int i = 0; i < _randomStartPositionList.Length; i++) {
					_randomStartPositionList [i] = false;
				}

				Vector3 _temp_result = Vector3.zero;
				Quaternion _temp_Quatresult = Quaternion.identity;


				// Picks the start slot for player j. Online, the slot is j. In a tournament it
				// comes from the leaderboard. Otherwise it is a random slot that has not been
				// taken yet.
				for (int j = 0; j < PlayerStartLocations.Length; j++) {
					// Random.Range with int arguments excludes the upper bound, giving 0 to player
					// count minus one.
					int _randnr = Random.Range (0, Gmgr.GetNrofPlayers ());

					if (GameSetupScript.Instance.OnlineMode == true) {
						_randnr = j;
					} else if (GameSetupScript.Instance.GetGameMode () == GameManager.GameMode.Tournament) {
						if (CampaignManager.Instance.ContestantLeaderboardInfo [0].Position == 0) {
							_randnr = j;
						} else {
							// Turns a leaderboard position into a slot counted from the back. With
							// 4 players, position 1 gives slot 3 and position 4 gives slot 0.
							_randnr = PlayerStartLocations.Length - CampaignManager.Instance.ContestantLeaderboardInfo [j].Position;
						}
					} else {
						int attempts = 0;
						// Rejection sampling: redraw until a free slot appears. There are as many
						// slots as iterations, so a free one always exists. Past 3 × players
						// attempts it only logs an error and keeps looping.
						while (_randomStartPositionList [_randnr] == true) {

							_randnr = Random.Range (0, Gmgr.GetNrofPlayers ());
							attempts++;
							if (attempts > (3 * Gmgr.GetNrofPlayers ())) {
								Debug.LogError ("WhileLoopTaking to Long ObjectManager::LoadObjects::GenerateStartPositions");
							}
						}
						_randomStartPositionList [_randnr] = true;
					}

					// GetStartLocation fills the position and rotation through out parameters.
					RaceTrackManager.GetStartLocation (_randnr, out _temp_result, out _temp_Quatresult);
					PlayerStartLocations [j] = _temp_result;
					PlayerStartRotation [j] = _temp_Quatresult;
				}
			}

			//All objects that need to be assigned Server / Client Side
			//FindPlayers
			AllPlayers = new GameObject[Gmgr.GetNrofPlayers ()];
			// These player arrays are allocated on server and client alike, sized to the player
			// count, and left empty here.
			AllPlayerShips = new GameObject[Gmgr.GetNrofPlayers ()];
			AllPlayerCameras = new GameObject[Gmgr.GetNrofPlayers ()];
			AllPlayerVehicleBehaviour = new VehicleBehaviour[Gmgr.GetNrofPlayers ()];

			//Client Variables;
			if (GameSetupScript.Instance.IsServer == false) {
				PPBehaviours = new PostProcessingBehaviour[Gmgr.GetNrofPlayers ()];



				//get powerup prefabs
				AllPickups = new List<PickupBehaviour> ();


				//Get all Traps
				ItemDatabase = GameObject.Find ("ItemDatabase");
				AllTraps = GameObject.FindGameObjectsWithTag ("EnvTrap");
				GameObject camHolder = GameObject.FindGameObjectWithTag ("CinematicCamera");

				if (camHolder != null) {
					IntroCinematic = camHolder.GetComponent<IntroCinematics> ();
					SwoopingIntro = IntroCinematic.GetSwoopinIntro ();
				}

				// Sorting has to come before indexing so that each trap's index equals its rank by
				// descending x.
				OrderTrapList ();
				//Add Index to every trap experimental!


				for (int i = 0; i < AllTraps.Length; i++) {
					// Every object tagged EnvTrap must carry an AbstractTrap component, or this
					// line throws.
					AllTraps [i].gameObject.GetComponent<AbstractTrap> ().SetIndex (i);
				}

			}
			GameObject targetContainer = GameObject.Find ("AITargets");
			// When no AITargets object exists, the previous AITargetStructure is kept.
			if (targetContainer == null) {

			} else {
				AITargetStructure = targetContainer.GetComponent<AITargetStructure> ();
			}

			// Recreated on every game-scene load, so volumes must register after LoadObjects has
			// run for the scene.
			PPVolumes = new List<PostProcessingVolume> ();
		}
	}


	#region GetterandSetter
	public GameObject GetPlayerShip(int PlayerID)
	{
		// Returns null when the arrays are not allocated yet or the ID is at or past their length.
		// The warning text mentions player1 whatever ID was asked for.
		if (AllPlayerShips == null || AllPlayerShips.Length <= PlayerID)
		{
			Debug.LogWarning("Someone requested player1 info from Gamemanager, but Gamemanager has no Player1 data!");
			return null;
		}
		return AllPlayerShips [PlayerID];
	}
	// if I needed Player1 then I needed Player1
	public GameObject GetPlayer1Ship()
	{
		return GetPlayerShip (0);
	}

	public void SetIntroCamera()
	{
		GameObject camHolder = GameObject.FindGameObjectWithTag ("CinematicCamera");
		if (camHolder != null) {
			IntroCinematic = camHolder.GetComponent<IntroCinematics> ();
			SwoopingIntro = IntroCinematic.GetSwoopinIntro ();
		}
	}

	public void SetSwoopingIntroCamera(){
		// Needs AllPlayers filled with objects that carry PlayerObjectConfiguration. The array is
		// only allocated in this class.
		for (int i = 0; i < AllPlayers.Length; i++) {
			PlayerObjectConfiguration _configScript = AllPlayers [i].GetComponent<PlayerObjectConfiguration> ();
			_configScript.SetupSwoopingIntro ();
		}
	}

	public void InitialisePostProcessingVolume(){
		StartCoroutine (InitialisePPVs ());

	}

	/// <summary>
	/// True only when a structure was found and it reports Initialised.
	/// </summary>
	public bool AITargetInitialised(){
		if (AITargetStructure == null || !AITargetStructure.Initialised) {
			return false;
		}
		return true;
	}

	IEnumerator InitialisePPVs(){
		// Null entries are skipped without counting. With 12 non-null volumes the coroutine yields
		// after the 5th and 10th, and the last two finish on the third frame, where the flag is
		// set.
		for (int r = 0; r < PPVolumes.Count; r++)	{
			if (PPVolumes [r] != null) {
				_nrofPPVolumesChecked++;
				PPVolumes [r].Initialise ();
			}
			if (_nrofPPVolumesChecked >= _maxNrChecksperFrame)
			{
				_nrofPPVolumesChecked = 0;
				yield return null;
			}
		}
		PPVolumesInitialised = true;
		Debug.Log ("[ObjectManager] PPV Setup FINISHED");
	}

	/// <summary>
	/// Selection sort by descending x. It repeatedly takes the highest-x trap still left in a copy
	/// of the array and nulls it out of the copy. For x values 3, 9, 5 the result is 9, 5, 3. Ties
	/// keep their original order because the comparison is strict.
	/// </summary>
	void OrderTrapList(){
		GameObject[] BackupTrapList = new GameObject[AllTraps.Length];

		int _index = 0;
		for (_index = 0; _index < BackupTrapList.Length; _index++) {
			BackupTrapList [_index] = AllTraps [_index];
		}

		int i = -1;
		float _CurrentHighest = -1;
		bool _firstLoop = false;
		for (int j = 0; j < AllTraps.Length; j++) {
			for (int k = 0; k < BackupTrapList.Length; k++) {

				if (BackupTrapList [k] == null) {
					continue;
				}
				// Seeds the maximum from the first non-null candidate, so traps with negative x
				// still get chosen.
				if (_firstLoop == false) {
					_firstLoop = true;
					_CurrentHighest = BackupTrapList [k].transform.position.x;
					i = k;
				} else {
					if (BackupTrapList [k].transform.position.x > _CurrentHighest) {
						_CurrentHighest = BackupTrapList [k].transform.position.x;
						i = k;
					}
				}
			}

			AllTraps [j] = BackupTrapList [i];
			BackupTrapList [i] = null;
			i = -1;
			_CurrentHighest = -1;
			_firstLoop = false;

		}
	}

	/// <summary>
	/// Keeps AllPickups in descending x order by inserting before the first pickup with a smaller
	/// x, and returns that index. For x values 10, 6, 2, adding 5 inserts at 2, giving 10, 6, 5, 2.
	/// An equal x lands after the existing entry. Insertions shift the indices of every later
	/// pickup by one.
	/// </summary>
	public int AddPickup(ref PickupBehaviour pickup)
	{
		for (int i = 0; i < AllPickups.Count; i++)
		{
			if (AllPickups [i].gameObject.transform.position.x < pickup.gameObject.transform.position.x) {
				AllPickups.Insert(i, pickup);
				return i;
			}
		}
			this.AllPickups.Add(pickup);
			return AllPickups.Count - 1;
	}

	public IntroSwoopingSetup GetSwoopingIntro(){
		// Needs IntroCinematic to be set by LoadObjects or SetIntroCamera. It refreshes the cached
		// SwoopingIntro on every call.
		SwoopingIntro = IntroCinematic.GetSwoopinIntro ();
		return SwoopingIntro;
	}

	public void AddAnObstacle(ref GameObject obstacle){
		// Every ship in AllPlayerShips must have an AI_GenerateDirectionVector, or this throws.
		for (int i = 0; i < AllPlayerShips.Length; i++) {
			AllPlayerShips [i].GetComponent<AI_GenerateDirectionVector> ().AddObstacle (ref obstacle);
		}
	}
	public void RemoveAnObstacles(ref GameObject obstacle){

		for (int i = 0; i < AllPlayerShips.Length; i++) {
			AllPlayerShips [i].GetComponent<AI_GenerateDirectionVector> ().RemoveObstacle (ref obstacle);
		}
	}

	//end setter getters
	#endregion
}
