/*
 * Holds one LinkedAccount under a property of the same name, which becomes its JSON key.
 */
namespace RenraRix.Common
{
    public class LinkedAccountInputObject
    {
        public LinkedAccount LinkedAccount { get; set; }
    }
}
