using ProtoBuf;

namespace Weltetor.Wildcat.User.Communication.Common.V1.TenantUsers.V0.Commands;

/// <summary>
/// A permission granted to a tenant user, by name.
/// </summary>
[ProtoContract(SkipConstructor = true)]
public record PermissionModel([property: ProtoMember(1)] string Name);
