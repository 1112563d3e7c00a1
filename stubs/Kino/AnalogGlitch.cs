// Stand-in for Kino.AnalogGlitch (Keijiro's KinoGlitch): a camera effect the game only switches on and off; nothing is rendered.
namespace Kino
{
    public class AnalogGlitch : UnityEngine.MonoBehaviour
    {
    }
}
