namespace Weltetor.Wildcat.Shared.Databases;

/// <summary>How a member is named when stored: an alias, or the name lower-cased and/or with an underscore prefix.</summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property | AttributeTargets.Parameter)]
public class DatabaseModelMetadataAttribute : Attribute
{
    public string? FieldAlias { get; set; }
    public bool LowerCase { get; set; }
    public string? Prefix { get; set; }
}
