/*
 * Wraps the fixture payment input in a property of the same name.
 */
namespace RenraRix.Common
{
    public class ProcessPayGateInputForFixturesObj
    {
        public ProcessPayGateInputForFixtures ProcessPayGateInputForFixtures { get; set; }
    }
}
