using Weltetor.Wildcat.User.Communication.Common.V1.TenantUsers.V0.Commands.Create;
using ProtoBuf.Grpc;
using ProtoBuf.Grpc.Configuration;

namespace Weltetor.Wildcat.User.Communication.Common.V1.TenantUsers;

/// <summary>
/// Code-first gRPC contract of the user service's tenant-user commands.
/// </summary>
[Service]
public interface ITenantUserService
{
    Task<CreateTenantUserCommandResponse> CreateTenantUserAsync(CreateTenantUserCommand command, CallContext context = default);
}
