/*
 * Runs the gyrometer plug-in from the console the way the host would. It prints the plug-in's
 * attribute metadata, the device info, the item ids and each telemetry entry. It then finds the
 * diagnostic method by its attribute, awaits it with the console UI engine and progress reporter,
 * and prints each device's overall result.
 */
using System.Reflection;
using Torritix.Client.Framework.Common.Annotations;
using Torritix.Client.Framework.Interfaces;
using Torritix.TechHub.Common;
using Torritix.TechHub.DiagnosticResults;
using Torritix.TechHub.Metadata;
using Torritix.TechHub.Plugins;
using UIEngine;

var plugin = typeof(GyrometerDiagnostic).GetCustomAttribute<PluginAttribute>()!;
Console.WriteLine($"Plug-in {plugin.Id}: {plugin.Name} {plugin.Version}, {plugin.Description}");

var diagnostic = new GyrometerDiagnostic(new HostAgent());
Console.WriteLine($"Device info:{Environment.NewLine}{diagnostic.GyrometerWrapperHelper.GetDeviceInfo()}");
var itemIds = diagnostic.GetItemIds(GyrometerDiagnosticInfo.Guid);
Console.WriteLine($"Item ids: {string.Join(", ", itemIds)}");
foreach (var data in diagnostic.CollectData(CancellationToken.None))
{
    Console.WriteLine($"Telemetry {data.ItemId}: {data.Data}");
}

// Single throws unless exactly one instance method carries the attribute, and non-public methods
// are searched as well.
var method = typeof(GyrometerDiagnostic).GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
    .Single(m => m.IsDefined(typeof(DiagnosticMethodAttribute)));
var arguments = new GyrometerDiagnosticArguments(GyrometerDiagnosticType.Functional) { UiEngineInterfaceProxy = new ConsoleUiEngine() };
// Ids given on the command line choose the devices to run; with none, every item id runs.
var runIds = args.Length > 0 ? args.ToList() : itemIds;
// Invoke returns an object, so the task is cast back, and the arguments must follow the method's
// parameter order: ids, arguments, progress, token.
var results = await (Task<List<DiagnosticsDatatypeItem<GyrometerDiagnosticResult>>>)method.Invoke(diagnostic, [runIds, arguments, new ConsoleProgress(), CancellationToken.None])!;
foreach (var result in results)
{
    Console.WriteLine($"Result {result.ItemId}: {result.Item.OverallResult.ResultString} (passed: {result.Item.OverallResult.Result})");
}

internal class ConsoleProgress : IProgress<ProgressUpdate>
{
    public void Report(ProgressUpdate value) =>
        Console.WriteLine($"Progress {value.DeviceId}, {value.TestName}: {value.Result}, {value.Progress}% of the device, {value.OverallProgress}% overall");
}
