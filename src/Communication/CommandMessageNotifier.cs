/*
 * Defines notifiers for one DomainCommand type, with a non-generic base so that notifiers for
 * different types can share one collection.
 */
using System;
using System.Threading.Tasks;
using Common.CQRS.Base;

namespace Common.CQRSNancyServiceInfrastructure.Communication
{
	public abstract class CommandMessageNotifier<TCommand> : CommandMessageNotifier where TCommand : DomainCommand
	{
		public abstract Task SendNotification(TCommand c);
		/// <summary>
		/// Reports TCommand so non-generic callers can match notifiers by type.
		/// </summary>
		public override Type CommandType => typeof(TCommand);
	}
	public abstract class CommandMessageNotifier
	{
		public abstract Type CommandType { get; }
	}
}
