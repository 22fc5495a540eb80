/*
 * Immutable snapshot of the network and identity details of one discovered printer, with every
 * value kept as a raw string exactly as passed in; no parsing or validation happens here.
 */
using System.Text.Json.Serialization;
using Weltetor.Wildcat.Shared.Dtos;

namespace Weltetor.Wildcat.MongoDb.Models.OutletClients;

public class DiscoveredPrinter : IDto
{
    [JsonConstructor]
    public DiscoveredPrinter(
        string macAddress,
        string serialNumber,
        string iPAddress,
        string gateway,
        string subnetMask,
        string iPVersion,
        string iPAddressProtocol,
        string responseVersion,
        string firmwareVersion,
        string name,
        string manufacturer,
        string model)
    {
        MacAddress = macAddress;
        SerialNumber = serialNumber;
        // Parameters such as iPAddress and iPVersion bind to IPAddress and IPVersion because
        // System.Text.Json matches constructor parameter names to property names
        // case-insensitively, so renaming either side alone would break that binding.
        IPAddress = iPAddress;
        Gateway = gateway;
        SubnetMask = subnetMask;
        IPVersion = iPVersion;
        IPAddressProtocol = iPAddressProtocol;
        ResponseVersion = responseVersion;
        FirmwareVersion = firmwareVersion;
        Name = name;
        Manufacturer = manufacturer;
        Model = model;
    }

    public string MacAddress { get; }
    public string SerialNumber { get; }
    public string IPAddress { get; }
    public string Gateway { get; }
    public string SubnetMask { get; }
    public string IPVersion { get; }
    public string IPAddressProtocol { get; }
    public string ResponseVersion { get; }
    public string FirmwareVersion { get; }
    public string Name { get; }
    public string Manufacturer { get; }
    public string Model { get; }
}
