using System.Net;
using Grpc.Core;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Testing;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Serilog;
using Weltetor.Wildcat.Shared.Enums;
using Weltetor.Wildcat.Shared.Exceptions;
using Weltetor.Wildcat.Shared.Services;
using Weltetor.Wildcat.Shared.ValueObjects;
using Weltetor.Wildcat.User.Communication.Client.Companies;
using Weltetor.Wildcat.User.Communication.Client.Customers;
using Weltetor.Wildcat.User.Communication.Client.TenantUsers;
using Weltetor.Wildcat.User.Communication.Common.V1.Companies.V0.Commands;
using Weltetor.Wildcat.User.Communication.Common.V1.Companies.V0.Commands.Create;
using Weltetor.Wildcat.User.Communication.Common.V1.Customers.V0.Commands.Create;
using Weltetor.Wildcat.User.Communication.Common.V1.TenantUsers.V0.Commands;
using Xunit;

namespace Weltetor.Wildcat.User.Communication.Client.Tests;

/// <summary>
/// The stand-in user service from stubs/UserService, on a free loopback port.
/// </summary>
public class UserServiceServer : WebApplicationFactory<Program>
{
    /// <summary>
    /// Port 0 lets the operating system choose a free port. The address is read after StartServer
    /// so that it holds the port actually bound, and Single assumes Kestrel reports exactly this
    /// one address.
    /// </summary>
    public UserServiceServer()
    {
        UseKestrel(kestrel => kestrel.Listen(IPAddress.Loopback, 0));
        StartServer();
        Host = Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.Single();
    }

    public string Host { get; }

    /// <summary>
    /// Adds a fake logger to the stub, so the correlation-id test can read from its collector what
    /// Authenticate logged.
    /// </summary>
    protected override void ConfigureWebHost(IWebHostBuilder builder) => builder.ConfigureServices(services => services.AddFakeLogging());
}

/// <summary>
/// With IClassFixture, every test in this class uses the same running server, so stored companies
/// and customers persist between tests. Tests stay independent by using fresh tenant ids and fresh
/// ids.
/// </summary>
public class ClientTests(UserServiceServer server) : IClassFixture<UserServiceServer>
{
    /// <summary>
    /// Returns the same random id for as long as the instance lives.
    /// </summary>
    private class CorrelationIdProvider : IXCorrelationIdProvider
    {
        public Guid? CorrelationId { get; } = Guid.NewGuid();
    }

    /// <summary>
    /// Exposes BaseClient's ExecuteWithErrorHandlingAsync so that a test can push any exception
    /// through its mapping without a server; the lambda throws as soon as it runs.
    /// </summary>
    private class ThrowingClient(IOptions<ClientOptions> options) : BaseClient(options, Log.Logger)
    {
        public Task<int> Run(Exception exception) => ExecuteWithErrorHandlingAsync<int>(() => throw exception);
    }

    /// <summary>
    /// xUnit builds a new ClientTests for each test, so each test gets its own correlation id to
    /// look for in the shared server log.
    /// </summary>
    private readonly CorrelationIdProvider _correlationIdProvider = new();

    /// <summary>
    /// User name "user" and the default password must match the UserName and Password the stub
    /// reads from its configuration. Otherwise every call fails, as the wrong-password test shows
    /// with UnauthorizedException.
    /// </summary>
    private IOptions<ClientOptions> ClientOptions(string password = "password", double timeOut = 30) =>
        Options.Create(new ClientOptions { Host = server.Host, UserName = "user", Password = password, TimeOut = timeOut });

    /// <summary>
    /// Every call uses business number 912345678, so two calls in one tenant collide unless
    /// allowDuplicates is true. The integration id is fresh on each call.
    /// </summary>
    private Task<CreateCompanyCommandResponse> CreateCompany(CompanyClient client, Guid tenantId, bool allowDuplicates) =>
        client.CreateCompanyAsync(tenantId, "Acme AS", "912345678", new EmailAddress { Address = "invoice@acme.test" }, new GeneralAddress { Street = "Storgata 1", PostalCode = "0155", City = "Oslo" }, "NO", "acme.test", null, null, null, new CompanyIntegrationModel(Guid.NewGuid(), IntegrationTypes.Erp, "ERP-1"), allowDuplicates, _correlationIdProvider, default);

    private Task<CreateCustomerCommandResponse> CreateCustomer(CustomerClient client, string email = "kari@example.com") =>
        client.CreateCustomerAsync("Kari", "Nordmann", email, "nb", "+4791234567", null, _correlationIdProvider, default);

    /// <summary>
    /// Builds the same failure shape as the stub's Fail, but from a full ExceptionModel, so that
    /// fields the stub never sets, such as ObjectId and Timeout, can be tested.
    /// </summary>
    private static RpcException Failure(StatusCode statusCode, ExceptionModel model) =>
        new(new Status(statusCode, ""), new Metadata { { "applicationexception", JsonConvert.SerializeObject(model) } });

