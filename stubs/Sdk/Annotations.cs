// Stand-in for the host's plug-in SDK: the attributes by which the host finds a plug-in and its diagnostic method.
namespace Torritix.Client.Framework.Common.Annotations;

/// <summary>
/// Marks the class that the host loads as a plug-in.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class PluginAttribute(string id, string name) : Attribute
{
    /// <summary>The plug-in's id.</summary>
    public string Id { get; } = id;

    /// <summary>The plug-in's name.</summary>
    public string Name { get; } = name;

    /// <summary>The plug-in's version.</summary>
    public string Version { get; set; } = string.Empty;

    /// <summary>What the plug-in does.</summary>
    public string Description { get; set; } = string.Empty;
}

/// <summary>
/// Marks the method that the host calls to run the diagnostic.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class DiagnosticMethodAttribute : Attribute;
