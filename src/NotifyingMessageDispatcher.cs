/*
 * Extends MessageDispatcher so that, once the base dispatch of a command completes, each
 * registered notifier for that command type is awaited in turn.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common.CQRS.Base;
using Common.CQRS.CQRS;
using Common.CQRSNancyServiceInfrastructure.Communication;

namespace Common.CQRSNancyServiceInfrastructure
{
	public class NotifyingMessageDispatcher : MessageDispatcher
	{
		private readonly ICollection<CommandMessageNotifier> _notifierCollection;
		
		public NotifyingMessageDispatcher(IEventStore es, ICollection<CommandMessageNotifier> notifierCollection) : base(es, false)
		{
			_notifierCollection = notifierCollection;
		}

		/// <summary>
		/// Notifiers are picked by an exact match on CommandMessageNotifier&lt;TCommand&gt;, and a
		/// null or empty collection skips notification.
		/// </summary>
		public override async Task SendCommand<TCommand>(TCommand c)
		{
			await base.SendCommand(c);

			if (_notifierCollection != null && _notifierCollection.Any())
			{
				foreach (var notifier in _notifierCollection)
				{
					if (notifier is CommandMessageNotifier<TCommand> genericNotifier)
					{
						await genericNotifier.SendNotification(c);
					}
				}
			}
		}
		public override async Task SendCommand(DomainCommand c,System.Type type)
		{
			await base.SendCommand(c, type);

			if (c != null && _notifierCollection != null)
			{
				var notifiers = _notifierCollection.Where(t => t.CommandType == type).ToList();
				if (notifiers.Any())
				{
					foreach (var notifier in notifiers)
					{
						// Reflection is used because the type is known only at runtime;
						// SendNotification is looked up with a parameter of exactly that type, and
						// its returned Task is awaited.
						await (Task)notifier.GetType().GetMethod("SendNotification", new[] { type }).Invoke(notifier, new object[] { c });
					}
				}
			}
		}
	}
}
