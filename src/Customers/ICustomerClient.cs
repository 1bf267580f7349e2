/*
 * Defines the customer client, which creates a customer from name, contact, language and an
 * optional sale source id.
 */
using Weltetor.Wildcat.Shared.Services;
using Weltetor.Wildcat.User.Communication.Common.V1.Customers.V0.Commands;
using Weltetor.Wildcat.User.Communication.Common.V1.Customers.V0.Commands.Create;

namespace Weltetor.Wildcat.User.Communication.Client.Customers;

public interface ICustomerClient
{
    Task<CreateCustomerCommandResponse> CreateCustomerAsync(string firstName, string lastName, string email, string languageCode, string telephoneNumber, Guid? saleSourceId, IXCorrelationIdProvider correlationIdProvider, CancellationToken cancellationToken);
}
