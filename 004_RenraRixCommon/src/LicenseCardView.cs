namespace RenraRix.Common
{
    public class LicenseCardView
    {
        public class MemberLicenseCardView
        {
        }

        public class LicenseCardsView
        {
        }
    }
}
