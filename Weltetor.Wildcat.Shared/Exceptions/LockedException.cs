using System.Net;

namespace Weltetor.Wildcat.Shared.Exceptions;

/// <summary>
/// 423: the object is locked by another operation; Timeout says how long the lock holds.
/// </summary>
public class LockedException(Guid objectId, Type? objectType, TimeSpan timeout) : RequestException(HttpStatusCode.Locked, $"{objectType?.Name ?? "Object"} {objectId} is locked for {timeout}")
{
    public Guid ObjectId { get; } = objectId;
    public Type? ObjectType { get; } = objectType;
    public TimeSpan Timeout { get; } = timeout;
}
