/*
 * Sends a Greet command for each command-line argument, then one more through the overload that
 * takes the command type. The handler turns each Greet into a single greeting event, the event
 * store prints what it saves, and GreetNotifier prints the name.
 */
#:project ../src/Common.CQRSNancyServiceInfrastructure.csproj
using Common.CQRS.Base;
using Common.CQRS.CQRS;
using Common.CQRSNancyServiceInfrastructure;
using Common.CQRSNancyServiceInfrastructure.Communication;

var dispatcher = new NotifyingMessageDispatcher(new ConsoleEventStore(), new List<CommandMessageNotifier> { new GreetNotifier() });
dispatcher.RegisterHandler<Greet>(c => new[] { "greeted " + c.Name });
foreach (var name in args)
{
	await dispatcher.SendCommand(new Greet(name));
}
// The given type is the handler key, so it must be the exact type passed to RegisterHandler; any
// other type makes Dispatch throw.
await dispatcher.SendCommand(new Greet("by type"), typeof(Greet));

class Greet(string name) : DomainCommand
{
	public string Name => name;
}
class ConsoleEventStore : IEventStore
{
	public Task SaveEvents(IEnumerable<object> events) => Console.Out.WriteLineAsync("stored: " + string.Join(", ", events));
}
class GreetNotifier : CommandMessageNotifier<Greet>
{
	public override Task SendNotification(Greet c) => Console.Out.WriteLineAsync("notified: " + c.Name);
}
