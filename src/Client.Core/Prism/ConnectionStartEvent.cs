using Microsoft.Practices.Prism.Events;

namespace Client.Core.Prism
{
	/// <summary>
	/// Asks the configuration connection to start again; the payload is not read.
	/// </summary>
	public class ConnectionStartEvent : CompositePresentationEvent<object>
	{
	}
}
