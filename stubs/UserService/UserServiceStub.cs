// Part of the stand-in for the remote user service (see Program.cs).
using System.Collections.Concurrent;
using System.Text;
using System.Text.Json;
using Grpc.Core;
using ProtoBuf.Grpc;
using Weltetor.Wildcat.User.Communication.Common.V1.Companies;
using Weltetor.Wildcat.User.Communication.Common.V1.Companies.V0.Commands;
using Weltetor.Wildcat.User.Communication.Common.V1.Companies.V0.Commands.AddOrUpdateIntegration;
using Weltetor.Wildcat.User.Communication.Common.V1.Companies.V0.Commands.Create;
using Weltetor.Wildcat.User.Communication.Common.V1.Customers;
using Weltetor.Wildcat.User.Communication.Common.V1.Customers.V0.Commands.Create;
using Weltetor.Wildcat.User.Communication.Common.V1.TenantUsers;
using Weltetor.Wildcat.User.Communication.Common.V1.TenantUsers.V0.Commands.Create;

namespace UserService;

public class UserServiceStub(IConfiguration configuration, ILogger<UserServiceStub> logger) : ICompanyService, ICustomerService, ITenantUserService
{
    private readonly Dictionary<Guid, (CreateCompanyCommand Company, List<CompanyIntegrationModel> Integrations)> _companies = [];
    private readonly ConcurrentDictionary<Guid, CreateCustomerCommand> _customers = [];
    private readonly ConcurrentDictionary<Guid, CreateTenantUserCommand> _tenantUsers = [];

    public Task<CreateCompanyCommandResponse> CreateCompanyAsync(CreateCompanyCommand command, CallContext context = default)
    {
        Authenticate(context);
        if (string.IsNullOrEmpty(command.Name))
            throw Fail(StatusCode.InvalidArgument, "The company's name is empty.");

        lock (_companies)
        {
            if (!command.AllowDuplicates && _companies.Values.Any(c => c.Company.TenantId == command.TenantId && c.Company.BusinessNumber == command.BusinessNumber))
                throw Fail(StatusCode.AlreadyExists, $"Tenant {command.TenantId} already has a company with business number {command.BusinessNumber}.");

            var id = Guid.NewGuid();
            _companies[id] = (command, [command.CompanyIntegration]);
            return Task.FromResult(new CreateCompanyCommandResponse(id));
        }
    }

    public Task<AddOrUpdateIntegrationCommandResponse> AddOrUpdateIntegrationAsync(AddOrUpdateIntegrationCommand command, CallContext context = default)
    {
        Authenticate(context);
        lock (_companies)
        {
            if (!_companies.TryGetValue(command.CompanyId, out var company))
                throw Fail(StatusCode.NotFound, $"Company {command.CompanyId} does not exist.");

            company.Integrations.RemoveAll(i => i.IntegrationId == command.IntegrationId);
            company.Integrations.Add(new CompanyIntegrationModel(command.IntegrationId, command.IntegrationType, command.ExternalId));
            return Task.FromResult(new AddOrUpdateIntegrationCommandResponse(command.CompanyId));
        }
    }

    public Task<CreateCustomerCommandResponse> CreateCustomerAsync(CreateCustomerCommand command, CallContext context = default)
    {
        Authenticate(context);
        if (string.IsNullOrEmpty(command.Email))
            throw Fail(StatusCode.InvalidArgument, "The customer's email is empty.");

        var id = Guid.NewGuid();
        _customers[id] = command;
        return Task.FromResult(new CreateCustomerCommandResponse(id));
    }

    public Task<CreateTenantUserCommandResponse> CreateTenantUserAsync(CreateTenantUserCommand command, CallContext context = default)
    {
        Authenticate(context);
        if (string.IsNullOrEmpty(command.Email))
            throw Fail(StatusCode.InvalidArgument, "The tenant user's email is empty.");

        var id = Guid.NewGuid();
        _tenantUsers[id] = command;
        return Task.FromResult(new CreateTenantUserCommandResponse(id));
    }

    private void Authenticate(CallContext context)
    {
        var headers = context.RequestHeaders!;
        var correlationId = headers.GetValue("x-correlation-id");
        if (correlationId is not null)
            logger.LogInformation("X-Correlation-Id: {CorrelationId}", correlationId);

        var credentials = Convert.ToBase64String(Encoding.ASCII.GetBytes($"{configuration["UserName"]}:{configuration["Password"]}"));
        if (headers.GetValue("authorization") != $"Basic {credentials}")
            throw Fail(StatusCode.Unauthenticated, "The user name or password is wrong.");
    }

    /// <summary>
    /// The failure as BaseClient reads it: the "applicationexception" trailer holds the JSON of
    /// ExceptionModel's fields. Each failure gets an error code of its own.
    /// </summary>
    private static RpcException Fail(StatusCode statusCode, string message) =>
        new(new Status(statusCode, message), new Metadata { { "applicationexception", JsonSerializer.Serialize(new { Message = message, ErrorCode = Guid.NewGuid() }) } });
}
