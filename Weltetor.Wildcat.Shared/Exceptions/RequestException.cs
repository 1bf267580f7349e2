using System.Net;

namespace Weltetor.Wildcat.Shared.Exceptions;

/// <summary>
/// A failed request, with the HTTP status that stands for the failure and, where there is one, the
/// server's error model.
/// </summary>
public class RequestException(HttpStatusCode statusCode, string message, object? model = null) : Exception(message)
{
    public HttpStatusCode StatusCode { get; } = statusCode;
    public object? Model { get; } = model;
}
