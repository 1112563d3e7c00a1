/*
 * Builds the AI route graph. Each nextOrder entry supplies a list of target points (the children
 * of TargetList) and the indices of the entries that may follow it. SetUpAITargetStructure copies
 * these into jagged arrays and inverts the successor links on a reverse track. A coroutine then
 * stores each target's track percentage, 20 per frame, and finally sets Initialised, which the AI
 * steering code waits for before it uses the arrays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class nextOrder {
    
    public List<int> NextOrder;
    public GameObject TargetList;
}

public class AITargetStructure : MonoBehaviour {

    [SerializeField]
    private bool _isReverseSetUp;
    public bool Initialised = false;
    private bool _isReverseTrack;

    public List<nextOrder> _orderList;
    public List<nextOrder> _reverseOrderList;
    /// <summary>
    /// Track percentage of each target, indexed [list][target] in parallel with _AITargets.
    /// </summary>
    public float[][] _AITargetspercentages;
    public Transform[][] _AITargets;
    /// <summary>
    /// Successor list indices for each list, already inverted on a reverse track.
    /// </summary>
    public int[][] _AIIndexList;
    private int _nrofAITargetsChecked;
    private int _maxNrChecksperFrame = 20;

    void Start() {
        // A reverse set-up replaces the forward lists entirely; without one, the forward lists are
        // used and their links are inverted below.
        if (GameSetupScript.Instance.ReverseTrack && _isReverseSetUp) {
            _orderList = _reverseOrderList;
        }
        // Registered before set-up, because the coroutine reads the arrays back through
        // ObjectManager.Instance.AITargetStructure.
        ObjectManager.Instance.AITargetStructure = gameObject.GetComponent<AITargetStructure>();
        SetUpAITargetStructure();
    }

    /// <summary>
    /// Replaces one element's successors in _orderList; _AIIndexList only reflects the change after
    /// SetUpAITargetStructure runs again.
    /// </summary>
    public void ChangeOrder(int ElementIndex, int[] NewIndices) {
        _orderList[ElementIndex].NextOrder.Clear();
        for (int i = 0;i < NewIndices.Length;i++) {
            _orderList[ElementIndex].NextOrder.Add(NewIndices[i]);
        }
    }

    public void SetUpAITargetStructure() {
        int  length = _orderList.Count;
        _AITargets = new Transform[length][];
        _AIIndexList = new int[length][];
        List<int>[] reverseIndexList = new List<int>[length];
        for (int i = 0; i < length; i++) {
            reverseIndexList[i] = new List<int>();
        }
        for (int i = 0;i < length;i++) {
            if (_orderList[i].TargetList == null) {
                Debug.LogError("No AITargetList added on index " + i);
            }
            _AITargets[i] = new Transform[_orderList[i].TargetList.transform.childCount];
            if (_orderList[i].TargetList.transform.childCount == 0) {
                Debug.LogError("AITargetList empty on index " + i);
            }
            for (int j = 0; j < _orderList[i].TargetList.transform.childCount; j++) {
                _AITargets[i][j] = _orderList[i].TargetList.transform.GetChild(j).transform;
            }
            _isReverseTrack = ObjectManager.Instance.RaceTrackManager.isReverseTrack();
            if (!_isReverseTrack) {
                _AIIndexList[i] = new int[_orderList[i].NextOrder.Count];
                if (_orderList[i].NextOrder.Count == 0) {
                    Debug.LogError("No Next List added in _AITargetStrutcure on index " + i);
                }
                for (int z = 0; z < _orderList[i].NextOrder.Count; z++) {
                    _AIIndexList[i][z] = _orderList[i].NextOrder[z];
                }
            }
            else {
                if (_orderList[i].NextOrder.Count == 0) {
                    Debug.LogError("No Next List added in _AITargetStrutcure on index " + i);
                }
                for (int z = 0; z < _orderList[i].NextOrder.Count; z++) {
                    // Inverts each link: if list i may lead to list n, then on the reverse track n
                    // leads to i. For example, 0 leading to {1,2} and 1 leading to {2} become 2
                    // leading to {0,1} and 1 leading to {0}, with 0 left empty. Every index in
                    // NextOrder must be below length.
                    reverseIndexList[_orderList[i].NextOrder[z]].Add(i);
                }
            }
        }
        if (_isReverseTrack) {
            for (int i = 0; i < length;i++) {
                _AIIndexList[i] = new int[reverseIndexList[i].Count];
                for (int j = 0; j < reverseIndexList[i].Count; j++) {
                    _AIIndexList[i][j] = reverseIndexList[i][j];
                }
            }
        }
        _AITargetspercentages = new float[ObjectManager.Instance.AITargetStructure._AITargets.Length][];
        StartCoroutine(CheckAIPercentages());
    }

    IEnumerator CheckAIPercentages() {
        TrackManager _trackManager = ObjectManager.Instance.RaceTrackManager;
        Vector3 posToCheck = Vector3.zero;
        for (int i = 0; i < ObjectManager.Instance.AITargetStructure._AITargets.Length; i++) {
            _AITargetspercentages[i] = new float[ObjectManager.Instance.AITargetStructure._AITargets[i].Length];
            for (int j = 0; j < ObjectManager.Instance.AITargetStructure._AITargets[i].Length; j++) {
                posToCheck = ObjectManager.Instance.AITargetStructure._AITargets[i][j].position;
                _AITargetspercentages[i][j] = _trackManager.GetTrackPercentage_OnlyInStart(ref posToCheck);
                _nrofAITargetsChecked++;
                // The counter spans all lists, so 45 targets yield after checks 20 and 40 and set
                // Initialised on the third frame.
                if (_nrofAITargetsChecked >= _maxNrChecksperFrame) {
                    _nrofAITargetsChecked = 0;
                    yield return null;
                }
            }
        }
        Initialised = true;

        Debug.Log("[AITargetStructure] AI Setup FINISHED");
    }
}
