/*
 * Immutable pair of a webhook URL type and its URL string, set only through the JSON constructor
 * and held in the webhook URL list of a PublicApiIntegration.
 */
using Weltetor.Wildcat.Domain.Abstractions.Dtos;
using Weltetor.Wildcat.Domain.Abstractions.MessageQueue.Events.WebHooks;

using System.Text.Json.Serialization;

namespace Weltetor.Wildcat.MongoDb.Models
{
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
        public string Url { get; }
    }
}
