/*
 * Metric contract exposing only Increase, which takes no amount.
 */
namespace Weltetor.Wildcat.Shared.Metrics.Counters;

public interface ICounter
{
    void Increase();
}
