/*
 * Describes the JSON error payload that BaseClient reads from the gRPC trailer; which fields it
 * uses depends on the status code.
 */
using Weltetor.Wildcat.Shared.Exceptions;
using Weltetor.Wildcat.Shared.Services;
using Newtonsoft.Json;

namespace Weltetor.Wildcat.User.Communication.Client
{
    public class ExceptionModel
    {
        public Guid ErrorCode { get; set; }
        public string Message { get; set; } = null!;
        public object? AdditionalData { get; set; }
        public Guid ObjectId { get;  set; }
        public Type? ObjectType { get;  set; }
        public TimeSpan? Timeout { get; set; }
    }
}
