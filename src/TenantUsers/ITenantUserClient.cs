/*
 * Defines the tenant-user client, which creates a user in a tenant with credentials, optional ssn,
 * broadcast preference, permissions and authentication entries.
 */
using Weltetor.Wildcat.Shared.Services;
using Weltetor.Wildcat.User.Communication.Common.V1.TenantUsers.V0.Commands;
using Weltetor.Wildcat.User.Communication.Common.V1.TenantUsers.V0.Commands.Create;

namespace Weltetor.Wildcat.User.Communication.Client.TenantUsers;

public interface ITenantUserClient
{
    Task<CreateTenantUserCommandResponse> CreateTenantUserAsync(Guid tenantId, string firstName, string lastName, string email, string password, string? ssn, bool receiveBroadcastEmails, List<PermissionModel> permissions, List<AuthenticationModel> authentications, IXCorrelationIdProvider correlationIdProvider, CancellationToken cancellationToken);
}
