using ProtoBuf;

namespace Weltetor.Wildcat.User.Communication.Common.V1.TenantUsers.V0.Commands;

/// <summary>
/// A way for a tenant user to sign in: the provider and the user's id there.
/// </summary>
[ProtoContract(SkipConstructor = true)]
public record AuthenticationModel([property: ProtoMember(1)] string Provider, [property: ProtoMember(2)] string ExternalId);
