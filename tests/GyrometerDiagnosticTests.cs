/*
 * Drives the plug-in through the same calls the host makes, reaching the diagnostic method by
 * reflection. Each test writes a configuration file, points the environment variable at it and
 * then builds the diagnostic. The tests check item ids, device info, telemetry, per-device results
 * and progress updates. Fake UI engines answer, throw or stay silent.
 */
using System.Reflection;
using System.Text.Json;
using Torritix.Client.Framework.Common.Annotations;
using Torritix.Client.Framework.Interfaces;
using Torritix.TechHub.Common;
using Torritix.TechHub.DiagnosticResults;
using Torritix.TechHub.Metadata;
using UIEngine;
using Xunit;

namespace Torritix.TechHub.Plugins.Tests;

/// <summary>
/// The plug-in's jobs as the host calls them, on a configuration file that each test writes; the tests share
/// this class's collection, so the environment variable is set by one at a time.
/// </summary>
public class GyrometerDiagnosticTests : IDisposable
{
    private const string ConfigurationVariable = "GYROMETER_CONFIGURATION";
    /// <summary>
    /// These are two well-formed nine-field lines. DEV_A has state 0 and connection 0, which map to
    /// Ready and Integrated. DEV_B has state 2 and connection 1, which map to NoData and Attached.
    /// </summary>
    private const string TwoGyrometers = "Gyro A,DEV_A,x,Gyrometer3D,0,0,Acme,GX-1,S1\nGyro B,DEV_B,x,Gyrometer3D,2,1,Acme,GX-2,S2\n";
    /// <summary>
    /// GetTempFileName creates an empty file, and xUnit builds a new instance for each test, so no
    /// two tests write the same file.
    /// </summary>
    private readonly string _path = Path.GetTempFileName();

    /// <summary>
    /// Clearing the variable after each test makes the wrapper's configuration empty again until
    /// the next test sets it.
    /// </summary>
    public void Dispose()
    {
        Environment.SetEnvironmentVariable(ConfigurationVariable, null);
        File.Delete(_path);
    }

    [Fact]
    public void ItemIdsAndDeviceInfoComeFromTheConfiguration()
    {
        // Neither the four-field line nor the blank line is expected to add an id, while
        // GetDeviceInfo must return the whole text unchanged.
        var configuration = TwoGyrometers + "Gyro C,DEV_C,x,Gyrometer3D\n\n";
        var diagnostic = CreateDiagnostic(configuration);

        Assert.Equal(["DEV_A", "DEV_B"], diagnostic.GetItemIds(GyrometerDiagnosticInfo.Guid));
        Assert.Equal(configuration, diagnostic.GyrometerWrapperHelper.GetDeviceInfo());
    }

    [Fact]
    public void TelemetryHasAnEntryForEachGyrometerThatParses()
    {
        // State code 9 is not in SensorStateMapping, and no entry is expected for DEV_C.
        var diagnostic = CreateDiagnostic(TwoGyrometers + "Gyro C,DEV_C,x,Gyrometer3D,9,0,Acme,GX-3,S3\n");

        var data = diagnostic.CollectData(CancellationToken.None);

        Assert.Equal(["Gyrometer_DEV_A", "Gyrometer_DEV_B"], data.Select(entry => entry.ItemId));
        var info = JsonDocument.Parse(data[1].Data).RootElement;
        Assert.Equal("NoData", info.GetProperty("State").GetString());
        Assert.Equal("Attached", info.GetProperty("ConnectionType").GetString());
        // An already cancelled token is expected to give an empty list.
        Assert.Empty(diagnostic.CollectData(new CancellationToken(true)));
    }

    [Fact]
    public async Task RunTestsEachPresentDeviceAndReportsTheAbsentOne()
    {
        var progress = new RecordingProgress();

        // ABSENT is not in the configuration, and this engine passes only DEV_A.
        var results = await RunAsync(["DEV_A", "ABSENT", "DEV_B"], new AnsweringUiEngine("DEV_A"), progress);

        // Only present devices get results, in the order they were requested.
        Assert.Equal([("DEV_A", true, "Passed"), ("DEV_B", false, "Failed")],
            results.Select(r => (r.ItemId, r.Item.OverallResult.Result, r.Item.OverallResult.ResultString)));
        Assert.Equal(ResultType.NoDevice, Assert.Single(progress.Updates, u => u.DeviceId == "ABSENT").Result);
        // Each present device is expected to report Running and then its final result.
        Assert.Equal([ResultType.Running, ResultType.Passed], progress.Updates.Where(u => u.DeviceId == "DEV_A").Select(u => u.Result));
        Assert.Equal([ResultType.Running, ResultType.Failed], progress.Updates.Where(u => u.DeviceId == "DEV_B").Select(u => u.Result));
        Assert.Equal(100, progress.Updates[^1].OverallProgress);
    }

