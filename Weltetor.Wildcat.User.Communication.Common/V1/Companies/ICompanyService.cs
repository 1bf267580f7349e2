using Weltetor.Wildcat.User.Communication.Common.V1.Companies.V0.Commands.AddOrUpdateIntegration;
using Weltetor.Wildcat.User.Communication.Common.V1.Companies.V0.Commands.Create;
using ProtoBuf.Grpc;
using ProtoBuf.Grpc.Configuration;

namespace Weltetor.Wildcat.User.Communication.Common.V1.Companies;

/// <summary>
/// Code-first gRPC contract of the user service's company commands. The commands and responses are
/// records marked SkipConstructor, so protobuf-net fills them without calling their constructors.
/// </summary>
[Service]
public interface ICompanyService
{
    Task<CreateCompanyCommandResponse> CreateCompanyAsync(CreateCompanyCommand command, CallContext context = default);
    Task<AddOrUpdateIntegrationCommandResponse> AddOrUpdateIntegrationAsync(AddOrUpdateIntegrationCommand command, CallContext context = default);
}
