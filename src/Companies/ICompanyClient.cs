/*
 * Defines the company client: creating a company with its address, contact, integration and
 * duplicate-check settings, and adding or updating an external integration on an existing company.
 * Each method also takes a correlation id provider and a cancellation token, which the
 * implementation forwards into the gRPC call context.
 */
using Weltetor.Wildcat.Shared.Enums;
using Weltetor.Wildcat.Shared.Services;
using Weltetor.Wildcat.Shared.ValueObjects;
using Weltetor.Wildcat.User.Communication.Common.V1.Companies.V0.Commands;
using Weltetor.Wildcat.User.Communication.Common.V1.Companies.V0.Commands.AddOrUpdateIntegration;
using Weltetor.Wildcat.User.Communication.Common.V1.Companies.V0.Commands.Create;

namespace Weltetor.Wildcat.User.Communication.Client.Companies;

public interface ICompanyClient
{
    Task<CreateCompanyCommandResponse> CreateCompanyAsync(Guid tenantId, string name, string businessNumber, EmailAddress invoiceEmail, GeneralAddress companyAddress, string countryCode, string emailDomain, string? phoneNumber, string? companyReference, string? gLN, CompanyIntegrationModel companyIntegration, bool allowDuplicates, IXCorrelationIdProvider correlationIdProvider, CancellationToken cancellationToken);
    Task<AddOrUpdateIntegrationCommandResponse> AddOrUpdateIntegrationAsync(Guid companyId, Guid integrationId, IntegrationTypes integrationType, string externalId, IXCorrelationIdProvider correlationIdProvider, CancellationToken cancellationToken);
}
