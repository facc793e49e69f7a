/*
 * Routes commands to handlers keyed by command type and hands each handler's returned events to
 * the event store. Both SendCommand overloads end in Dispatch, which looks up the handler by the
 * type it is given, not by the command's runtime type.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.CQRS.Base;

namespace Common.CQRS.Base
{
	public abstract class DomainCommand
	{
	}
}
namespace Common.CQRS.CQRS
{
	public interface IEventStore
	{
		Task SaveEvents(IEnumerable<object> events);
	}
	public class MessageDispatcher
	{
		private readonly IEventStore _eventStore;
		private readonly Dictionary<Type, Func<DomainCommand, IEnumerable<object>>> _handlers = new();

		public MessageDispatcher(IEventStore eventStore, bool flag)
		{
			_eventStore = eventStore;
		}

		public void RegisterHandler<TCommand>(Func<TCommand, IEnumerable<object>> handler) where TCommand : DomainCommand
		{
			// Registering a type again replaces its handler; the cast throws if a command is sent
			// under a type it is not.
			_handlers[typeof(TCommand)] = c => handler((TCommand)c);
		}
		// Both overloads come here, so a subclass overriding both notifies once.
		public virtual Task SendCommand<TCommand>(TCommand c) where TCommand : DomainCommand => Dispatch(c, typeof(TCommand));
		public virtual Task SendCommand(DomainCommand c, Type type) => Dispatch(c, type);
		private Task Dispatch(DomainCommand c, Type type)
		{
			// Lookup is exact: a handler for a base type does not serve a derived key, and an
			// unknown key throws before anything is saved.
			if (!_handlers.TryGetValue(type, out var handler))
			{
				throw new InvalidOperationException("No handler for " + type);
			}
			return _eventStore.SaveEvents(handler(c));
		}
	}
}
