/*
 * Sends the create-customer command to the remote customer service through a protobuf-net gRPC
 * proxy on the inherited channel. The call runs inside ExecuteWithErrorHandlingAsync, with a call
 * context that carries credentials, the optional correlation id and a token cancelled after the
 * configured number of seconds.
 */
using Weltetor.Wildcat.Shared.Services;
using Weltetor.Wildcat.User.Communication.Common.V1.Customers;
using Weltetor.Wildcat.User.Communication.Common.V1.Customers.V0.Commands;
using Microsoft.Extensions.Options;
using ProtoBuf.Grpc.Client;
using Serilog;

namespace Weltetor.Wildcat.User.Communication.Client.Customers;

public class CustomerClient : BaseClient, ICustomerClient
{
    private readonly TimeSpan _timeout;
    public CustomerClient(IOptions<ClientOptions> options, ILogger logger) : base(options, logger)
    {
        _timeout = TimeSpan.FromSeconds(options.Value.TimeOut);
    }

    public async Task<Common.V1.Customers.V0.Commands.Create.CreateCustomerCommandResponse> CreateCustomerAsync(string firstName, string lastName, string email, string languageCode, string telephoneNumber, Guid? saleSourceId, IXCorrelationIdProvider correlationIdProvider, CancellationToken cancellationToken)
    {
        var command = new Common.V1.Customers.V0.Commands.Create.CreateCustomerCommand(firstName, lastName, email, languageCode, telephoneNumber, saleSourceId);
        var customerService = GrpcClientFactory.CreateGrpcService<ICustomerService>(_grpcChannel);

        // The context is built inside the delegate so its cancellation sources are tracked and
        // disposed.
        return await ExecuteWithErrorHandlingAsync(async () => await customerService.CreateCustomerAsync(command, GetCallContext(correlationIdProvider, _timeout, cancellationToken)));
    }
}
