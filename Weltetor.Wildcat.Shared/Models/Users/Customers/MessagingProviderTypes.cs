/*
 * Enum with no named values, so only the default 0 exists.
 */
namespace Weltetor.Wildcat.Shared.Models.Users.Customers;

public enum MessagingProviderTypes
{
}
