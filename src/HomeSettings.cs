/*
 * Holds a drive's homing parameters and moves them between this object and the drive through
 * ACSCommAPI. ReadSettingsFromDrive fills each property from its drive parameter, and
 * SendSettingsToDrive writes the same nine parameters back. Method and direction travel as whole
 * numbers, while the measurements go through the DriveIO base helpers.
 */
namespace Fenlenex.Model1
{
    using ACSCommLink;
    using System;
    using Fenlenex.Units;

    public class HomeSettings : DriveIO
    {
        public Fenlenex.Units.UserAccelerationMeasurement Accel { get; set; }

        public bool AutomaticallyHomeOnPowerUp { get; set; }

        public Fenlenex.Units.UserAccelerationMeasurement Decel { get; set; }

        public HomeDirection Direction { get; set; }

        public Fenlenex.Units.PercentMeasurement Force { get; set; }

        public Fenlenex.Units.UserDistanceMeasurement Offset { get; set; }

        public HomeMethod Method { get; set; }

        public Fenlenex.Units.UserVelocityMeasurement VelocityToOffset { get; set; }

        public Fenlenex.Units.UserVelocityMeasurement VelocityToStopOrLimit { get; set; }

        /// <summary>
        /// These defaults apply before anything is read: home to a hard stop in the negative
        /// direction, with no automatic homing at power-up. Every measurement starts as a
        /// default-constructed object, so no property is null.
        /// </summary>
        public HomeSettings()
        {
            this.Method = HomeMethod.HomeToHardStop;
            this.Direction = HomeDirection.HomeDirectionNegative;
            this.VelocityToStopOrLimit = new Fenlenex.Units.UserVelocityMeasurement();
            this.VelocityToOffset = new Fenlenex.Units.UserVelocityMeasurement();
            this.Accel = new Fenlenex.Units.UserAccelerationMeasurement();
            this.Decel = new Fenlenex.Units.UserAccelerationMeasurement();
            this.Offset = new Fenlenex.Units.UserDistanceMeasurement();
            this.Force = new Fenlenex.Units.PercentMeasurement();
            this.AutomaticallyHomeOnPowerUp = false;
        }

        public void ReadSettingsFromDrive()
        {
            // The drive returns a number, and Enum.Parse on its decimal text gives the member with
            // that value. A number with no named member still parses, to an unnamed value, rather
            // than failing.
            this.Method = (HomeMethod)Enum.Parse(typeof(HomeMethod), ACSCommAPI.Instance.HMODE.Get().ResponseValueLong().ToString());
            this.Direction = (HomeDirection)Enum.Parse(typeof(HomeDirection), ACSCommAPI.Instance.HDIR.Get().ResponseValueLong().ToString());
            // The remaining parameters go through the DriveIO base helper, which is handed the
            // existing measurement object for each one.
            base.ReadDriveValue(this.VelocityToStopOrLimit, ACSCommAPI.Instance.HVELS);
            base.ReadDriveValue(this.VelocityToOffset, ACSCommAPI.Instance.HVELO);
            base.ReadDriveValue(this.Accel, ACSCommAPI.Instance.HACC);
            base.ReadDriveValue(this.Decel, ACSCommAPI.Instance.HDEC);
            base.ReadDriveValue(this.Offset, ACSCommAPI.Instance.HOFFS);
            base.ReadDriveValue(this.Force, ACSCommAPI.Instance.HFORCE);
            this.AutomaticallyHomeOnPowerUp = ACSCommAPI.Instance.HAUTO.Get().ResponseValueBool();
        }

        public void SendSettingsToDrive()
        {
            // Enums are cast back to long, the reverse of the parsing on read, so a value read and
            // sent again reaches the drive as the same number.
            base.SendDriveValue(ACSCommAPI.Instance.HMODE, (long)this.Method);
            base.SendDriveValue(ACSCommAPI.Instance.HDIR, (long)this.Direction);
            base.SendDriveValue(ACSCommAPI.Instance.HVELS, this.VelocityToStopOrLimit);
            base.SendDriveValue(ACSCommAPI.Instance.HVELO, this.VelocityToOffset);
            base.SendDriveValue(ACSCommAPI.Instance.HACC, this.Accel);
            base.SendDriveValue(ACSCommAPI.Instance.HDEC, this.Decel);
            base.SendDriveValue(ACSCommAPI.Instance.HOFFS, this.Offset);
            base.SendDriveValue(ACSCommAPI.Instance.HFORCE, this.Force);
            // HAUTO is sent as a bool, matching ResponseValueBool on the read side.
            base.SendDriveValue(ACSCommAPI.Instance.HAUTO, this.AutomaticallyHomeOnPowerUp);
        }
    }
}
