/*
 * Checks both SendCommand overloads of the notifying dispatcher, which is given notifiers for
 * Command and for DomainCommand. A send without a handler must fail and notify no one. After
 * registration, the events must be stored and only the Command notifier told.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.CQRS.Base;
using Common.CQRS.CQRS;
using Common.CQRSNancyServiceInfrastructure;
using Common.CQRSNancyServiceInfrastructure.Communication;
using Xunit;

namespace Tests
{
	class Command : DomainCommand
	{
	}
	class Notifier<T> : CommandMessageNotifier<T> where T : DomainCommand
	{
		/// <summary>
		/// Records each command it is told about, so the test can assert who was notified.
		/// </summary>
		public List<T> Told = new();
		public override Task SendNotification(T c)
		{
			Told.Add(c);
			return Task.CompletedTask;
		}
	}
	/// <summary>
	/// The test class serves as its own event store, so saved events collect in _saved.
	/// </summary>
	public class NotifyingMessageDispatcherTests : IEventStore
	{
		private readonly List<object> _saved = new();

		public Task SaveEvents(IEnumerable<object> events)
		{
			_saved.AddRange(events);
			return Task.CompletedTask;
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public async Task TellsOnlyNotifiersOfTheCommandTypeOnceStored(bool byType)
		{
			var c = new Command();
			var notifier = new Notifier<Command>();
			var baseNotifier = new Notifier<DomainCommand>();
			var dispatcher = new NotifyingMessageDispatcher(this, new List<CommandMessageNotifier> { notifier, baseNotifier });
			Func<Task> send = () => byType ? dispatcher.SendCommand(c, typeof(Command)) : dispatcher.SendCommand(c);
			// With no handler registered, sending must throw and leave the notifier untold.
			await Assert.ThrowsAsync<InvalidOperationException>(send);
			Assert.Empty(notifier.Told);
			dispatcher.RegisterHandler<Command>(x => new[] { x });
			await send();
			Assert.Equal(new[] { c }, _saved);
			Assert.Equal(new[] { c }, notifier.Told);
			// The DomainCommand notifier must stay silent even though Command derives from
			// DomainCommand.
			Assert.Empty(baseNotifier.Told);
		}
	}
}
