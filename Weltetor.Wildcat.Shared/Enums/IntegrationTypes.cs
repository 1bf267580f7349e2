namespace Weltetor.Wildcat.Shared.Enums;

/// <summary>
/// The kinds of outside system that a company can be linked to.
/// </summary>
public enum IntegrationTypes
{
    Erp,
    Crm,
    Accounting
}
