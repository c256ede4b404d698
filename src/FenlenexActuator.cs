/*
 * Holds one actuator's catalog selection and moves it to and from the drive through ACSCommAPI
 * parameters. SendSettingsToDrive writes each field to its parameter through the inherited
 * SendDriveValue helpers. ReadSettingsFromDrive fills the fields back from Get responses, and it
 * reads the stroke into the existing Stroke object instead of replacing it.
 */
using System;
using Fenlenex.Units;
using ACSCommLink;

namespace Fenlenex.Model1
{
    // Represents a Fenlenex actuator instance
    public class FenlenexActuator : DriveIO
    {
        // properties

        // Model name of the actuator
        public string ModelName { get; set; }

        // Size of the actuator
        public string Size { get; set; }

        // Nut/Screw ... catalog naming
        public string NutScrewConfiguration { get; set; }

        // Nut/Screw lead ... in turns per inch
        public decimal TurnsPerInch { get; set; }

        // Units of the stroke. The stroke is represented in the value of the ASTRK parameter.
        public ACSCommAPI.ActuatorStrokeUnits StrokeUnits { get; set; }

        private DistanceMeasurement _Stroke;

        // Maximum travel of the actuator
        public DistanceMeasurement Stroke
        {
            get
            {
                return _Stroke;
            }
            set
            {
                _Stroke = value;
            }
        }

        // Mount type
        public string MotorMount { get; set; }

        // Motor option
        public string MotorOption { get; set; }

        // Motor type
        public ACSCommAPI.MotorTypeEnum MotorType { get; set; }

        /// <summary>
        /// Starts with empty strings, zero lead, the zero value of both enums and a fresh Stroke,
        /// so the null check in SendSettingsToDrive passes on a default-built actuator.
        /// </summary>
        public FenlenexActuator()
        {
            ModelName = "";
            Size = "";
            NutScrewConfiguration = "";
            TurnsPerInch = 0;
            StrokeUnits = 0;
            Stroke = new DistanceMeasurement();
            MotorMount = "";
            MotorOption = "";
            MotorType = 0;
        }

        /// <summary>
        /// Copies each field, but Stroke is a class, so the copy and the source share one
        /// DistanceMeasurement and a change to its value or IsModified shows in both.
        /// </summary>
        public FenlenexActuator(FenlenexActuator val)
        {
            this.ModelName = val.ModelName;
            this.Size = val.Size;
            this.NutScrewConfiguration = val.NutScrewConfiguration;
            this.TurnsPerInch = val.TurnsPerInch;
            this.StrokeUnits = val.StrokeUnits;
            this.Stroke = val.Stroke;
            this.MotorMount = val.MotorMount;
            this.MotorOption = val.MotorOption;
            this.MotorType = val.MotorType;

        }

        // Send the selected drive settings
        public void SendSettingsToDrive()
        {
            // Only Size, NutScrewConfiguration and Stroke are checked; if any of them is null, no
            // parameter is sent.
            if (Size != null && NutScrewConfiguration != null && Stroke != null)
            {
                SendDriveValue(ACSCommAPI.Instance.AMDL, ModelName);
                SendDriveValue(ACSCommAPI.Instance.SSIZE, Size);
                SendDriveValue(ACSCommAPI.Instance.SSNL, NutScrewConfiguration);
                SendDriveValue(ACSCommAPI.Instance.ATPI, TurnsPerInch);
                SendDriveValue(ACSCommAPI.Instance.SUNIT, StrokeUnits.ToString());
                SendDriveValue(ACSCommAPI.Instance.ASTRK, Stroke);
                // Clears the stroke's modified flag right after ASTRK is passed to SendDriveValue,
                // before the motor parameters go out.
                Stroke.IsModified = false;
                SendDriveValue(ACSCommAPI.Instance.SMMOUNT, MotorMount);
                // The motor type goes to OMEN as its underlying number, and ReadSettingsFromDrive
                // turns that number back into the enum.
                SendDriveValue(ACSCommAPI.Instance.OMEN, (long)MotorType);
                SendDriveValue(ACSCommAPI.Instance.SMOPT, MotorOption);
            }
        }

        // Read the selected drive settings
        public void ReadSettingsFromDrive()
        {
            ModelName = ACSCommAPI.Instance.AMDL.Get().ResponseValueString();
            StrokeUnits = ACSCommAPI.ToActuatorStrokeUnits(ACSCommAPI.Instance.SUNIT.Get().ResponseValue(), ACSCommAPI.ActuatorStrokeUnits.DISTANCE);
            Size = ACSCommAPI.Instance.SSIZE.Get().ResponseValueString();
            NutScrewConfiguration = ACSCommAPI.Instance.SSNL.Get().ResponseValueString();
            TurnsPerInch = ACSCommAPI.Instance.ATPI.Get().ResponseValueDecimal();

            // Loads ASTRK into the current Stroke object, so an actuator copied with the copy
            // constructor sees the new stroke too.
            ReadDriveValue(Stroke, ACSCommAPI.Instance.ASTRK);

            MotorMount = ACSCommAPI.Instance.SMMOUNT.Get().ResponseValueString();
            // OMEN's number is turned to text and parsed back; Enum.Parse accepts numeric text, so
            // a number with no named member still becomes a MotorTypeEnum value instead of
            // failing.
            MotorType = (ACSCommAPI.MotorTypeEnum)Enum.Parse(typeof(ACSCommAPI.MotorTypeEnum), ACSCommAPI.Instance.OMEN.Get().ResponseValueLong().ToString()) ;
            MotorOption = ACSCommAPI.Instance.SMOPT.Get().ResponseValueString();
        }
    }
}
