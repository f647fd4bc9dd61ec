/*
 * Checks state that outlives scene loads: the first game manager stays the only one along with its
 * collected elements, and the level and EXP shown on the progress panel follow each completion.
 * The assembly attribute stops xunit from running tests in parallel, since the tests share static
 * fields and singletons such as RE2GameManager.Level.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ProgressionTests
{
    [Fact]
    public void CollectedElementsAndTheFirstManagerOutliveSceneLoads()
    {
        Scenes.Register();
        Host.LoadScene(Scenes.Level);
        Host.Step();
        RE2GameManager manager = RE2GameManager.Instance;
        Program.Run("use CarKeys");
        Assert.True(manager.Elements[1].collected);
        manager.Elements[0].collected = false;
        GameObject second = Host.Create("SecondManager");
        // A second manager added at runtime is gone one frame later, while the first one stays the
        // Instance across the menu load.
        second.AddComponent<RE2GameManager>();
        Host.Step();
        Assert.False(second);
        Host.LoadScene(Scenes.Menu);
        Host.Step();
        Assert.Same(manager, RE2GameManager.Instance);
        Assert.Single(Object.FindObjectsOfType<RE2GameManager>());
        Assert.True(manager.Elements[0].collected);   // collected from the start: cannot be unset
        Program.Run("click ProgressButton");
        Assert.Equal(new[] { true, true, false }, Object.FindObjectOfType<RE2UIProgressPanel>().elementPivot.GetComponentsInChildren<Toggle>().Select(t => t.isOn));
    }

    [Fact]
    public void TheLevelRisesWhereTheProgressPanelPutsTheNextThreshold()
    {
        Scenes.Register();
        Host.LoadScene(Scenes.Menu);
        Host.Step(2);
        Program.Run("click ProgressButton");
        RE2UIProgressPanel panel = Object.FindObjectOfType<RE2UIProgressPanel>();
        // Completing with 50 EXP from level 0 shows "Level 1 50/100", and GetLevelByExp(50) agrees
        // with the displayed level.
        RE2GameManager.Instance.HandleLevelComletion(0, 50);
        Host.Step();
        Assert.Equal("Level 1 50/100", panel.levelText.text + " " + panel.expText.text);
        Assert.Equal(RE2GameManager.Level + 1, RE2GameManager.Instance.expSheet.GetLevelByExp(50));
        // A further 100 makes 150, past the 100 threshold, so the level becomes 2 with 300 as the
        // next threshold.
        RE2GameManager.Instance.HandleLevelComletion(0, 100);
        Host.Step();
        Assert.Equal("Level 2 150/300", panel.levelText.text + " " + panel.expText.text);
        RE2GameManager.Level = 10;
        RE2GameManager.Instance.HandleLevelComletion(0, 6500);   // past 6600, the sheet's last threshold
        Host.Step();
        Assert.Equal(1f, panel.expSlider.value);
        // Totals: 150 + 6500 + 100 = 6750. At level 12 the panel shows the bare EXP with no
        // threshold.
        RE2GameManager.Instance.HandleLevelComletion(0, 100);   // at the top level EXP is still saved
        Host.Step();
        Assert.Equal("Level 12 6750", panel.levelText.text + " " + panel.expText.text);
    }
}
