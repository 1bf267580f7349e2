using System.Net;

namespace Weltetor.Wildcat.Shared.Exceptions;

/// <summary>
/// 400: the request was refused as invalid.
/// </summary>
public class BadRequestException(Guid errorCode, string message, object? additionalData) : RequestException(HttpStatusCode.BadRequest, message)
{
    public Guid ErrorCode { get; } = errorCode;
    public object? AdditionalData { get; } = additionalData;
}
