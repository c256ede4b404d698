/*
 * Groups the drive's safety and motion settings. Both directions handle in-position criteria,
 * position error, motion limits, current limits and positive/negative limits in one fixed order.
 */
namespace Fenlenex.Model1
{
    using ACSCommLink;
    using Fenlenex.Units;

    public class SafetyAndMotionSettings : DriveIO
    {
        /// <summary>
        /// Nothing here assigns these four objects, so each must be set before
        /// ReadSettingsFromDrive or SendSettingsToDrive runs.
        /// </summary>
        public InPositionCriteria InPositionCriteria { get; set; }

        public MotionLimits MotionLimits { get; set; }

        public PositiveNegativeLimits PositiveNegativeLimits { get; set; }

        public CurrentLimits CurrentLimits { get; set; }

        public Fenlenex.Units.UserDistanceMeasurement PositionError { get; set; }

        public void ReadSettingsFromDrive()
        {
            this.InPositionCriteria.ReadSettingsFromDrive();
            base.ReadDriveValue(this.PositionError, ACSCommAPI.Instance.XPER);
            this.MotionLimits.ReadSettingsFromDrive();
            this.CurrentLimits.ReadSettingsFromDrive();
            this.PositiveNegativeLimits.ReadSettingsFromDrive();
        }

        public void SendSettingsToDrive()
        {
            this.InPositionCriteria.SendSettingsToDrive();
            base.SendDriveValue(ACSCommAPI.Instance.XPER, this.PositionError);
            this.MotionLimits.SendSettingsToDrive();
            this.CurrentLimits.SendSettingsToDrive();
            this.PositiveNegativeLimits.SendSettingsToDrive();
        }
    }
}
