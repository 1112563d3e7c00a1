using UnityEngine;

public partial class RetrieveColors : MonoBehaviour
{
    [SerializeField]
    private Color Ship_Primary;
    [SerializeField]
    private Color Ship_Secondary;
    [SerializeField]
    private Color Ship_Decal;
    [SerializeField]
    private Color Part_Primary;
    [SerializeField]
    private Color Part_Secondary;
    [SerializeField]
    private Color Part_Decal;
    // Ship holds all info about the materials, colors etc.
    [SerializeField]
    private GameObject Ship;
    
    /// <summary>
    /// The IDs are computed once per type and must match the shader's property names.
    /// </summary>
    private static readonly int _PrimaryColorID = Shader.PropertyToID("_PrimaryColor");
    private static readonly int _SecondaryColorID = Shader.PropertyToID("_SecondaryColor");
    private static readonly int _DecalColorID = Shader.PropertyToID("_DecalColor");

    /// <summary>
    /// Used once at I time to retreive primary, secondary and decal colors used by the mesh.
    /// 
    /// Now you can adjust it and DEBUG.LOG it.
    /// </summary>
    private void LogInfoThingy()
    {   
        // Fetch materials from Renderer component from object Ship
        //      The materials will have a set index but they are as followed done;
        //      ShipBody    -> Ship_01_Primary  & Parts_01_Primary
        //                     Ship_01_Secondry & Parts_01_Secondry
        //                     AVhipDeco_01     & AVhipDeco_01
        //
        //      Left_Wing   -> Parts_01_Primary  
        //      Right_Wing  -> Parts_01_Primary
        Material[] mats = Ship.GetComponent<Renderer>().materials;
        // Names from rend.materials carry an instance suffix, so matching uses Contains. A later
        // matching material overwrites earlier values.
        foreach (Material mat in mats)
        {
            Debug.Log(mat.name);
            if (mat.name.Contains("Ship_01"))
            {
                // Ships are aligned to the scheme
                Ship_Primary = mat.GetColor(_PrimaryColorID);
                Ship_Secondary = mat.GetColor(_SecondaryColorID);
                Ship_Decal = mat.GetColor(_DecalColorID);
            }
            else if (mat.name.Contains("Parts_01"))
            {
                // Parts have the same naming scheme as Ship except for primary core.
                Part_Primary = mat.GetColor(_PrimaryColorID);
                Part_Secondary = mat.GetColor(_SecondaryColorID);
                Part_Decal = mat.GetColor(_DecalColorID);
            }
        }
    }


    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.L))
        {
            LogInfoThingy();
        }
    }
    
    /// <summary>
    /// Retrieves the main color from object Ship. Returns black without a renderer and grey as default
    /// </summary>
    /// <returns></returns>
    public Color GetBaseColor()
    {
        // Ship must be assigned. Only a missing Renderer returns black.
        Renderer rend = Ship.GetComponent<Renderer>();
        // Initialization problem
        if(rend == null)
        {
            return Color.black;
        }

        Material[] mats = rend.materials;
        //  Ship_01_Primary holds the main colors of the object
        //  All it me and if you want a easy way to remember it
        //  Ship Primary Base Primary      
        foreach (Material mat in mats)
        {
            // The first material whose name contains this text wins. If none matches, the method
            // falls through to grey.
            if(mat.name.Contains("Ship_01_Primary"))
            {
                return mat.GetColor(_PrimaryColorID);
            }
        }

        return Color.grey;
    }
}
