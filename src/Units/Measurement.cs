using System.Xml.Serialization;

namespace Fenlenex.Units
{
    #region Measurement base

    /// <summary>
    /// A value and its limits in system units. Setting Value marks the measurement modified, so the
    /// model sends it to the drive; the value is not clamped to its limits here, the callers do that.
    /// </summary>
    public abstract class Measurement : IMeasurement
    {
        private decimal value_;

        protected Measurement()
        {
        }

        /// <summary>
        /// An independent copy, which counts as modified.
        /// </summary>
        protected Measurement(Measurement value)
        {
            Min = value.Min;
            Max = value.Max;
            Value = value.Value;
        }

        public decimal Value
        {
            get { return value_; }
            set
            {
                value_ = value;
                IsModified = true;
            }
        }

        public decimal Min { get; set; }

        public decimal Max { get; set; }

        /// <summary>
        /// Not saved: a loaded value counts as modified, so a loaded configuration reaches the drive.
        /// </summary>
        [XmlIgnore]
        public bool IsModified { get; set; }
    }

    #endregion

    #region System unit measurements

    /// <summary>
    /// Millimetres.
    /// </summary>
    public class DistanceMeasurement : Measurement
    {
        public enum DistanceUnit { Millimeter, Inch };
    }

    /// <summary>
    /// Millimetres per second.
    /// </summary>
    public class VelocityMeasurement : Measurement
    {
    }

    /// <summary>
    /// Millimetres per second squared.
    /// </summary>
    public class AccelerationMeasurement : Measurement
    {
    }

    /// <summary>
    /// Seconds.
    /// </summary>
    public class TimeMeasurement : Measurement
    {
    }

    public class UserTimeMeasurement : Measurement
    {
        public UserTimeMeasurement()
        {
        }

        public UserTimeMeasurement(TimeMeasurement value) : base(value)
        {
        }
    }

    /// <summary>
    /// Amperes.
    /// </summary>
    public class CurrentMeasurement : Measurement
    {
        public CurrentMeasurement()
        {
        }

        public CurrentMeasurement(CurrentMeasurement value) : base(value)
        {
        }
    }

    public class UserCurrentMeasurement : Measurement
    {
    }

    /// <summary>
    /// Revolutions.
    /// </summary>
    public class UserAngularMeasurement : Measurement
    {
        public UserAngularMeasurement()
        {
        }

        public UserAngularMeasurement(UserAngularMeasurement value) : base(value)
        {
            DecimalPlaces = value.DecimalPlaces;
        }

        public int DecimalPlaces { get; set; }
    }

    public class PercentMeasurement : Measurement
    {
        public PercentMeasurement()
        {
        }

        public PercentMeasurement(PercentMeasurement value) : base(value)
        {
            DecimalPlaces = value.DecimalPlaces;
        }

        public int DecimalPlaces { get; set; }
    }

    /// <summary>
    /// Ohms.
    /// </summary>
    public class ResistanceMeasurement : Measurement
    {
        public ResistanceMeasurement()
        {
        }

        public ResistanceMeasurement(ResistanceMeasurement value) : base(value)
        {
        }
    }

    /// <summary>
    /// Millihenries.
    /// </summary>
    public class InductanceMeasurement : Measurement
    {
        public InductanceMeasurement()
        {
        }

        public InductanceMeasurement(InductanceMeasurement value) : base(value)
        {
        }
    }

    /// <summary>
    /// Kilogram square centimetres.
    /// </summary>
    public class InertiaMeasurement : Measurement
    {
        public InertiaMeasurement()
        {
        }

        public InertiaMeasurement(InertiaMeasurement value) : base(value)
        {
        }
    }

    /// <summary>
    /// Newton metres.
    /// </summary>
    public class TorqueMeasurement : Measurement
    {
        public TorqueMeasurement()
        {
        }

        public TorqueMeasurement(TorqueMeasurement value) : base(value)
        {
        }
    }

    /// <summary>
    /// Revolutions per minute.
    /// </summary>
    public class AngularVelocityMeasurement : Measurement
    {
        public AngularVelocityMeasurement()
        {
        }

        public AngularVelocityMeasurement(AngularVelocityMeasurement value) : base(value)
        {
        }
    }

    #endregion
}
