/*
 * Describes a stepper motor's electrical, mechanical and encoder data and transfers it to and from
 * the drive as single, unindexed parameters. The constructors either set defaults or deep-copy
 * another motor. StepsPerRev and EncoderCountsPerRev derive their values from the stored ones.
 * SendSettingsToDrive and ReadSettingsFromDrive move the same fields in the same order.
 */
using System;
using System.Xml.Serialization;
using Fenlenex.Units;
using ACSCommLink;

namespace Fenlenex.Model1
{
    public class MotorStepper : DriveIO
    {
        ACSCommAPI.MotorTypeEnum MotorType_;
        CurrentMeasurement MaxContinuousCurrent_;
        public PercentMeasurement MaxHoldingCurrentPercent_;

        public MotorStepper()
        {
            MotorType = ACSCommAPI.MotorTypeEnum.Rotary;
            MotorModel = "";
            Description = "";
            DegreesPerStep = 1;
            Resistance = new ResistanceMeasurement();
            Inductance = new InductanceMeasurement();
            Inertia = new InertiaMeasurement();
            MaxRPM = new AngularVelocityMeasurement();
            MaxContinuousCurrent = new CurrentMeasurement();
            // The Min of 1.0 given here is replaced with 0.1 by the property setter, which sets
            // that minimum on every object assigned.
            MaxHoldingCurrentPercent = new PercentMeasurement() { Min = 1.0m };
            MaxTorque = new TorqueMeasurement();
            HasEncoder = false;
            EncoderLinesPerRev = 1;
        }

        public MotorStepper(MotorStepper motor)
        {
            MotorType = motor.MotorType;
            MotorModel = motor.MotorModel;
            Description = motor.Description;
            DegreesPerStep = motor.DegreesPerStep;
            Resistance = new ResistanceMeasurement(motor.Resistance);
            Inductance = new InductanceMeasurement(motor.Inductance);
            Inertia = new InertiaMeasurement(motor.Inertia);
            MaxRPM = new AngularVelocityMeasurement(motor.MaxRPM);
            MaxContinuousCurrent = new CurrentMeasurement(motor.MaxContinuousCurrent);
            MaxHoldingCurrentPercent = new PercentMeasurement(motor.MaxHoldingCurrentPercent);
            MaxTorque = new TorqueMeasurement(motor.MaxTorque);
            HasEncoder = motor.HasEncoder;
            EncoderLinesPerRev = motor.EncoderLinesPerRev;
        }

