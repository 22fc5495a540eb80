/*
 * Marker interface with no members; implementing it only tags a type.
 */
namespace Weltetor.Wildcat.Shared.Dtos;

public interface ICacheableDto
{
}
