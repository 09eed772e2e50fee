/*
 * Wrapper that carries one GetJustPlayInput under the GetJustPlayInput property.
 */
namespace RenraRix.Common
{
    public class GetJustPlayInputObj
    {
        public GetJustPlayInput GetJustPlayInput { get; set; }
    }
}
