// Backend stand-in: the challenge route behind 001's ChallengeServices (the Api part's client).
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// One participant's attempts in a challenge ("Challenges", "ChallengeParticipants" with their
    /// ChallengeEntries). The current user comes from the client's X-User header (the user name
    /// AES-encrypted with the client's zero key and IV): the participant may delete their own
    /// entries, and they and the community's administrators may see the evidence.
    /// </summary>
    public class ChallengeServicesRoutes : IRoutes
    {
        public void Add(RouteTable routes)
        {
            routes.Map("GET", RouteTable.ApiPath + "Community/{communityId}/Challenge/{challengeId}/UserAttempt/V2/{userId}", GetChallengeAttemptsForUser);
        }

        static JsonNode GetChallengeAttemptsForUser(RouteRequest request)
        {
            var communityId = request.Value("communityId");
            var challenge = request.Store.Where("Challenges", c => SameId(c.Str("Id"), request.Value("challengeId")) && Communities.Same(c.Str("CommunityId"), communityId)).FirstOrDefault();
            var participant = challenge == null ? null : request.Store.Where("ChallengeParticipants", p => SameId(p.Str("ChallengeId"), challenge.Str("Id"))
                && (SameId(p.Str("ParticipantId"), request.Value("userId")) || SameId(p.Str("Id"), request.Value("userId")))).FirstOrDefault();
            if (participant == null)
            {
                return null;
            }
            var user = User(request.Header("X-User"));
            var own = Store.Same(participant.Str("UserName"), user);
            var admin = request.Store.Where("CommunityAdministrators", a => Store.Same(a.Str("UserName"), user) && Communities.Same(a.Str("CommunityId"), communityId)).Any();
            return new JsonObject
            {
                ["Id"] = communityId,
                ["Name"] = participant.Str("Name"),
                ["UnitLabel"] = challenge.Str("UnitLabel"),
                ["Challenge"] = challenge.DeepClone(),
                ["ChallengeParticipant"] = ChallengeClientRoutes.ParticipantView(challenge, participant),
                ["ParticipantId"] = participant.Str("ParticipantId"),
                ["CanViewParticipantsPhotosAndVideos"] = own || admin,
                ["CanDeleteEntries"] = own
            };
        }

        /// <summary>
        /// Ids are sent with or without their collection prefix ("challenges/1" or "1"); a path
        /// value keeps an escaped slash ("members%2F1").
        /// </summary>
        internal static bool SameId(string a, string b)
        {
            string Bare(string id)
            {
                id = id == null ? null : Uri.UnescapeDataString(id);
                return id != null && id.Contains('/') ? id.Substring(id.LastIndexOf('/') + 1) : id;
            }
            return Store.Same(Bare(a), Bare(b));
        }

        /// <summary>
        /// The user name in the X-User header, or null when it is missing or not readable.
        /// </summary>
        internal static string User(string header)
        {
            if (string.IsNullOrEmpty(header))
            {
                return null;
            }
            try
            {
                using (var aes = Aes.Create())
                {
                    aes.Key = new byte[16];
                    aes.IV = new byte[16];
                    using (var reader = new StreamReader(new CryptoStream(new MemoryStream(Convert.FromBase64String(header)), aes.CreateDecryptor(), CryptoStreamMode.Read)))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
            catch (FormatException)
            {
                return null;
            }
            catch (CryptographicException)
            {
                return null;
            }
        }
    }
}
