/*
 * A DataContract postal address of street, postal code and city, serialized in that member order.
 */
using System.Runtime.Serialization;

namespace Weltetor.Wildcat.Shared.ValueObjects;

[DataContract]
public class GeneralAddress
{
    [DataMember(Order = 1)]
    public string Street { get; set; } = null!;
    [DataMember(Order = 2)]
    public string PostalCode { get; set; } = null!;
    [DataMember(Order = 3)]
    public string City { get; set; } = null!;
}
