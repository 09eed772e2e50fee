namespace RenraRix.Common
{
    public class UserCompetitionPaymentDocument
    {
    }
}
