/*
 * Two records with no members, so instances of each always compare equal.
 */
namespace Weltetor.Wildcat.Shared.Models.Outlets.Printers;

public record HostAddress;

public record SerialPort;
