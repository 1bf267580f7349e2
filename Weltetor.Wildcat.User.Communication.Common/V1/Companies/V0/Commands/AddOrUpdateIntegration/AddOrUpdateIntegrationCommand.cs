using ProtoBuf;
using Weltetor.Wildcat.Shared.Enums;

namespace Weltetor.Wildcat.User.Communication.Common.V1.Companies.V0.Commands.AddOrUpdateIntegration;

/// <summary>
/// Adds an integration to a company, or replaces the one with the same IntegrationId.
/// </summary>
[ProtoContract(SkipConstructor = true)]
public record AddOrUpdateIntegrationCommand(
    [property: ProtoMember(1)] Guid CompanyId,
    [property: ProtoMember(2)] Guid IntegrationId,
    [property: ProtoMember(3)] IntegrationTypes IntegrationType,
    [property: ProtoMember(4)] string ExternalId);

/// <param name="Id">The company's id.</param>
[ProtoContract(SkipConstructor = true)]
public record AddOrUpdateIntegrationCommandResponse([property: ProtoMember(1)] Guid Id);
