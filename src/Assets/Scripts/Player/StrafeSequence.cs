/// <summary>
/// This detects a double press per trigger. The sequence is: press past 0.8, release below 0.2
/// within PressTime, then press past 0.8 again within PressTime. Completing it reaches P2.
/// </summary>
public class StrafeSequence
{
    /// <summary>
    /// The buttons are triggers so there is a lot of inbetween.
    /// It is a sort of a sequence to distinguish between pressing the buttons and letting go of them.
    /// 
    /// Strafing is about timing pressing once while doing something else with the other hand
    /// and then making it up again.
    /// </summary>
    public float PressTime = 0.3f;

    // States depicting which event should ideally happen first.
    private enum States
    {
        /// <summary>
        /// N1 is the default value, so a new instance starts ready for a first press.
        /// </summary>
        N1,
        P1,
        N2,
        P2,
        WAIT
    };

    // The state of each trigger. Each trigger has its own state.
    private States _left;
    private States _right;

    // How long a trigger has been held. Resets in Wait state.
    private float _tL;
    private float _tR;

    // Min and Max for press
    private float _triggerMin = 0.2f;
    private float _triggerMax = 0.8f;
            
    public bool GetLeft()
    {
        // P2 holds until it is read. Reading it returns true once and moves to WAIT, which needs a
        // full release before a new sequence can begin. Holding the trigger therefore never fires
        // twice.
        if (_left == States.P2)
        {
            _left = States.WAIT;
            return true;
        }
        return false;
    }

    public bool GetRight()
    {
        if (_right == States.P2)
        {
            _right = States.WAIT;
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// dT must be in seconds, like PressTime. Values between 0.2 and 0.8 change no state, and only
    /// time advances.
    /// </summary>
    public void Update(string playerString, float dT, float TriggerL, float TriggerR)
    {
        // Check whether the left trigger has passed the thresholds for strafing.                               
        switch (_left)
        {
            // Initial state. Wait for the trigger to be pressed past a certain level.
            // Proceed to P1 if it happens.
            case States.N1:
                if (TriggerL > _triggerMax)
                {
                    _left = States.P1;
                    _tL = 0;
                }
                break;

            // Initial duration of the trigger press. Counting... If trigger is released too soon,
            // Then it's a normal press so goto WAIT. OTHERWISE it may be entering N2 state.
            case States.P1:
                // If the timeout and a release below 0.2 fall in the same frame, the release is
                // checked last and wins. At dT 0.02 the timeout hits after 16 frames, because 0.32
                // > 0.3.
                _tL += dT;
                if (_tL > PressTime)
                {
                    _left = States.WAIT;
                    _tL = 0;
                }

                if (TriggerL < _triggerMin)
                {
                    _left = States.N2;
                    _tL = 0;
                }
                break;

            // This state means that the trigger has been let go early enough
            // but only to jump back in an active state. Again, a new press must occur
            // within a certain time or else comes back to WAIT.
            case States.N2:
                // Here too a second press in the timeout frame wins over going to WAIT.
                _tL += dT;
                if (_tL > PressTime)
                {
                    _left = States.WAIT;
                    _tL = 0;
                }

                // The second press seqeunce has started! Proceed. Strafe!
                if (TriggerL > _triggerMax)
                {
                    _left = States.P2;
                    _tL = 0;
                }
                break;

            // Launch!
            case States.P2:
                _tL += dT;
                break;

            // Wait state. No strafe has been confirmed and none are pressed at the moment.
            // Wait for anther fresh press.
            case States.WAIT:
                // WAIT arms again only after the trigger drops below 0.2.
                if (TriggerL < _triggerMin)
                {
                    _left = States.N1;
                    _tL = 0;
                }
                break;
        }

        // Same thing don bro
        switch (_right)
        {
            // This mirrors the left trigger's states using _right and _tR.
            case States.N1:
                if (TriggerR > _triggerMax)
                {
                    _right = States.P1;
                    _tR = 0;
                }
                break;
            case States.P1:
                _tR += dT;
                if (_tR > PressTime)
                {
                    _right = States.WAIT;
                    _tR = 0;
                }

                if (TriggerR < _triggerMin)
                {
                    _right = States.N2;
                    _tR = 0;
                }
                break;
            case States.N2:
                _tR += dT;
                if (_tR > PressTime)
                {
                    _right = States.WAIT;
                    _tR = 0;
                }

                if (TriggerR > _triggerMax)
                {
                    _right = States.P2;
                    _tR = 0;
                }
                break;
            case States.P2:
                _tR += dT;
                break;
            case States.WAIT:
                if (TriggerR < _triggerMin)
                {
                    _right = States.N1;
                    _tR = 0;
                }
                break;
        }
    }
}
