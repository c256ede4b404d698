using System.Xml.Serialization;

namespace Fenlenex.Units
{
    #region User unit base

    /// <summary>
    /// Holds a value and its limits in system units (millimetres, per second, per second squared)
    /// and shows them as Value, Min and Max in the user's distance unit. Only the system values are
    /// saved, so a file loads the same whatever unit is shown.
    /// </summary>
    public abstract class UserMeasurement : IMeasurement
    {
        private decimal systemValue_;

        protected UserMeasurement()
        {
        }

        /// <summary>
        /// An independent copy of a system measurement, which counts as modified.
        /// </summary>
        protected UserMeasurement(Measurement value)
        {
            SystemMin = value.Min;
            SystemMax = value.Max;
            SystemValue = value.Value;
        }

        /// <summary>
        /// An independent copy, which counts as modified.
        /// </summary>
        protected UserMeasurement(UserMeasurement value)
        {
            SystemMin = value.SystemMin;
            SystemMax = value.SystemMax;
            SystemValue = value.SystemValue;
        }

        public decimal SystemValue
        {
            get { return systemValue_; }
            set
            {
                systemValue_ = value;
                IsModified = true;
            }
        }

        public decimal SystemMin { get; set; }

        public decimal SystemMax { get; set; }

        [XmlIgnore]
        public bool IsModified { get; set; }

        [XmlIgnore]
        public decimal Value
        {
            get { return DistanceConversion.ConvertFromMM(SystemValue, DistanceConversion.UserUnit); }
            set { SystemValue = DistanceConversion.ConvertToMM(value, DistanceConversion.UserUnit); }
        }

        [XmlIgnore]
        public decimal Min
        {
            get { return DistanceConversion.ConvertFromMM(SystemMin, DistanceConversion.UserUnit); }
            set { SystemMin = DistanceConversion.ConvertToMM(value, DistanceConversion.UserUnit); }
        }

        [XmlIgnore]
        public decimal Max
        {
            get { return DistanceConversion.ConvertFromMM(SystemMax, DistanceConversion.UserUnit); }
            set { SystemMax = DistanceConversion.ConvertToMM(value, DistanceConversion.UserUnit); }
        }
    }

    #endregion

    #region User unit measurements

    public class UserDistanceMeasurement : UserMeasurement
    {
        public UserDistanceMeasurement()
        {
        }

        public UserDistanceMeasurement(DistanceMeasurement value) : base(value)
        {
        }

        public UserDistanceMeasurement(UserDistanceMeasurement value) : base(value)
        {
        }
    }

    public class UserVelocityMeasurement : UserMeasurement
    {
        public UserVelocityMeasurement()
        {
        }

        public UserVelocityMeasurement(VelocityMeasurement value) : base(value)
        {
        }

        public UserVelocityMeasurement(UserVelocityMeasurement value) : base(value)
        {
        }

        /// <summary>
        /// A separate copy in system units.
        /// </summary>
        public VelocityMeasurement VelocityMeasurement()
        {
            return new VelocityMeasurement { Min = SystemMin, Max = SystemMax, Value = SystemValue };
        }
    }

    public class UserAccelerationMeasurement : UserMeasurement
    {
        public UserAccelerationMeasurement()
        {
        }

        public UserAccelerationMeasurement(AccelerationMeasurement value) : base(value)
        {
        }

        public UserAccelerationMeasurement(UserAccelerationMeasurement value) : base(value)
        {
        }
    }

    #endregion
}
