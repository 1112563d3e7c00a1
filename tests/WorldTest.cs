// Each test starts on a fresh stand-in world (objects, scenes, PlayerPrefs, Time) with the build list the project ships.
// The game keeps singletons in statics, so tests run one at a time.
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class WorldTest
{
    protected WorldTest()
    {
        Host.NewWorld();
        Host.SetBuildScenes(Scenes.BuildList());
    }
}
