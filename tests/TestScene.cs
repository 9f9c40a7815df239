using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The office scene's managers, built as the start program builds them, in a scratch working
/// directory, with the scenario chosen the way the editor does (Application.isEditor,
/// editorInitialScenarioIndex): never through the licence. Scenario 0 is the baked tutorial; the
/// others come from the given collection, else from the shipped Data/ScenarioCollection.json.
/// </summary>
public sealed class TestScene : ScratchDirectory
{
    public readonly GameSimulation simulation;
    public RoundStats stats;
    public Date roundEndDate;

    public TestScene(int scenarioIndex, string collectionJson = null)
    {
        File.WriteAllText(Path.Combine(workDirectory, "Data", "TestScenario.json"),
            collectionJson ?? File.ReadAllText(Path.Combine(previousDirectory, "Data", "ScenarioCollection.json")));
        Application.isEditor = true;
        ForgetCollection();

        new GameObject("GameEvents").AddComponent<GameEvents>();
        new GameObject("GameClock").AddComponent<GameClock>();
        new GameObject("GameState").AddComponent<GameState>();
        new GameObject("GameScoring").AddComponent<GameScoring>();
        simulation = new GameObject("GameSimulation").AddComponent<GameSimulation>();
        new GameObject("LoggedEvents").AddComponent<LoggedEvents>();
        new GameObject("GameEventLogger").AddComponent<GameEventLogger>();

        // Set before it is enabled, as the editor's inspector would.
        GameObject importer = new GameObject("ScenarioImporter");
        importer.SetActive(false);
        importer.AddComponent<ScenarioImporter>().editorInitialScenarioIndex = scenarioIndex;
        importer.SetActive(true);

        simulation.Events.onRoundEnded += (scenario, state, roundStats) =>
        {
            stats = roundStats;
            roundEndDate = simulation.Clock.Date;
        };
    }

    public override void Dispose()
    {
        base.Dispose();
        ForgetCollection();
    }

    /// <summary>
    /// The collection is read once per process; forgetting it lets a scene read it afresh and take
    /// its own editorInitialScenarioIndex, as a new start of the game would (at scenario 0).
    /// </summary>
    public static void ForgetCollection()
    {
        typeof(ScenarioImporter).GetField("collectionFirstTimeLoaded", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        typeof(ScenarioImporter).GetField("collectionVersionName", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, "");
        typeof(ScenarioImporter).GetProperty("scenarioID").SetValue(null, 0);
        ScenarioImporter.scenarios.Clear();
    }

    public static void Sign(OrderState order, ProviderState provider, Weekday departureDay, params ContractOption[] options)
    {
        ContractState contract = GameInput.CreateDraftContract(order, provider);
        contract.SetDepartureDay(departureDay);
        contract.SetSchedule(provider.Provider.arrivalSchedule[0]);
        foreach (ContractOption option in options)
            contract.CheckOption(option);
        GameInput.ConfirmContract(contract);
    }

    /// <summary>
    /// Unpauses the clock; one frame is one day of the scenario (10 s days).
    /// </summary>
    public void PlayUntilRoundEnd(int maxDays)
    {
        simulation.Clock.UnPauseClock();
        for (int day = 0; day < maxDays && stats == null; day++)
            Host.Frame(10f);
    }
}