    [Fact]
    public async Task AFailingSilentOrMissingUiEngineGivesNoPass()
    {
        // InvokeUI throws here, and the outcome is expected to be Error.
        var failed = await RunAsync(["DEV_A"], new AnsweringUiEngine(null, fails: true), new RecordingProgress());
        var withoutUiEngine = await RunAsync(["DEV_A"], null, new RecordingProgress());
        using var cancellation = new CancellationTokenSource();
        // The silent engine never gives a status, and the token cancels two seconds after
        // InvokeUI. If the run never ends, WaitAsync fails the test after ten seconds.
        var silent = await RunAsync(["DEV_A"], new AnsweringUiEngine(null, silentUntil: cancellation), new RecordingProgress(), cancellation.Token)
            .WaitAsync(TimeSpan.FromSeconds(10));

        Assert.Equal((false, "Error"), (failed[0].Item.OverallResult.Result, failed[0].Item.OverallResult.ResultString));
        Assert.False(withoutUiEngine[0].Item.OverallResult.Result);
        Assert.Equal((false, "Error"), (silent[0].Item.OverallResult.Result, silent[0].Item.OverallResult.ResultString));
    }

    /// <summary>
    /// The file is written and named before the diagnostic is built, so anything the diagnostic
    /// reads from it sees this text.
    /// </summary>
    private GyrometerDiagnostic CreateDiagnostic(string configuration)
    {
        File.WriteAllText(_path, configuration);
        Environment.SetEnvironmentVariable(ConfigurationVariable, _path);
        return new GyrometerDiagnostic(new HostAgent());
    }

    private async Task<List<DiagnosticsDatatypeItem<GyrometerDiagnosticResult>>> RunAsync(List<string> itemIds, uiEngineServerInterfaces? uiEngine, IProgress<ProgressUpdate> progress, CancellationToken cancellationToken = default)
    {
        var diagnostic = CreateDiagnostic(TwoGyrometers);
        var method = typeof(GyrometerDiagnostic).GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Single(m => m.IsDefined(typeof(DiagnosticMethodAttribute)));
        var arguments = new GyrometerDiagnosticArguments(GyrometerDiagnosticType.Functional) { UiEngineInterfaceProxy = uiEngine };
        return await (Task<List<DiagnosticsDatatypeItem<GyrometerDiagnosticResult>>>)method.Invoke(diagnostic, [itemIds, arguments, progress, cancellationToken])!;
    }

    private class RecordingProgress : IProgress<ProgressUpdate>
    {
        public List<ProgressUpdate> Updates { get; } = [];

        public void Report(ProgressUpdate value) => Updates.Add(value);
    }

    private class AnsweringUiEngine(string? passingItemId, bool fails = false, CancellationTokenSource? silentUntil = null) : uiEngineServerInterfaces
    {
        private string _itemId = string.Empty;

        public Task InvokeUI(string idmName, int mode, string itemId, object? parameters, CancellationToken cancellationToken)
        {
            // This throw expression makes InvokeUI throw before it returns a task, and _itemId
            // stays unchanged.
            _itemId = fails ? throw new InvalidOperationException("The UI engine is gone.") : itemId;
            // The two-second timer starts only once the UI has been invoked.
            silentUntil?.CancelAfter(TimeSpan.FromSeconds(2));
            return Task.CompletedTask;
        }

        /// <summary>
        /// When passingItemId is null, the status is always Failed, because _itemId is never null.
        /// </summary>
        public Task<string> GetTestStatus() =>
            Task.FromResult(silentUntil != null ? string.Empty : JsonSerializer.Serialize(new { Status = _itemId == passingItemId ? "Passed" : "Failed" }));

        public Task<string> GetTestErrorCodes() => Task.FromResult(string.Empty);
    }
}
