/*
 * Shows and hides main menu panels by setting the "IsHidden" bool on each panel's Animator,
 * leaving the slide motion itself to the Animator controllers. The two group methods apply one
 * value to every Animator in a serialized list and skip null entries. The single-panel methods
 * each set the parameter on one Animator field directly, with no null check, so every field they
 * use must be assigned in the inspector.
 */
using System.Collections.Generic;
using UnityEngine;

public class InterfaceSlider : MonoBehaviour
{
    [SerializeField]
    private Animator _topPanel;
    [SerializeField]
    private Animator _optionsPanel;
    [SerializeField]
    private Animator _creditsPanel;
    [SerializeField]
    private Animator _tutorialPanel;
    [SerializeField]
    private Animator _levelPanel;
    [SerializeField]
    private Animator _tournamentPanel;
    [SerializeField]
    private Animator _PlayerDetailsPanel;
    [SerializeField]
    private Animator _networkPanel;

    /// <summary>
    /// Animators toggled together by SlideCoreInterface; entries may be left empty in the inspector
    /// because nulls are skipped.
    /// </summary>
    [SerializeField]
    private List<Animator> _coreInterfaceAnimList = new List<Animator>();
    /// <summary>
    /// Animators toggled together by SlideTopBottom, with the same null skipping.
    /// </summary>
    [SerializeField]
    private List<Animator> _topBottomAnimList = new List<Animator>();

    public void SlideCoreInterface(bool isHidden)
    {
        foreach (Animator anim in _coreInterfaceAnimList)
        {
            if (anim != null)
            {
                anim.SetBool("IsHidden", isHidden);
            }
        }
    }

    public void SlideTopBottom(bool isHidden)
    {
        foreach (Animator anim in _topBottomAnimList)
        {
            if (anim != null)
            {
                anim.SetBool("IsHidden", isHidden);
            }
        }
    }

    /// <summary>
    /// Throws if _networkPanel was never assigned, as do the other single-panel methods for their
    /// fields.
    /// </summary>
    public void SlideNetworkPanel(bool isHidden)
    {
        _networkPanel.SetBool("IsHidden", isHidden);
    }

    public void SlideTopPanel(bool isHidden)
    {
        _topPanel.SetBool("IsHidden", isHidden);
    }

    public void SlideOptionsPanel(bool isHidden)
    {
        _optionsPanel.SetBool("IsHidden", isHidden);
    }

    public void SlideCreditsPanel(bool isHidden)
    {
        _creditsPanel.SetBool("IsHidden", isHidden);
    }

    public void SlideTutorialPanel(bool isHidden)
    {
        _tutorialPanel.SetBool("IsHidden", isHidden);
    }

    public void SlideLevelPanel(bool isHidden)
    {
        _levelPanel.SetBool("IsHidden", isHidden);
    }

    public void SlideTournamentPanel(bool isHidden)
    {
        _tournamentPanel.SetBool("IsHidden", isHidden);
    }

    public void SlidePlayerDetailsPanel(bool isHidden)
    {
        _PlayerDetailsPanel.SetBool("IsHidden", isHidden);
    }
}
