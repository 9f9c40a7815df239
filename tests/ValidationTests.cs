/*
 * Parses and validates scenario collection JSON and reads the validation report as text. The baked
 * tutorial JSON is pulled from ScenarioImporter by reflection. WithProvider builds variants of it
 * by inserting a "Test LSP" provider ahead of the existing ones. The tests then check either a
 * SUCCESS line or a specific ERROR line in the report.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// Scenario collections parsed and validated the way ScenarioImporter.ReadCollectionFromString does.
/// </summary>
public class ValidationTests
{
    /// <summary>
    /// Reads the private static tutorialJson string once, when the test class is first used.
    /// </summary>
    static readonly string TutorialJson = (string)typeof(ScenarioImporter)
        .GetField("tutorialJson", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

    /// <summary>
    /// Runs the parse, preprocess and validate steps in that order and returns the validator's
    /// verdict, with everything it wrote captured in report.
    /// </summary>
    static bool Validate(string json, out string report)
    {
        ScenarioCollection collection = JsonUtility.FromJson<ScenarioCollection>(json);
        collection.Preprocess();
        var stream = new MemoryStream();
        var writer = new StreamWriter(stream);
        bool valid = ValidationUtils.ValidateScenarioCollection(collection, writer);
        // Flush is needed before reading the stream, or text still buffered in the writer would be
        // missing from the report.
        writer.Flush();
        report = Encoding.UTF8.GetString(stream.ToArray());
        return valid;
    }

    /// <summary>
    /// The tutorial with one more provider, "Test LSP", on the given route with a Truck CO2 figure
    /// for each given edge (comma separated).
    /// </summary>
    static string WithProvider(string route, int costLastMile, string edges)
    {
        // Adds one Truck CO2 entry per comma-separated edge; "PortToNorth,NorthToDesti" gives two
        // entries, each with CO2 10.
        string co2 = string.Join(", ", edges.Split(',').Select(e => "{ \"edge\": \"" + e + "\", \"modality\": \"Truck\", \"CO2\": 10 }"));
        string provider = "{ \"name\": \"Test LSP\", \"ID\": \"TST\", \"route\": \"" + route + "\", \"iconID\": \"Icon01\", "
            + "\"departureDays\": { \"monday\": true }, \"daysUnderwayLastMileToShow\": 0, "
            + "\"arrivalSchedule\": [ { \"daysUnderwayToShow\": 2, \"baseCost\": 100, \"simulationOptions\": [ "
            + "{ \"modality\": \"Truck\", \"daysUnderwayBase\": 1, \"daysUnderwayLastMile\": 1, \"weight\": 1 } ] } ], "
            + "\"routeCO2\": [ " + co2 + " ], \"costLastMile\": " + costLastMile + " }";
        // Without this marker, Replace would return the tutorial unchanged and the tests would
        // validate it without the new provider.
        Assert.Contains("\"providers\": [ {", TutorialJson);
        return TutorialJson.Replace("\"providers\": [ {", "\"providers\": [ " + provider + ", {");
    }

    [Fact]
    public void BakedTutorialPassesValidation()
    {
        Assert.True(Validate(TutorialJson, out string report), report);
        Assert.DoesNotContain("ERROR", report);
        Assert.Contains("SUCCESS: Scenario 0 loaded without problems.", report);
    }

    /// <summary>
    /// The routes that end at Desti through North or South take a last-mile cost of 0 or more;
    /// every other route uses -1.
    /// </summary>
    [Theory]
    [InlineData("PortToNorth", -1, "PortToNorth")]
    [InlineData("PortToSouth", -1, "PortToSouth")]
    [InlineData("PortToDestiDirect", -1, "PortToDesti")]
    [InlineData("PortToDestiViaNorth", 0, "PortToNorth,NorthToDesti")]
    [InlineData("PortToDestiViaSouth", 25, "PortToSouth,SouthToDesti")]
    [InlineData("NorthToDesti", -1, "NorthToDesti")]
    [InlineData("SouthToDesti", -1, "SouthToDesti")]
    public void ProviderOfEachRouteTypePasses(string route, int costLastMile, string edges)
    {
        Assert.True(Validate(WithProvider(route, costLastMile, edges), out string report), report);
        Assert.Contains("SUCCESS: Provider Test LSP loaded without problems", report);
    }

    [Fact]
    public void StatusUpdateOfAnUnknownIncidentIsReportedWithItsProviders()
    {
        // Renaming the referenced incident leaves the status update pointing at an ID that does
        // not exist.
        Assert.False(Validate(TutorialJson.Replace("\"incidentID\": \"BRIDGE_INCIDENT\"", "\"incidentID\": \"NO_INCIDENT\""), out string report));
        // The report names the update by its incident ID joined to a suffix and lists the bad ID.
        Assert.Contains("ERROR: Status update NO_INCIDENT-DIR lists an invalid 'incidentID' NO_INCIDENT.", report);
    }

    [Theory]
    [InlineData("PortToDestiDirect", 0, "PortToDesti", "ERROR: LSP Test LSP travels directly from port to desti")]
    [InlineData("PortToSouth", 0, "PortToSouth", "ERROR: LSP Test LSP doesn't deliver last mile, only PortToSouth.")]
    [InlineData("NorthToDesti", 0, "NorthToDesti", "ERROR: LSP Test LSP delivers last mile only.")]
    [InlineData("PortToDestiViaNorth", -1, "PortToNorth,NorthToDesti", "ERROR: LSP Test LSP provides last mile")]
    [InlineData("PortToDestiViaSouth", 0, "PortToSouth", "ERROR: LSP Test LSP is missing CO2 specification for Truck on SouthToDesti")]
    public void WrongProviderFailsWithItsError(string route, int costLastMile, string edges, string error)
    {
        Assert.False(Validate(WithProvider(route, costLastMile, edges), out string report));
        Assert.Contains(error, report);
        // A provider that fails validation must not also be reported as loaded.
        Assert.DoesNotContain("SUCCESS: Provider Test LSP", report);
    }
}
