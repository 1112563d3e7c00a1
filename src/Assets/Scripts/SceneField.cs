using System;

//a scene chosen in the inspector, kept by its name
[Serializable]
public class SceneField
{
    public string SceneName;
}
