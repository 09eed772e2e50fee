/*
 * Wraps one ApplicationConfiguration under Result.
 */
namespace RenraRix.Common
{
    public class ReturnAppConfigResult
    {
        public ApplicationConfiguration Result { get; set; }
    }
}
