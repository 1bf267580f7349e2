/*
 * Request and reply of ICustomerService.CreateCustomerAsync. Each property travels under its
 * ProtoMember number, so those numbers must stay fixed for peers built against them, and
 * SaleSourceId is the only nullable field.
 */
using ProtoBuf;

namespace Weltetor.Wildcat.User.Communication.Common.V1.Customers.V0.Commands.Create;

[ProtoContract(SkipConstructor = true)]
public record CreateCustomerCommand(
    [property: ProtoMember(1)] string FirstName,
    [property: ProtoMember(2)] string LastName,
    [property: ProtoMember(3)] string Email,
    [property: ProtoMember(4)] string LanguageCode,
    [property: ProtoMember(5)] string TelephoneNumber,
    [property: ProtoMember(6)] Guid? SaleSourceId);

[ProtoContract(SkipConstructor = true)]
public record CreateCustomerCommandResponse([property: ProtoMember(1)] Guid Id);
