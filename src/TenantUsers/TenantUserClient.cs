/*
 * Sends the create-tenant-user command to the remote service through a protobuf-net gRPC proxy for
 * ITenantUserService on the channel inherited from BaseClient. The call goes through
 * ExecuteWithErrorHandlingAsync, so RPC errors become the shared application exceptions and the
 * timeout sources are disposed afterwards.
 */
using Weltetor.Wildcat.Shared.Services;
using Weltetor.Wildcat.User.Communication.Common.V1.TenantUsers;
using Weltetor.Wildcat.User.Communication.Common.V1.TenantUsers.V0.Commands;
using Microsoft.Extensions.Options;
using ProtoBuf.Grpc.Client;
using Serilog;

namespace Weltetor.Wildcat.User.Communication.Client.TenantUsers;

public class TenantUserClient : BaseClient, ITenantUserClient
{
    private readonly TimeSpan _timeout;
    public TenantUserClient(IOptions<ClientOptions> options, ILogger logger) : base(options, logger)
    {
        _timeout = TimeSpan.FromSeconds(options.Value.TimeOut);
    }

    public async Task<Common.V1.TenantUsers.V0.Commands.Create.CreateTenantUserCommandResponse> CreateTenantUserAsync(Guid tenantId, string firstName, string lastName, string email, string password, string? ssn, bool receiveBroadcastEmails, List<PermissionModel> permissions, List<Common.V1.TenantUsers.V0.Commands.AuthenticationModel> authentications, IXCorrelationIdProvider correlationIdProvider, CancellationToken cancellationToken)
    {
        // The permission and authentication lists are handed to the command as given.
        var command = new Common.V1.TenantUsers.V0.Commands.Create.CreateTenantUserCommand(tenantId, firstName, lastName, email, password, ssn, receiveBroadcastEmails, permissions, authentications);
        var tenantUserService = GrpcClientFactory.CreateGrpcService<ITenantUserService>(_grpcChannel);

        // The call context is created inside the delegate, after the tracking list exists, so its
        // sources are disposed when the call ends.
        return await ExecuteWithErrorHandlingAsync(async () => await tenantUserService.CreateTenantUserAsync(command, GetCallContext(correlationIdProvider, _timeout, cancellationToken)));
    }
}
