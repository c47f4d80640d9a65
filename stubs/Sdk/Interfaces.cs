// Stand-in for the host's plug-in SDK: the agent that the host hands to each plug-in it builds.
namespace Torritix.Client.Framework.Interfaces;

/// <summary>
/// The host's agent, handed to a plug-in's constructor.
/// </summary>
public interface IAgent;

/// <summary>
/// The agent as the host hands it in.
/// </summary>
public class HostAgent : IAgent;
