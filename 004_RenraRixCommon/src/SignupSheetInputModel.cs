/*
 * Input for one signup-sheet action on a single Member, with Paused and SelfSignup flags.
 * SignupSheetInputObject nests it under SignupSheetInputModel.
 */
namespace RenraRix.Common
{
    public class SignupSheetInputModel
    {
        public string RavenId { get; set; }

        public string UserName { get; set; }

        public string Slug { get; set; }

        public string SignupSheetId { get; set; }

        public string Member { get; set; }

        /// <summary>
        /// Both bools and ModalId default to false or 0 when omitted.
        /// </summary>
        public int ModalId { get; set; }

        public string Source { get; set; }

        public bool Paused { get; set; }

        public bool SelfSignup { get; set; }
    }

    public class SignupSheetInputObject
    {
        public SignupSheetInputModel SignupSheetInputModel { get; set; }
    }
}
