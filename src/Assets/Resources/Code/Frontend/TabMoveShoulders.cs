/*
 * Lets the shoulder buttons (UITabLeft and UITabRight) of any Rewired player move focus along this
 * Selectable's left and right navigation links. Only the instance whose object is the static
 * ActiveSelectable reacts. No instance claims that role on its own, so other code must set the
 * first one. On a move, both ActiveSelectable and the EventSystem selection go to the neighbour.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Rewired;

public class TabMoveShoulders : MonoBehaviour {

    private EventSystem _eventSystem;

    private IList<Player> _players;

    private Navigation _nav;

    private bool _hasMoved;

    public static GameObject ActiveSelectable { get; set; }

	void Start () {
        _eventSystem = EventSystem.current.GetComponent<EventSystem>();
        _players = ReInput.players.GetPlayers();
        _nav = gameObject.GetComponent<Selectable>().navigation;
        // True on arrival, so the press that moved focus here is not handled a second time by this
        // object in the same frame.
        _hasMoved = true;
	}


    void Update() {
        if (ActiveSelectable == gameObject)
        {
            // Read again every frame because Navigation is a struct copy and the links may have
            // changed since Start.
            _nav = gameObject.GetComponent<Selectable>().navigation;
            for (int i = 0; i < _players.Count; i++)
            {
                if (_players[i].GetButtonDown("UITabLeft") && !_hasMoved)
                {
                    if (_nav.selectOnLeft != null)
                    {
                        ActiveSelectable = _nav.selectOnLeft.gameObject;
                        _nav.selectOnLeft.Select();
                        _hasMoved = true;
                    }                    
                }
                if (_players[i].GetButtonDown("UITabRight") && !_hasMoved)
                {
                    if (_nav.selectOnRight != null)
                    {
                        ActiveSelectable = _nav.selectOnRight.gameObject;
                        _nav.selectOnRight.Select();
                        _hasMoved = true;
                    }                  
                }
                if (ActiveSelectable == gameObject)
                {
                    _hasMoved = false;
                }
            }
        }
        if(ActiveSelectable != gameObject && _hasMoved == false)
        {
            _hasMoved = true;
        }
    }
}
