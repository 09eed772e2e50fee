/*
 * Ids for adding captains or supporters to a team. The wrapper can carry two separate instances,
 * one as MultipleCaptainInput and one as SupportersInput.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class MultipleCaptainInput
    {
        public MultipleCaptainInput()
        {
            // Only CaptainsId is created here. SupportersId stays null until assigned, so code
            // that reads it must check for null.
            CaptainsId = new List<string>();
        }

        public string TeamId { get; set; }

        public List<string> CaptainsId { get; set; }

        public List<string> SupportersId { get; set; }

        public string Flag { get; set; }
        public string CommunityId { get; set; }
        public string Username { get; set; }
    }

    public class MultipleCaptainInputObj
    {
        public MultipleCaptainInput MultipleCaptainInput { get; set; }
        public MultipleCaptainInput SupportersInput { get; set; }
    }
}
