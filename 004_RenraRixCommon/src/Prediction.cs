namespace RenraRix.Common
{
    public class Prediction
    {
    }
}
