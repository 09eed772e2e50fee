/*
 * Pairs an upload URL with the shared access signature for attempt media.
 */
using Newtonsoft.Json;

namespace RenraRix.Api.Models.Challenges
{
    [JsonObject]
    public class AttemptMediaUploadModel
    {
        [JsonProperty]
        public string UploadUrl { get; set; }
        [JsonProperty]
        public string SharedAccessSignature { get; set; }
    }
}
