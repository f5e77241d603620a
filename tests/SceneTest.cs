using System;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test plays a new scene of the example, typing lines as a player would.</summary>
public abstract class SceneTest
{
    protected Scene scene;

    protected SceneTest()
    {
        UnityEngine.Random.InitState(1);
        scene = Scene.Build();
    }

    protected TataGai_script TataGai => scene.TataGai;
    protected Frighting_script Fight => scene.TataGai.FrightingScript;
    protected UserData User => UnitySingleton<DataManager>.Instance.userData;
    protected Switch_script Switch => UnitySingleton<Switch_script>.Instance;

    protected void Type(params string[] lines)
    {
        foreach (var line in lines)
        {
            Assert.True(scene.Type(line), line);
        }
    }

    protected void RunUntil(Func<bool> done)
    {
        for (float time = 0; !done(); time += Scene.FrameTime)
        {
            Assert.True(time < 60, "still running after 60 seconds");
            scene.Run(Scene.FrameTime);
        }
    }

    /// <summary>Beats the first monster of Room1 and waits for its drops.</summary>
    protected void WinFirstFight()
    {
        Type("Room1", "Fright_btn");
        RunUntil(() => !Fight.onReading);
        scene.Run(1.1f);
    }
}
