using Torritix.TechHub.DiagnosticResults;
using UIEngine;

namespace Torritix.TechHub.Plugins;

/// <summary>
/// The arguments that the host hands to the gyrometer diagnostic.
/// </summary>
public class GyrometerDiagnosticArguments(GyrometerDiagnosticType diagnosticType)
{
    /// <summary>
    /// The UI engine that runs the interactive test; without it no test is shown.
    /// </summary>
    public uiEngineServerInterfaces? UiEngineInterfaceProxy { get; init; }

    /// <summary>
    /// Gets the kind of diagnostic that the host asked for.
    /// </summary>
    public GyrometerDiagnosticType GetDiagnosticType() => diagnosticType;
}