        #region Properties
        /// <summary>
        /// Not written to XML, so a deserialized motor keeps the Rotary default from the
        /// constructor until ReadSettingsFromDrive sets it.
        /// </summary>
        [XmlIgnore]
        public ACSCommAPI.MotorTypeEnum MotorType
        {
            get { return MotorType_; }
            set { MotorType_ = value; }
        }
        public string MotorModel { get; set; }
        public string Description { get; set; }
        public decimal DegreesPerStep { get; set; }
        public decimal StepsPerRev
        {
            // Rounds to the nearest whole step count using Math.Round's default banker's rounding,
            // so 1.8 degrees gives 200 and 0.9 gives 400. A DegreesPerStep of zero throws
            // DivideByZeroException.
            get { return Math.Round(360.0m / DegreesPerStep); }
        }
        public ResistanceMeasurement Resistance { get; set; }
        public InductanceMeasurement Inductance { get; set; }
        public InertiaMeasurement Inertia { get; set; }
        public AngularVelocityMeasurement MaxRPM { get; set; }
        public CurrentMeasurement MaxContinuousCurrent
        {
            get { return MaxContinuousCurrent_; }
            set { MaxContinuousCurrent_ = value; }
        }
        public PercentMeasurement MaxHoldingCurrentPercent
        {
            get { return MaxHoldingCurrentPercent_; }
            // Forces Min to 0.1 on whatever object is assigned, so assigning null throws
            // NullReferenceException.
            set
            {
                MaxHoldingCurrentPercent_ = value;
                MaxHoldingCurrentPercent_.Min = 0.1m;
            }
        }
        public TorqueMeasurement MaxTorque { get; set; }
        public bool HasEncoder { get; set; }
        public decimal EncoderLinesPerRev { get; set; }
        public decimal EncoderCountsPerRev
        {
            // Four counts per line, so 1000 lines give 4000 counts per revolution.
            get { return EncoderLinesPerRev * 4; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Sends each value in the order below with no error handling here, so a failure throws out
        /// and the values after it are not sent.
        /// </summary>
        public void SendSettingsToDrive()
        {
            SendDriveValue(ACSCommAPI.Instance.OMEN, (long)MotorType);
            SendDriveValue(ACSCommAPI.Instance.SMTYPE, MotorModel);
            SendDriveValue(ACSCommAPI.Instance.SMDESC, Description);
            SendDriveValue(ACSCommAPI.Instance.MDEG, DegreesPerStep);
            SendDriveValue(ACSCommAPI.Instance.MRES, Resistance);
            SendDriveValue(ACSCommAPI.Instance.MIND, Inductance);
            SendDriveValue(ACSCommAPI.Instance.INERT, Inertia);
            // The RPM goes out as a whole number; the cast drops any fraction, so 1500.7 is sent
            // as 1500.
            SendDriveValue(ACSCommAPI.Instance.MRPM, (long)MaxRPM.Value);
            // Cleared only after the send returns, so the measurement then counts as matching the
            // drive.
            MaxRPM.IsModified = false;
            SendDriveValue(ACSCommAPI.Instance.MCURR, MaxContinuousCurrent);
            SendDriveValue(ACSCommAPI.Instance.XMHC, MaxHoldingCurrentPercent);
            SendDriveValue(ACSCommAPI.Instance.XMTRQ, MaxTorque);
            SendDriveValue(ACSCommAPI.Instance.ENCP, HasEncoder);
            // The cast drops any fraction of the line count.
            SendDriveValue(ACSCommAPI.Instance.ENCRES, (long)EncoderLinesPerRev);

        }
        public void ReadSettingsFromDrive()
        {
            // The drive returns the motor type as a number, which Enum.Parse maps onto
            // MotorTypeEnum through its string form.
            MotorType = (ACSCommAPI.MotorTypeEnum)Enum.Parse(typeof(ACSCommAPI.MotorTypeEnum), ACSCommAPI.Instance.OMEN.Get().ResponseValueLong().ToString());
            MotorModel = ACSCommAPI.Instance.SMTYPE.Get().ResponseValueString();
            Description = ACSCommAPI.Instance.SMDESC.Get().ResponseValueString();
            // If the drive returns zero here, StepsPerRev throws until a nonzero value is set.
            DegreesPerStep = ACSCommAPI.Instance.MDEG.Get().ResponseValueDecimal();
            ReadDriveValue(Resistance, ACSCommAPI.Instance.MRES);
            ReadDriveValue(Inductance, ACSCommAPI.Instance.MIND);
            ReadDriveValue(Inertia, ACSCommAPI.Instance.INERT);
            // Read as a whole number and marked unchanged, matching how SendSettingsToDrive writes
            // it.
            MaxRPM.Value = ACSCommAPI.Instance.MRPM.Get().ResponseValueLong();
            MaxRPM.IsModified = false;
            ReadDriveValue(MaxContinuousCurrent, ACSCommAPI.Instance.MCURR);
            ReadDriveValue(MaxHoldingCurrentPercent, ACSCommAPI.Instance.XMHC);
            ReadDriveValue(MaxTorque, ACSCommAPI.Instance.XMTRQ);
            HasEncoder = ACSCommAPI.Instance.ENCP.Get().ResponseValueBool();
            EncoderLinesPerRev =ACSCommAPI.Instance.ENCRES.Get().ResponseValueLong();

        }
        #endregion
    }
}
