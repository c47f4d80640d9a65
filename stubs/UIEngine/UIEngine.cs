// Stand-in for the UI engine that runs a diagnostic's interactive test with the person at the PC:
// here the person answers on the console.
using System.Text.Json;

namespace UIEngine;

/// <summary>
/// The UI engine's calls for an interactive test.
/// </summary>
public interface uiEngineServerInterfaces
{
    /// <summary>Runs the interactive test of one device.</summary>
    Task InvokeUI(string idmName, int mode, string itemId, object? parameters, CancellationToken cancellationToken);

    /// <summary>Gets the test's status as JSON, such as {"Status":"Passed"}; empty until the test has an answer.</summary>
    Task<string> GetTestStatus();

    /// <summary>Gets the error codes of a failed test, or nothing.</summary>
    Task<string> GetTestErrorCodes();
}

/// <summary>
/// Asks the person at the console whether the gyrometer followed the device.
/// </summary>
public class ConsoleUiEngine : uiEngineServerInterfaces
{
    private bool? _passed;

    /// <inheritdoc/>
    public Task InvokeUI(string idmName, int mode, string itemId, object? parameters, CancellationToken cancellationToken)
    {
        Console.WriteLine($"{idmName}: turn the device and watch gyrometer {itemId}. Did it follow? (y/n)");
        _passed = Console.ReadLine()?.Trim().Equals("y", StringComparison.OrdinalIgnoreCase) == true;
        return Task.CompletedTask;
    }

    /// <inheritdoc/>
    public Task<string> GetTestStatus() =>
        Task.FromResult(_passed is { } passed ? JsonSerializer.Serialize(new { Status = passed ? "Passed" : "Failed" }) : string.Empty);

    /// <inheritdoc/>
    public Task<string> GetTestErrorCodes() =>
        Task.FromResult(_passed == false ? "The gyrometer did not follow the device." : string.Empty);
}
