/*
 * Request and reply of ITenantUserService.CreateTenantUserAsync: a tenant user with a password, an
 * optional Ssn, a broadcast-email choice, and lists of named permissions and sign-in providers.
 * Fields travel under their ProtoMember numbers, so those numbers must stay fixed for peers built
 * against them.
 */
using ProtoBuf;

namespace Weltetor.Wildcat.User.Communication.Common.V1.TenantUsers.V0.Commands.Create;

[ProtoContract(SkipConstructor = true)]
public record CreateTenantUserCommand(
    [property: ProtoMember(1)] Guid TenantId,
    [property: ProtoMember(2)] string FirstName,
    [property: ProtoMember(3)] string LastName,
    [property: ProtoMember(4)] string Email,
    [property: ProtoMember(5)] string Password,
    [property: ProtoMember(6)] string? Ssn,
    [property: ProtoMember(7)] bool ReceiveBroadcastEmails,
    [property: ProtoMember(8)] List<PermissionModel> Permissions,
    [property: ProtoMember(9)] List<AuthenticationModel> Authentications);

[ProtoContract(SkipConstructor = true)]
public record CreateTenantUserCommandResponse([property: ProtoMember(1)] Guid Id);
