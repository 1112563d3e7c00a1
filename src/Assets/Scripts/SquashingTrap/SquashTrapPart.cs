/*
 * Drives one piece of a squash trap through a PlayableDirector timeline. TriggerTrapPart arms the
 * part's DamageColliders and sets its delay and hold time. Update then waits out the delay, plays
 * the timeline to its halfway point, holds it paused for the remaining hold time, plays it to the
 * end and disarms the colliders. A looping sound runs while the timeline moves and is stopped
 * while paused and at the end. SetTrapParent links each collider to the parent SquashingTrap.
 */
using UnityEngine;
using UnityEngine.Playables;

public class SquashTrapPart : MonoBehaviour
{
    private SquashingTrap _parentSquachTrap;
    private GameObject _thisObject;
    private float _offsetTime;
    private bool isTriggered;
    [SerializeField] private PlayableDirector _director;
    private float _activeTime;

    private DamageCollider[] _damageColliderList;

    private int SoundIndex = -1;
    // Start is called before the first frame update
    void Start()
    {
        _thisObject = gameObject;
        _damageColliderList = GetComponentsInChildren<DamageCollider>();
    }

    // Update is called once per frame
    void Update()
    {



        if (isTriggered)
        {
            // In the first phase the part waits out the offset. It then restarts the timeline from
            // its start and begins the sound loop.
            if(_offsetTime >= 0)
            {
                _offsetTime -= Time.deltaTime;
                if(_offsetTime < 0)
                {
                    _director.Stop();
                    _director.Play();
                    SoundIndex = AudioManager.Instance.PlaySquashTrapLoop(ref _thisObject);

                }
            }
            else if (_director.time >= (_director.duration * 0.5f) && _activeTime > 0)
            {
                // The pause test comes before the resume test, so a paused timeline stays paused
                // until _activeTime runs out.
                _director.Pause();

                _activeTime -= Time.deltaTime;
                AudioManager.Instance.StopTrapEffect(SoundIndex);

            }
            else if (_director.state == PlayState.Paused)
            {
                // This is reached once _activeTime is used up, and the timeline resumes from its
                // halfway point.
                _director.Play();
                SoundIndex = AudioManager.Instance.PlaySquashTrapLoop(ref _thisObject);
            }
            else if (_director.time >= _director.duration - 0.1f)
            {
                // Within 0.1 seconds of the end, the part stops, disarms its damage colliders and
                // ends the trigger.
                _director.Stop();
                isTriggered = false;




                for (int i = 0; i < _damageColliderList.Length; i++)
                {
                    _damageColliderList[i].isActive(false);
                }

                AudioManager.Instance.StopTrapEffect(SoundIndex);

            }
        }
            
    }

    
    

    public void TriggerTrapPart(float OffsetTime, float ActiveTime)
    {
        _offsetTime = OffsetTime;
        isTriggered = true;

        // Subtracting the offset makes every part resume at about ActiveTime plus half the
        // timeline after the trigger. For example, offset 1.5 and ActiveTime 8 give 6.5 seconds of
        // pause, starting 1.5 seconds plus half the timeline in.
        _activeTime = ActiveTime - OffsetTime;

        for (int i = 0; i < _damageColliderList.Length; i++)
        {
            _damageColliderList[i].isActive(true);
        }
    }

    public void SetTrapParent(SquashingTrap parentTrapScript)
    {
        _parentSquachTrap = parentTrapScript;
        // SetTrapParent can run before this part's Start, so the list is fetched here if it is
        // still null.
        if (_damageColliderList == null)
        {
            _damageColliderList = GetComponentsInChildren<DamageCollider>();
        }

        for (int i = 0; i < _damageColliderList.Length; i++)
        {
            _damageColliderList[i].SetSquashTrap(_parentSquachTrap);
        }
    }
}
