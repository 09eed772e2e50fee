/*
 * Wrapper that carries one JustPlayCreateInput under the CreateJustPlayInput property.
 */
namespace RenraRix.Common
{
    public class CreateJustPlayInputObj
    {
        public JustPlayCreateInput CreateJustPlayInput { get; set; }
    }
}
