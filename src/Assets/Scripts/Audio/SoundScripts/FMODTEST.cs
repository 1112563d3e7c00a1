using FMOD.Studio;
using FMODUnity;
using UnityEngine;

public class FMODTEST : MonoBehaviour
{
    ParameterInstance _engineVolumeParam;
    EventInstance musicEv;

    [SerializeField]
    [FMODUnity.EventRef] string Event = string.Empty;

    // Start is called before the first frame update
    void Start()
    {
        musicEv = RuntimeManager.CreateInstance(Event);
        musicEv.start();

        // Position is set once, from the first player ship, and is not updated later. It needs at
        // least one ship in AllPlayerShips.
        musicEv.set3DAttributes(RuntimeUtils.To3DAttributes(ObjectManager.Instance.AllPlayerShips[0].transform));
    }

    // Update is called once per frame
    void Update()
    {
        // Pressing A restarts the event from the beginning without fading.
        if (Input.GetKeyDown(KeyCode.A))
        {
            musicEv.stop(STOP_MODE.IMMEDIATE);
            musicEv.start();
        }
    }
}
