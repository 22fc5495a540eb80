namespace Weltetor.Wildcat.Shared.Exceptions;

/// <summary>The request cannot be served as asked; <see cref="Code"/> names the reason when given.</summary>
public class BadRequestException : Exception
{
    public BadRequestException(string message) : base(message)
    {
    }

    public BadRequestException(string code, string message) : base(message)
    {
        Code = code;
    }

    public string? Code { get; }
}
