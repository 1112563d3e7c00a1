/*
 * Mirrors a camera's image left to right when flipHorizontal is set, in the editor as well as in
 * play.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class MirrorEffect : MonoBehaviour
{

    private Camera camera;
    public bool flipHorizontal = false;

    private void Awake()
    {
        camera = GetComponent<Camera>();
    }

    void OnPostCull()
    {
        camera.ResetWorldToCameraMatrix();
        camera.ResetProjectionMatrix();
        Vector3 scale = new Vector3(flipHorizontal ? -1 : 1, 1, 1);
        // Negating x in the projection mirrors the picture. The matrices are reset first so the
        // flip does not compound each frame.
        camera.projectionMatrix = camera.projectionMatrix * Matrix4x4.Scale(scale);
    }

    /// <summary>
    /// A mirrored projection reverses triangle winding, so culling is inverted while this camera
    /// renders and restored afterwards so other cameras draw normally.
    /// </summary>
    void OnPreRender()
    {
        //flip orientation
        GL.invertCulling = flipHorizontal;
    }

    void OnPostRender()
    {
        GL.invertCulling = false;
    }
}
