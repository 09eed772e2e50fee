namespace RenraRix.Models
{
    /// <summary>
    /// A linked data set (such as the onboarding school names) as the school picker holds it; the
    /// names themselves come from OnBoardingServices.GetLinkedDataValidList.
    /// </summary>
    public class LinkedDataModel
    {
    }
}
