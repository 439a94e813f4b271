// Replacement for Prism 4's event aggregator (Microsoft.Practices.Prism.Events), which no registry serves:
// only the members that the project calls.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Prism.Events
{
	public interface IEventAggregator
	{
		TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
	}

	/// <summary>
	/// Keeps one event object per event type.
	/// </summary>
	public class EventAggregator : IEventAggregator
	{
		private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();

		public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
		{
			lock (_events)
			{
				EventBase existing;
				if (!_events.TryGetValue(typeof(TEventType), out existing))
				{
					existing = new TEventType();
					_events[typeof(TEventType)] = existing;
				}
				return (TEventType)existing;
			}
		}
	}

	public abstract class EventBase
	{
	}

	/// <summary>
	/// Publish calls every subscriber on the publisher's thread, in the order they subscribed.
	/// </summary>
	public class CompositePresentationEvent<TPayload> : EventBase
	{
		private readonly List<Action<TPayload>> _subscribers = new List<Action<TPayload>>();

		public void Subscribe(Action<TPayload> action)
		{
			lock (_subscribers)
			{
				_subscribers.Add(action);
			}
		}

		public void Publish(TPayload payload)
		{
			Action<TPayload>[] subscribers;
			lock (_subscribers)
			{
				subscribers = _subscribers.ToArray();
			}
			foreach (var subscriber in subscribers)
			{
				subscriber(payload);
			}
		}
	}
}
