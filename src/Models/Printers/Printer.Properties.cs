using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Enums;
using Weltetor.Wildcat.Shared.Models.Outlets.Printers;
using Weltetor.Wildcat.Shared.ValueObjects;
using System;
using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models.Printers;

/// <summary>
/// Stored in the Printer collection at model version 1.1. LastOnline is the only settable property,
/// so status updates can change it without rebuilding the whole printer.
/// </summary>
public partial class Printer : IArchiveModel
{
    /// <summary>
    /// Printer identifier.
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
    /// Outlet identifier the printer belongs to.
    /// </summary>    
    public Guid OutletId { get; }
    /// <summary>
    /// Printer name.
    /// </summary>    
    public string Name { get; }
    /// <summary>
    /// Printer template identifier.
    /// </summary>  
    public Guid? TemplateId { get; }
    /// <summary>
    /// Printer connection type.
    /// </summary>    
    public ConnectionTypes ConnectionType { get; }
    /// <summary>
    /// Printer serial port.
    /// </summary>
    public SerialPort SerialPort { get; }
    /// <summary>
    /// Printer host address.
    /// </summary>
    public HostAddress HostAddress { get; }
    /// <summary>
    /// Printer MAC address.
    /// </summary>
    public string MacAddress { get; }
    /// <summary>
    /// Printer serial number.
    /// </summary>  
    public string SerialNumber { get; }
    /// <summary>
    /// Printer payment terminal identifier.
    /// </summary>    
    public Guid? PaymentTerminalId { get; }
    /// <summary>
    /// Printer model.
    /// </summary>    
    public PrinterModels Model { get; }
    /// <summary>
    /// Printer mode.
    /// </summary>
    public PrinterModes Mode { get; }
    /// <summary>
    /// Date and time printer was last online.
    /// </summary>    
    public DateTime? LastOnline { get; set; }
    /// <summary>
    /// Printer timeout to decide when printer is offline.
    /// </summary> 
    public TimeSpan Timeout { get; }
    /// <summary>
    /// Printer max attempts to connect before set to offline.
    /// </summary>  
    public int MaxAttempts { get; }
}
