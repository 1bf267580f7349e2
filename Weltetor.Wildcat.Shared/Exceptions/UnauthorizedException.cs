using System.Net;

namespace Weltetor.Wildcat.Shared.Exceptions;

/// <summary>
/// 401: the credentials were refused.
/// </summary>
public class UnauthorizedException(string message) : RequestException(HttpStatusCode.Unauthorized, message);
