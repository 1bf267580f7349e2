using ProtoBuf;
using Weltetor.Wildcat.Shared.Enums;

namespace Weltetor.Wildcat.User.Communication.Common.V1.Companies.V0.Commands;

/// <summary>
/// A company's link to an outside system: the integration, its kind and the company's id there.
/// </summary>
[ProtoContract(SkipConstructor = true)]
public record CompanyIntegrationModel([property: ProtoMember(1)] Guid IntegrationId, [property: ProtoMember(2)] IntegrationTypes IntegrationType, [property: ProtoMember(3)] string ExternalId);
