/*
 * Immutable pairing of a webhook type with the URL to use for it; the integration models hold a
 * list of these.
 */
using System.Text.Json.Serialization;
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.MessageQueue.Events.WebHooks;

namespace Weltetor.Wildcat.MongoDb.Models.Integrations;

public class WebHookUrl : IDto
{
    [JsonConstructor]
    public WebHookUrl(
        WebhookUrlTypes type,
        string url)
    {
        Type = type;
        Url = url;
    }

    public WebhookUrlTypes Type { get; }
    public string? Url { get; }
}
