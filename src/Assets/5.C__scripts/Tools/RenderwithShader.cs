using UnityEngine;

public class RenderwithShader : MonoBehaviour
{
    [SerializeField]
    private Shader _overwriteShader;

    private void Awake()
    {
        GetComponent<Camera>().RenderWithShader(_overwriteShader, string.Empty);

    }
}
