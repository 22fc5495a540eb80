namespace Weltetor.Wildcat.Shared.Services;

/// <summary>The host's environment; handed in by the caller.</summary>
public interface IEnvironmentService
{
    string EnvironmentName { get; }
    bool IsDevelopment();
}
