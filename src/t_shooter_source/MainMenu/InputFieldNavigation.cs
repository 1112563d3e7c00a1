/*
 * Lets a controller stick or d-pad move away from this selected UI element. It reads Rewired's
 * UIHorizontal and UIVertical axes for every player and selects the matching navigation neighbour
 * itself. _hasMoved limits movement to one step per push: after a move, an axis must return to
 * zero before another move is allowed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Rewired;
using System.Collections.Generic;
public class InputFieldNavigation : MonoBehaviour
{
    private EventSystem _eventSystem;
    private IList<Player> _players;
    private Navigation _nav;
    /// <summary>
    /// Starts true and is set back to true whenever the object loses selection. It only turns false
    /// when an axis goes from non-zero to zero, so a push and release is needed before the first
    /// move.
    /// </summary>
    private bool _hasMoved = true;
    private void Start()
    {
        _eventSystem = EventSystem.current.GetComponent<EventSystem>();
        _players = ReInput.players.GetPlayers(false);
        _nav = gameObject.GetComponent<Selectable>().navigation;
        _hasMoved = true;
    }

    private void Update()
    {
        if (_eventSystem.currentSelectedGameObject == gameObject)
        {

            for (int i = 0; i < _players.Count; i++)
            {
                // Proceeds only when the axes were at rest last frame or are at rest now, so a
                // held stick does not keep stepping.
                if (((int)_players[i].GetAxisRawPrev("UIHorizontal") == 0 && (int)_players[i].GetAxisRawPrev("UIVertical") == 0) || (_players[i].GetAxisRaw("UIHorizontal") == 0 && _players[i].GetAxisRaw("UIVertical") == 0))
                {
                    // Navigation is re-read on each check, so links changed elsewhere while this
                    // is selected are picked up.
                    _nav = gameObject.GetComponent<Selectable>().navigation;
                    // Only one direction moves per check, with horizontal tested before vertical;
                    // readings within ±0.4 do not move.
                    if (_players[i].GetAxisRaw("UIHorizontal") > 0.4f && _hasMoved == false)
                    {
                        _hasMoved = true;
                        if (_nav.selectOnRight != null)
                        {
                            _nav.selectOnRight.Select();
                        }
                    }
                    
                    else if (_players[i].GetAxisRaw("UIHorizontal") < -0.4f && _hasMoved == false)
                    {
                        _hasMoved = true;
                        if (_nav.selectOnLeft != null)
                        {
                            _nav.selectOnLeft.Select();
                        }
                    }
                    
                    else if (_players[i].GetAxisRaw("UIVertical") > 0.4f && _hasMoved == false)
                    {
                        _hasMoved = true;
                        if (_nav.selectOnUp != null)
                        {
                            _nav.selectOnUp.Select();
                        }
                    }
                    
                    else if (_players[i].GetAxisRaw("UIVertical") < -0.4f && _hasMoved == false)
                    {
                        _hasMoved = true;
                        if (_nav.selectOnDown != null)
                        {
                            _nav.selectOnDown.Select();
                        }
                    }
                    
                    // Re-arms movement on release: the current axes are zero while the previous
                    // readings were not.
                    if (_players[i].GetAxisRaw("UIVertical") == 0 && _players[i].GetAxisRaw("UIHorizontal") == 0)
                    {
                        if (_players[i].GetAxisPrev("UIHorizontal") != 0 || _players[i].GetAxisPrev("UIVertical") != 0)
                        {
                            _hasMoved = false;
                        }
                    }
                }
            }
        }
        if (_eventSystem.currentSelectedGameObject != gameObject && _hasMoved == false)
        {
            _hasMoved = true;
        }
    }
}
