using ProtoBuf;
using Weltetor.Wildcat.Shared.ValueObjects;

namespace Weltetor.Wildcat.User.Communication.Common.V1.Companies.V0.Commands.Create;

/// <summary>
/// Creates a company in a tenant with its integration. Unless AllowDuplicates is set, a second
/// company with the same business number in the tenant is refused.
/// </summary>
[ProtoContract(SkipConstructor = true)]
public record CreateCompanyCommand(
    [property: ProtoMember(1)] Guid TenantId,
    [property: ProtoMember(2)] string Name,
    [property: ProtoMember(3)] string BusinessNumber,
    [property: ProtoMember(4)] EmailAddress InvoiceEmail,
    [property: ProtoMember(5)] GeneralAddress CompanyAddress,
    [property: ProtoMember(6)] string CountryCode,
    [property: ProtoMember(7)] string EmailDomain,
    [property: ProtoMember(8)] string? PhoneNumber,
    [property: ProtoMember(9)] string? CompanyReference,
    [property: ProtoMember(10)] string? GLN,
    [property: ProtoMember(11)] CompanyIntegrationModel CompanyIntegration,
    [property: ProtoMember(12)] bool AllowDuplicates);

[ProtoContract(SkipConstructor = true)]
public record CreateCompanyCommandResponse([property: ProtoMember(1)] Guid Id);
