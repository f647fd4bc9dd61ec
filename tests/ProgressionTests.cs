using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ProgressionTests
{
    static RE2GameManager Manager(params float[] criteria)
    {
        Host.Reset();
        GameObject go = Host.Create("GameManager");
        go.SetActive(false);
        RE2GameManager manager = go.AddComponent<RE2GameManager>();
        manager.expSheet = ScriptableObject.CreateInstance<RE2ExperienceBalanceSheet>();
        manager.expSheet.levels = new RE2ExperienceBalanceSheet.RE2ExperienceLevel[criteria.Length];
        for (int i = 0; i < criteria.Length; i++)
            manager.expSheet.levels[i] = new RE2ExperienceBalanceSheet.RE2ExperienceLevel { criteria = criteria[i] };
        manager.Elements = new RE2Element[0];
        go.SetActive(true);
        Host.Step();
        return manager;
    }

    [Fact]
    public void ExpPastTheThresholdRaisesTheLevelOnce()
    {
        RE2GameManager manager = Manager(100, 300, 600);
        manager.HandleLevelComletion(0, 50);
        Assert.Equal(0, RE2GameManager.Level);
        manager.HandleLevelComletion(0, 500);
        Assert.Equal(1, RE2GameManager.Level);
        Assert.Equal(550, manager.EXP);
        Assert.Equal(RE2GameManager.Level + 1, manager.expSheet.GetLevelByExp(manager.EXP));
    }

    [Fact]
    public void CollectedElementsAndTheFirstManagerOutliveSceneLoads()
    {
        Scenes.Register();
        Host.LoadScene(Scenes.Level);
        Host.Step();
        RE2GameManager manager = RE2GameManager.Instance;
        manager.HandleElement(1);
        manager.Elements[0].collected = false;
        GameObject second = Host.Create("SecondManager");
        second.AddComponent<RE2GameManager>();
        Host.Step();
        Assert.False(second);
        Host.LoadScene(Scenes.Menu);
        Host.Step();
        Assert.Same(manager, RE2GameManager.Instance);
        Assert.Single(Object.FindObjectsOfType<RE2GameManager>());
        Assert.True(manager.Elements[0].collected);   // collected from the start: cannot be unset
        Assert.True(manager.Elements[1].collected);
        Assert.False(manager.Elements[2].collected);
    }

    [Fact]
    public void TheLevelRisesWhereTheProgressPanelPutsTheNextThreshold()
    {
        Scenes.Register();
        Host.LoadScene(Scenes.Menu);
        Host.Step(2);
        Program.Run("click ProgressButton");
        RE2UIProgressPanel panel = Object.FindObjectOfType<RE2UIProgressPanel>();
        RE2GameManager.Instance.HandleLevelComletion(0, 50);
        Host.Step();
        Assert.Equal("Level 1 50/100", panel.levelText.text + " " + panel.expText.text);
        Assert.Equal(RE2GameManager.Level + 1, RE2GameManager.Instance.expSheet.GetLevelByExp(50));
        RE2GameManager.Instance.HandleLevelComletion(0, 100);
        Host.Step();
        Assert.Equal("Level 2 150/300", panel.levelText.text + " " + panel.expText.text);
    }
}
