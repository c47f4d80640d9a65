// Stand-in for the host's plug-in SDK: the plug-in log, written to standard error.
namespace Torritix.TechHub.Sdk.Common.Utilities.Logging;

/// <summary>
/// A plug-in's log; each call returns the log so that calls chain.
/// </summary>
public interface IDtpLog
{
    /// <summary>Writes a verbose line.</summary>
    IDtpLog Verbose(string message);

    /// <summary>Writes a debug line.</summary>
    IDtpLog Debug(string message);

    /// <summary>Writes a debug line with an exception.</summary>
    IDtpLog Debug(Exception exception, string message);

    /// <summary>Writes an information line.</summary>
    IDtpLog Info(string message);

    /// <summary>Writes an error line.</summary>
    IDtpLog Error(string message);
}

/// <summary>
/// Writes each line with its level and the log id to standard error.
/// </summary>
public class DtpLog(string logId) : IDtpLog
{
    /// <inheritdoc/>
    public IDtpLog Verbose(string message) => Write(nameof(Verbose), message);

    /// <inheritdoc/>
    public IDtpLog Debug(string message) => Write(nameof(Debug), message);

    /// <inheritdoc/>
    public IDtpLog Debug(Exception exception, string message) => Write(nameof(Debug), $"{message}: {exception}");

    /// <inheritdoc/>
    public IDtpLog Info(string message) => Write(nameof(Info), message);

    /// <inheritdoc/>
    public IDtpLog Error(string message) => Write(nameof(Error), message);

    private DtpLog Write(string level, string message)
    {
        Console.Error.WriteLine($"[{level}] {logId}: {message}");
        return this;
    }
}
