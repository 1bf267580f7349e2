namespace Weltetor.Wildcat.Shared.Services;

/// <summary>
/// Gives the id that traces one piece of work across services; null when there is none. The
/// library's caller supplies it.
/// </summary>
public interface IXCorrelationIdProvider
{
    Guid? CorrelationId { get; }
}
