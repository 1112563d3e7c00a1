/*
 * On Awake, makes this object's camera draw everything with the given shader; the empty tag
 * replaces every shader.
 */
using UnityEngine;

public class RenderwithShader : MonoBehaviour
{
    [SerializeField]
    private Shader _overwriteShader;

    private void Awake()
    {
        GetComponent<Camera>().SetReplacementShader(_overwriteShader, string.Empty);

    }
}
