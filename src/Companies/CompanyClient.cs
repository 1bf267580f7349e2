/*
 * Sends company commands to the remote service. Each method packs its arguments into a command
 * object, creates a protobuf-net gRPC proxy for ICompanyService on the channel inherited from
 * BaseClient, and runs the call through ExecuteWithErrorHandlingAsync, so failures come back as
 * the shared application exceptions.
 */
using Weltetor.Wildcat.Shared.Enums;
using Weltetor.Wildcat.Shared.Services;
using Weltetor.Wildcat.Shared.ValueObjects;
using Weltetor.Wildcat.User.Communication.Common.V1.Companies;
using Weltetor.Wildcat.User.Communication.Common.V1.Companies.V0.Commands;
using Microsoft.Extensions.Options;
using ProtoBuf.Grpc.Client;
using Serilog;

namespace Weltetor.Wildcat.User.Communication.Client.Companies;

public class CompanyClient : BaseClient, ICompanyClient
{
    private readonly TimeSpan _timeout;

    public CompanyClient(IOptions<ClientOptions> options, ILogger logger) : base(options, logger)
    {
        // TimeOut is read as seconds, so 2.5 gives 2.5 seconds; 0 gives a zero span, which makes
        // CancelAfter cancel the call token at once.
        _timeout = TimeSpan.FromSeconds(options.Value.TimeOut);
    }

    public async Task<Common.V1.Companies.V0.Commands.Create.CreateCompanyCommandResponse> CreateCompanyAsync(Guid tenantId, string name, string businessNumber, EmailAddress invoiceEmail, GeneralAddress companyAddress, string countryCode, string emailDomain, string? phoneNumber, string? companyReference, string? gLN, CompanyIntegrationModel companyIntegration, bool allowDuplicates, IXCorrelationIdProvider correlationIdProvider, CancellationToken cancellationToken)
    {
        var command = new Common.V1.Companies.V0.Commands.Create.CreateCompanyCommand(tenantId, name, businessNumber, invoiceEmail, companyAddress, countryCode, emailDomain, phoneNumber, companyReference, gLN, companyIntegration, allowDuplicates);
        // A new proxy is created for each request over the shared channel.
        var companyService = GrpcClientFactory.CreateGrpcService<ICompanyService>(_grpcChannel);

        // GetCallContext is evaluated inside the lambda, after ExecuteWithErrorHandlingAsync has
        // set up the list that tracks its cancellation sources.
        return await ExecuteWithErrorHandlingAsync(async () => await companyService.CreateCompanyAsync(command, GetCallContext(correlationIdProvider, _timeout, cancellationToken)));
    }

    public async Task<Common.V1.Companies.V0.Commands.AddOrUpdateIntegration.AddOrUpdateIntegrationCommandResponse> AddOrUpdateIntegrationAsync(Guid companyId, Guid integrationId, IntegrationTypes integrationType, string externalId, IXCorrelationIdProvider correlationIdProvider, CancellationToken cancellationToken)
    {
        var command = new Common.V1.Companies.V0.Commands.AddOrUpdateIntegration.AddOrUpdateIntegrationCommand(companyId, integrationId, integrationType, externalId);
        var companyService = GrpcClientFactory.CreateGrpcService<ICompanyService>(_grpcChannel);

        // The same pattern as CreateCompanyAsync: the call context is built inside the delegate so
        // its sources are disposed when the call ends.
        return await ExecuteWithErrorHandlingAsync(async () => await companyService.AddOrUpdateIntegrationAsync(command, GetCallContext(correlationIdProvider, _timeout, cancellationToken)));
    }
}
