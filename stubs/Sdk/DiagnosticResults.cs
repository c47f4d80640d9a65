// Stand-in for the host's plug-in SDK: the result types that every diagnostic shares.
namespace Torritix.TechHub.DiagnosticResults;

/// <summary>
/// The overall result of one test.
/// </summary>
public class DiagnosticResult
{
    /// <summary>This iteration's number.</summary>
    public int Iteration { get; set; }

    /// <summary>How many iterations the test runs.</summary>
    public int TotalIterations { get; set; }

    /// <summary>Whether the test passed.</summary>
    public bool Result { get; set; }

    /// <summary>The result's name.</summary>
    public string ResultString { get; set; } = string.Empty;
}

/// <summary>
/// One device's result, as the host receives it.
/// </summary>
public class DiagnosticsDatatypeItem<T>(T item, string itemId, DateTimeOffset timestamp)
{
    /// <summary>The result.</summary>
    public T Item { get; } = item;

    /// <summary>The device's id.</summary>
    public string ItemId { get; } = itemId;

    /// <summary>When the result was made.</summary>
    public DateTimeOffset Timestamp { get; } = timestamp;
}
