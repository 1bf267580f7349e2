using System.Net;

namespace Weltetor.Wildcat.Shared.Exceptions;

/// <summary>
/// 404: what the request names does not exist.
/// </summary>
public class NotFoundException(Guid errorCode, string message) : RequestException(HttpStatusCode.NotFound, message)
{
    public Guid ErrorCode { get; } = errorCode;
}
