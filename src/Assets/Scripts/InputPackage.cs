//the inputs of one ship for one physics step (VehicleBehaviour.SetInputPackage, sent online by GameSparksMessages.SendInput)
public struct InputPackage
{
    public bool boost;
    public bool env;
    public bool jumpInput;
    public bool DriftButton;
    public float horInput;
    public float vertInput;
    public float strafePerc;
    public float enginePerc;
    public float engL;
    public float engR;
    public float breaking;
}
