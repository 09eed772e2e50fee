using System;

namespace RenraRix.Common
{
    public class EditCreateNewsUtility
    {
        /// <summary>
        /// Returns the first failing check's message, or the literal "Success".
        /// </summary>
        public static string ValidateNewsViewInput(EditNewsViewInputForMobile NewsInput)
        {
            if (String.IsNullOrWhiteSpace(NewsInput.Title))
                return "Please insert title";
            if (String.IsNullOrWhiteSpace(NewsInput.Body))
                return "Please insert news";
            return "Success";
        }
    }
}
