using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Enums;
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.OutletClients;

/// <summary>
/// Stored in the OutletClient collection at model version 1.1. A client belongs to exactly one
/// outlet, while its group and POS printer are optional.
/// </summary>
public partial class OutletClient: IArchiveModel
{
    /// <summary>
    /// Outlet client identifier.
    /// </summary>    
    public Guid Id { get; }
    /// <summary>
    /// Date and time model was created.
    /// </summary>    
    public DateTime Created { get; }
    /// <summary>
    /// Date and time model was last modified.
    /// </summary>    
    public DateTime Modified { get; }
    /// <summary>
    /// Outlet identifier the outlet client belongs to.
    /// </summary>    
    public Guid OutletId { get; }
    /// <summary>
    /// Outlet client name.
    /// </summary>    
    public string Name { get; }
    /// <summary>
    /// Outlet client group identifier.
    /// </summary>  
    public Guid? OutletClientGroupId { get; }
    /// <summary>
    /// Outlet client type.
    /// </summary>    
    public ClientTypes OutletClientType { get; }
    /// <summary>
    /// Outlet client key.
    /// </summary>  
    public string ClientKey { get; }
    /// <summary>
    /// Date and time model was archived and considered deleted.
    /// </summary>    
    public DateTime? Deleted { get; }
    /// <summary>
    /// Discovered printers.
    /// <seealso cref="DiscoveredPrinter"/>
    /// </summary>       
    public IReadOnlyCollection<DiscoveredPrinter> DiscoveredPrinters { get; }
    /// <summary>
    /// Printer identifier attached to outlet client.
    /// </summary>  
    public Guid? PosPrinterId { get; }
    /// <summary>
    /// Sub client type connected to outlet client.
    /// </summary>
    public SubClientTypes SubClientType { get; }
}
