namespace RenraRix.Common
{
    public class ProcessPayGateInputForFixtures
    {
    }
}
