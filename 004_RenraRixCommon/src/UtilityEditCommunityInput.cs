namespace RenraRix.Common
{
    /// <summary>
    /// Checks an edited community before it is saved: "Success", or the message to show the user.
    /// </summary>
    public class UtilityEditCommunityInput
    {
        public static string CheckValidCommunityInput(EditCommunityInput input)
        {
            if (string.IsNullOrWhiteSpace(input.Name))
            {
                return "Please enter name";
            }
            return "Success";
        }
    }
}
