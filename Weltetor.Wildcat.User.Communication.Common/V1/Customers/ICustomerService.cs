using Weltetor.Wildcat.User.Communication.Common.V1.Customers.V0.Commands.Create;
using ProtoBuf.Grpc;
using ProtoBuf.Grpc.Configuration;

namespace Weltetor.Wildcat.User.Communication.Common.V1.Customers;

/// <summary>
/// Code-first gRPC contract of the user service's customer commands.
/// </summary>
[Service]
public interface ICustomerService
{
    Task<CreateCustomerCommandResponse> CreateCustomerAsync(CreateCustomerCommand command, CallContext context = default);
}
