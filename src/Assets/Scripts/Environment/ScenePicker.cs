/*
 * Stores a scene path set in the Inspector; it has no behaviour.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class ScenePicker : MonoBehaviour
{
    [SerializeField] public string scenePath;
}
