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
}
