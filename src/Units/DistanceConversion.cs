namespace Fenlenex.Units
{
    /// <summary>
    /// Converts distances between millimetres, the system unit, and the unit the user sees.
    /// </summary>
    public static class DistanceConversion
    {
        private const decimal millimetersPerInch = 25.4m;

        /// <summary>
        /// The one distance unit every user measurement is shown in; millimetres by default.
        /// </summary>
        public static DistanceMeasurement.DistanceUnit UserUnit { get; set; }

        /// <summary>
        /// 8 inches gives 203.2 millimetres.
        /// </summary>
        public static decimal ConvertToMM(decimal value, DistanceMeasurement.DistanceUnit unit)
        {
            return unit == DistanceMeasurement.DistanceUnit.Inch ? value * millimetersPerInch : value;
        }

        internal static decimal ConvertFromMM(decimal value, DistanceMeasurement.DistanceUnit unit)
        {
            return unit == DistanceMeasurement.DistanceUnit.Inch ? value / millimetersPerInch : value;
        }
    }
}
