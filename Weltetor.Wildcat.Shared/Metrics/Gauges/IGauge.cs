/*
 * Metric contract exposing only Set, which takes a long value.
 */
namespace Weltetor.Wildcat.Shared.Metrics.Gauges;

public interface IGauge
{
    void Set(long value);
}
