/*
 * Four values numbered 0 to 3 in declared order; Omniboost is the default.
 */
namespace Weltetor.Wildcat.Shared.Enums;

public enum IntegrationTypes
{
    Omniboost,
    PublicApi,
    Retain24,
    MpsGiftCard
}
