namespace Fenlenex.Units
{
    /// <summary>
    /// A value with its lower and upper limits, as the model bounds it.
    /// </summary>
    public interface IMeasurement
    {
        decimal Value { get; set; }
        decimal Min { get; set; }
        decimal Max { get; set; }
    }
}
