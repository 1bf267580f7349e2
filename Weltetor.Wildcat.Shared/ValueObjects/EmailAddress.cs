/*
 * A DataContract value holding one email address, serialized by member order.
 */
using System.Runtime.Serialization;

namespace Weltetor.Wildcat.Shared.ValueObjects;

[DataContract]
public class EmailAddress
{
    [DataMember(Order = 1)]
    public string Address { get; set; } = null!;
}
