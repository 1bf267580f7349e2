// The library's example: against the user service at the given address, creates a company, adds an
// integration to it, creates a customer and a tenant user, and prints each response's Id.
using Microsoft.Extensions.Options;
using Serilog;
using Weltetor.Wildcat.Shared.Enums;
using Weltetor.Wildcat.Shared.Services;
using Weltetor.Wildcat.Shared.ValueObjects;
using Weltetor.Wildcat.User.Communication.Client;
using Weltetor.Wildcat.User.Communication.Client.Companies;
using Weltetor.Wildcat.User.Communication.Client.Customers;
using Weltetor.Wildcat.User.Communication.Client.TenantUsers;
using Weltetor.Wildcat.User.Communication.Common.V1.Companies.V0.Commands;
using Weltetor.Wildcat.User.Communication.Common.V1.TenantUsers.V0.Commands;

// Exactly three arguments are required. Anything else prints the usage line and exits with code 1,
// the same code a failed call returns.
if (args.Length != 3)
{
    Console.WriteLine("Usage: Example <server address> <user name> <password>");
    return 1;
}

// One options object serves all three clients, so they share the host, the credentials and the
// timeout.
var options = Options.Create(new ClientOptions { Host = args[0], UserName = args[1], Password = args[2], TimeOut = 30 });
var logger = new LoggerConfiguration().WriteTo.Console().CreateLogger();
var correlationIdProvider = new CorrelationIdProvider();
// The using declarations dispose the three clients when the top-level program ends, whichever
// return is taken.
using var companyClient = new CompanyClient(options, logger);
using var customerClient = new CustomerClient(options, logger);
using var tenantUserClient = new TenantUserClient(options, logger);

try
{
    // A random tenant id, reused for the tenant user below so that the company and the user belong
    // to the same tenant.
    var tenantId = Guid.NewGuid();
    // AllowDuplicates is false, so a second company with business number 912345678 in this tenant
    // would be refused; because the tenant id is new on each run, rerunning the example does not
    // collide.
    var company = await companyClient.CreateCompanyAsync(tenantId, "Example AS", "912345678", new EmailAddress { Address = "invoice@example.com" }, new GeneralAddress { Street = "Storgata 1", PostalCode = "0155", City = "Oslo" }, "NO", "example.com", null, null, null, new CompanyIntegrationModel(Guid.NewGuid(), IntegrationTypes.Erp, "ERP-1"), false, correlationIdProvider, default);
    Console.WriteLine($"Company: {company.Id}");
    // A fresh integration id adds a second integration beside ERP-1 rather than replacing it. The
    // reply's Id is the company's, so this prints the same id as the line above.
    var integration = await companyClient.AddOrUpdateIntegrationAsync(company.Id, Guid.NewGuid(), IntegrationTypes.Accounting, "ACC-1", correlationIdProvider, default);
    Console.WriteLine($"Company with the new integration: {integration.Id}");
    var customer = await customerClient.CreateCustomerAsync("Kari", "Nordmann", "kari@example.com", "nb", "+4791234567", null, correlationIdProvider, default);
    Console.WriteLine($"Customer: {customer.Id}");
    var tenantUser = await tenantUserClient.CreateTenantUserAsync(tenantId, "Ola", "Nordmann", "ola@example.com", "S3cret!", null, true, [new PermissionModel("companies.write")], [new AuthenticationModel("password", "ola@example.com")], correlationIdProvider, default);
    Console.WriteLine($"Tenant user: {tenantUser.Id}");
    return 0;
}
catch (Exception exception)
{
    // Any failure ends the run here, including the RequestException subclasses the clients raise,
    // and only its type name and message are shown.
    Console.WriteLine($"{exception.GetType().Name}: {exception.Message}");
    return 1;
}

/// <summary>
/// One correlation id for this run, sent with every call.
/// </summary>
class CorrelationIdProvider : IXCorrelationIdProvider
{
    public Guid? CorrelationId { get; } = Guid.NewGuid();
}
