/*
 * Turns left and right input from every Rewired player into IncreaseEvent and DecreaseEvent calls
 * for a value control. The tab buttons fire the events whenever AllowTabMovement is set, whether
 * or not this object is selected. The horizontal axis fires them only while this object is the
 * EventSystem's selection, and only once per push. _hasMoved is the latch for that: it is set
 * after each step, cleared when the stick returns to zero or when the selection newly lands here,
 * and forced on while something else is selected.
 */
using Rewired;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class SelectableValueUpdater : MonoBehaviour {

    public bool AllowTabMovement
    {
        get;
        set;
    }

    public UnityEvent IncreaseEvent;
    public UnityEvent DecreaseEvent;

    private IList<Player> _players;
    private EventSystem _eventSystem;


    /// <summary>
    /// Starts true, so the axis does nothing until the selection first arrives here.
    /// </summary>
    private bool _hasMoved;

    private GameObject _prevObject;

    // Use this for initialization
    void Start () {
        _players = ReInput.players.GetPlayers();
        _eventSystem = EventSystem.current.GetComponent<EventSystem>();
        _hasMoved = true;
        AllowTabMovement = false;
    }

    private void Update()
    {
        if (AllowTabMovement)
        {
            for (int i = 0; i < _players.Count; i++)
            {
                if (_players[i].GetButtonDown("UITabLeft"))
                {
                    DecreaseEvent.Invoke();
                    _hasMoved = true;
                }
                if (_players[i].GetButtonDown("UITabRight"))
                {
                    IncreaseEvent.Invoke();
                    _hasMoved = true;
                }
            }
        }
        if (_eventSystem.currentSelectedGameObject == this.gameObject)
        {
            if(_prevObject != this.gameObject)
            {
                _hasMoved = false;
            }
            for (int i = 0; i < _players.Count; i++)
            {
                // The previous value is cast to int, which truncates, so any previous value
                // strictly between -1 and 1 counts as zero. For example, a previous 0.9 and a
                // current 0.95 pass, while 1.0 followed by 1.0 does not.
                if ((int)_players[i].GetAxisRawPrev("UIHorizontal") == 0 || _players[i].GetAxisRaw("UIHorizontal") == 0)
                {
                    // 0.4 is the dead zone in both directions.
                    if (_players[i].GetAxisRaw("UIHorizontal") > 0.4 && _hasMoved == false)
                    {
                        IncreaseEvent.Invoke();
                        _hasMoved = true;
                    }
                    else if (_players[i].GetAxisRaw("UIHorizontal") < -0.4 && _hasMoved == false)
                    {
                        DecreaseEvent.Invoke();
                        _hasMoved = true;
                    }
                    else if (_players[i].GetAxisRaw("UIHorizontal") == 0 && _players[i].GetAxisPrev("UIHorizontal") != 0)
                    {
                        _hasMoved = false;
                    }
                }
            }
        }
        if(_eventSystem.currentSelectedGameObject != this.gameObject && _hasMoved == false)
        {
            _hasMoved = true;
        }
        _prevObject = _eventSystem.currentSelectedGameObject;
    }
}