    [Fact]
    public async Task CreateCompany_RefusesADuplicateBusinessNumberUnlessAllowed()
    {
        using var client = new CompanyClient(ClientOptions(), Log.Logger);
        var tenantId = Guid.NewGuid();

        var first = await CreateCompany(client, tenantId, false);
        // The stub answers the second create with AlreadyExists and a trailer. ThrowsAsync demands
        // the exact type, so the client must raise a plain RequestException here, not a subclass;
        // the next assertion checks it carries 424.
        var duplicate = await Assert.ThrowsAsync<RequestException>(() => CreateCompany(client, tenantId, false));
        // AllowDuplicates skips the stub's business-number check, so the same tenant and number
        // get a second, different id.
        var second = await CreateCompany(client, tenantId, true);

        Assert.Equal(HttpStatusCode.FailedDependency, duplicate.StatusCode);
        Assert.NotEqual(Guid.Empty, first.Id);
        Assert.NotEqual(first.Id, second.Id);
    }

    [Fact]
    public async Task AddOrUpdateIntegration_AnswersWithTheCompanyAndRefusesAnUnknownOne()
    {
        using var client = new CompanyClient(ClientOptions(), Log.Logger);
        var company = await CreateCompany(client, Guid.NewGuid(), false);

        // A new integration id adds an integration rather than replacing one, and the reply's Id
        // is the company's, not the integration's.
        var response = await client.AddOrUpdateIntegrationAsync(company.Id, Guid.NewGuid(), IntegrationTypes.Crm, "CRM-1", _correlationIdProvider, default);

        Assert.Equal(company.Id, response.Id);
        // For an unknown company id the stub throws NotFound, which the client must raise as
        // NotFoundException.
        await Assert.ThrowsAsync<NotFoundException>(() => client.AddOrUpdateIntegrationAsync(Guid.NewGuid(), Guid.NewGuid(), IntegrationTypes.Crm, "CRM-1", _correlationIdProvider, default));
    }

    [Fact]
    public async Task CreateCustomer_ReturnsANewIdAndRefusesAnEmptyEmail()
    {
        using var client = new CustomerClient(ClientOptions(), Log.Logger);

        var customer = await CreateCustomer(client);

        Assert.NotEqual(Guid.Empty, customer.Id);
        // An empty email trips the stub's InvalidArgument check, which must arrive as
        // BadRequestException.
        await Assert.ThrowsAsync<BadRequestException>(() => CreateCustomer(client, ""));
    }

    [Fact]
    public async Task CreateTenantUser_WithAPermissionAndAnAuthentication_ReturnsANewId()
    {
        using var client = new TenantUserClient(ClientOptions(), Log.Logger);

        var tenantUser = await client.CreateTenantUserAsync(Guid.NewGuid(), "Ola", "Nordmann", "ola@example.com", "S3cret!", null, true, [new PermissionModel("companies.write")], [new AuthenticationModel("password", "ola@example.com")], _correlationIdProvider, default);

        Assert.NotEqual(Guid.Empty, tenantUser.Id);
    }

    [Fact]
    public async Task CallContext_SendsTheCorrelationIdAndRefusesAWrongPasswordAndAZeroTimeout()
    {
        using var wrongPassword = new CustomerClient(ClientOptions(password: "wrong"), Log.Logger);
        using var noTime = new CustomerClient(ClientOptions(timeOut: 0), Log.Logger);

        // Authenticate logs the correlation id before it checks the credentials, so even this
        // refused call leaves the id in the server log, which the next line looks for.
        await Assert.ThrowsAsync<UnauthorizedException>(() => CreateCustomer(wrongPassword));
        Assert.Contains(server.Services.GetFakeLogCollector().GetSnapshot(), record => record.Message.Contains(_correlationIdProvider.CorrelationId.ToString()!));
        var timedOut = await Record.ExceptionAsync(() => CreateCustomer(noTime));

        // The zero timer fires on another thread: before protobuf-net.Grpc sends the call, which
        // then throws OperationCanceledException (rethrown unchanged), or after, when the call ends
        // Cancelled without a trailer (424).
        Assert.True(timedOut is OperationCanceledException or RequestException { StatusCode: HttpStatusCode.FailedDependency }, timedOut?.ToString());
    }

    [Fact]
    public async Task ErrorHandling_MapsTheFailuresThatTheServiceDoesNotSend()
    {
        using var client = new ThrowingClient(ClientOptions());
        var objectId = Guid.NewGuid();
        var other = new InvalidOperationException();

        // Cancelled must map to the non-standard status 499 even when a trailer is present.
        var cancelled = await Assert.ThrowsAsync<RequestException>(() => client.Run(Failure(StatusCode.Cancelled, new ExceptionModel { Message = "Cancelled" })));
        // Without an applicationexception trailer the client must fall back to 424, as it does for
        // the Cancelled call in the timeout test.
        var noTrailer = await Assert.ThrowsAsync<RequestException>(() => client.Run(new RpcException(new Status(StatusCode.Internal, "Broken"))));
        // Unavailable with an ObjectId and a Timeout in the model must become a LockedException
        // that carries both values.
        var locked = await Assert.ThrowsAsync<LockedException>(() => client.Run(Failure(StatusCode.Unavailable, new ExceptionModel { Message = "Locked", ObjectId = objectId, Timeout = TimeSpan.FromSeconds(30) })));

        Assert.Equal((HttpStatusCode)499, cancelled.StatusCode);
        Assert.Equal(HttpStatusCode.FailedDependency, noTrailer.StatusCode);
        Assert.Equal(objectId, locked.ObjectId);
        Assert.Equal(TimeSpan.FromSeconds(30), locked.Timeout);
        // An exception that is not an RpcException must pass through unchanged, as the same
        // instance.
        Assert.Same(other, await Assert.ThrowsAsync<InvalidOperationException>(() => client.Run(other)));
    }
}
