namespace RenraRix.Common
{
    /// <summary>
    /// Checks a new community before it is created: "Success", or the message to show the user.
    /// </summary>
    public class UtilityCreateCommunityInput
    {
        public static string CheckValidCommunityInput(CreateCommunityInput input)
        {
            if (string.IsNullOrWhiteSpace(input.Name))
            {
                return "Please enter name";
            }
            return "Success";
        }
    }
}
