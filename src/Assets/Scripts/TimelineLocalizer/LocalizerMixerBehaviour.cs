using UnityEngine;
using UnityEngine.Playables;
using I2.Loc;

// A behaviour that is attached to a playable
public class LocalizerMixerBehaviour : PlayableBehaviour
{
    // NOTE: This function is called at runtime and edit time.  Keep that in mind when setting the values of properties.
    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        // Nothing to drive when the track has no Localize bound.
        Localize trackBinding = playerData as Localize;

        if (!trackBinding)
            return;

        int inputCount = playable.GetInputCount();

        // After the loop, the binding is disabled unless exactly one input is active and the
        // unfilled weight is no larger than the top weight. Example: inputs at 0.2 and 0.1 give 1
        // − 0.3 = 0.7 > 0.2, so it is disabled. With no active input it is always disabled.
        float activeWeight = 0;
        int activeCount = 0;
        float globalWeight = 0.0f;



        for (int i = 0; i < inputCount; i++)
        {
            float inputWeight = playable.GetInputWeight(i);
            ScriptPlayable<LocalizerBehaviour> inputPlayable = (ScriptPlayable<LocalizerBehaviour>)playable.GetInput(i);
            LocalizerBehaviour input = inputPlayable.GetBehaviour();

            // accumulate the total weight of all inputs
            globalWeight += inputWeight;

            // The strictly highest weight wins, and ties keep the earlier clip. Zero-weight inputs
            // never set the term.
            if (inputWeight > activeWeight)
            {
                trackBinding.SetTerm(input.Term);

                trackBinding.AlwaysForceLocalize = true;
                activeWeight = inputWeight;
            }

            if (!Mathf.Approximately(inputWeight, 0f))
                activeCount++;
        }

        //HACK: this fixes the text not being reset to default when blending out of a clip
        if (activeCount != 1 && (1.0f - globalWeight) > activeWeight)
            trackBinding.enabled = false;
        else
            trackBinding.enabled = true;
    }
}
