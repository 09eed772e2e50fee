namespace RenraRix.Common
{
    /// <summary>
    /// Checks a message before it is sent: "Success", or the message to show the user.
    /// </summary>
    public class MessageInputUtility
    {
        public static string CheckValidMessageInput(SendMessageInput input)
        {
            if (input.nameList == null || input.nameList.Count < 1)
            {
                return "Please select recipient";
            }
            if (string.IsNullOrWhiteSpace(input.subject))
            {
                return "Please enter a subject";
            }
            if (string.IsNullOrWhiteSpace(input.body))
            {
                return "Please enter a message";
            }
            return "Success";
        }
    }
}
