/*
 * Checks DriveActuatorMotorAssembly through the assembly field and the drive parameters reachable
 * through acs, both supplied by AssemblyTestBase. Tests change stroke, home settings, actuator
 * type and the user unit, then check range of motion, software limits, motion and current
 * ceilings, and what a saved file restores. Where a test changes home settings or actuator ratios,
 * it calls UpdateRangeOfMotion or UpdateSafetySettings before asserting on the derived values.
 * Many expected figures are whole inches in millimetres: 152.4 is 6 in, 101.6 is 4 in and 12.7 is
 * 0.5 in.
 */
using System;
using System.IO;
using System.Linq;
using Fenlenex.Model1;
using Fenlenex.Units;
using Xunit;

namespace Fenlenex.Model1.Tests
{
    public class AssemblyTests : AssemblyTestBase
    {
        #region default configuration

        [Fact]
        public void InstanceBuildsTheWholeConfigurationOnce()
        {
            // Instance returns the very object the test holds. The remaining asserts show it
            // arrives with every sub-configuration built and with 16 mode setup records numbered 1
            // to 16.
            Assert.Same(assembly, DriveActuatorMotorAssembly.Instance);
            Assert.NotNull(assembly.OtherActuator);
            Assert.NotNull(assembly.Drive.IOConfiguration);
            Assert.NotNull(assembly.Drive.FaultSettings);
            Assert.NotNull(assembly.Drive.SafetyAndMotionSettings.PositiveNegativeLimits);
            Assert.NotNull(assembly.Drive.MotionSequencer);
            // 12.7 and 254 are 0.5 in and 10 in expressed in millimetres.
            Assert.Equal(12.7m, assembly.Drive.HomeSettings.VelocityToStopOrLimit.SystemValue);
            Assert.Equal(254m, assembly.MotionManager.JogAcceleration.SystemValue);
            Assert.Equal(Enumerable.Range(1, 16).Select(n => (uint)n), assembly.Drive.ModeSetupRecordList.modeSetupRecords.Select(r => r.Num));
        }

        #endregion

        #region stroke and range of motion

        /// <summary>
        /// Min and Max are read in the current user unit, so the inch test passes inch bounds here.
        /// </summary>
        private void AssertRange(decimal min, decimal max)
        {
            Assert.Equal(min, assembly.RangeOfMotion.Min);
            Assert.Equal(max, assembly.RangeOfMotion.Max);
        }

        [Fact]
        public void StrokeSetsTheRangeOfMotionAndClampsTheLimits()
        {
            // With default home settings, a 100 mm stroke gives a range of -100 to 0. The software
            // limits, the negative zone limit and the incremental move ceiling are all set from
            // that range.
            assembly.SetStrokeInMM(100);

            Assert.Equal(100m, assembly.Stroke.Value);
            AssertRange(-100, 0);
            PositiveNegativeLimits limits = assembly.Drive.SafetyAndMotionSettings.PositiveNegativeLimits;
            Assert.Equal(-100m, limits.SWNegativeLimit.Value);
            Assert.Equal(-100m, limits.ZoneNegativeLimit.Min);
            Assert.Equal(0m, limits.SWPositiveLimit.Value);
            Assert.Equal(100m, assembly.MotionManager.IncrementalMoveDelta.Max);

            // Each home change is followed by UpdateRangeOfMotion. A 10 mm offset shifts the range
            // to -90..10, and a positive home direction mirrors it to -10..90. Homing to a limit
            // widens it to -stroke..+stroke.
            assembly.Drive.HomeSettings.Offset.Value = 10;
            assembly.UpdateRangeOfMotion();
            AssertRange(-90, 10);
            assembly.Drive.HomeSettings.Direction = HomeDirection.HomeDirectionPositive;
            assembly.UpdateRangeOfMotion();
            AssertRange(-10, 90);
            assembly.Drive.HomeSettings.Method = HomeMethod.HomeToLimit;
            assembly.UpdateRangeOfMotion();
            AssertRange(-100, 100);

            // Pushes both software limits out to the current range ends, -100 and 100.
            assembly.setPositionLimitsToExtremeValues();
            Assert.Equal(-100m, limits.SWNegativeLimit.Value);
            Assert.Equal(100m, limits.SWPositiveLimit.Value);
        }

        [Fact]
        public void ZeroStrokeLeavesTheRangeOfMotionAlone()
        {
            // The zero stroke is stored, but the range keeps the 152.4 mm (6 in) default.
            assembly.SetStrokeInMM(0);

            Assert.Equal(0m, assembly.Stroke.Value);
            AssertRange(-152.4m, 0);
        }

        [Fact]
        public void StrokeInInchesKeepsEachActuatorInItsOwnUnits()
        {
            // In inch mode the Fenlenex actuator's Stroke.Value still reads millimetres. The other
            // actuator's stroke is therefore checked through SystemValue, and range bounds read
            // back in inches.
            DistanceConversion.UserUnit = DistanceMeasurement.DistanceUnit.Inch;

            // 4 in × 25.4 = 101.6 mm.
            assembly.SetStrokeInUserUnits(4);
            Assert.Equal(101.6m, assembly.FenlenexActuator.Stroke.Value);
            AssertRange(-4, 0);

            assembly.ConfiguredActuatorType = DriveActuatorMotorAssembly.ActuatorType.Other;
            // Assigning Stroke directly with the Other type also converts 4 in to 101.6 mm. It
            // sets the lower bound of the software negative limit to -4 in as well.
            assembly.Stroke = new UserDistanceMeasurement { Value = 4 };
            Assert.Equal(101.6m, assembly.OtherActuator.Stroke.SystemValue);
            AssertRange(-4, 0);
            Assert.Equal(-4m, assembly.Drive.SafetyAndMotionSettings.PositiveNegativeLimits.SWNegativeLimit.Min);

            // SetStrokeInMM takes millimetres whatever the user unit is. SystemMin is rounded to
            // 20 places so that a tiny decimal residue from converting through inches cannot fail
            // the compare.
            assembly.SetStrokeInMM(4);
            Assert.Equal(4m, assembly.OtherActuator.Stroke.SystemValue);
            Assert.Equal(-4m, Math.Round(assembly.RangeOfMotion.SystemMin, 20));
        }

        [Fact]
        public void StrokeInUserUnitsComparesWithTheConfiguredActuator()
        {
            // The Other actuator holds 50 mm while the Fenlenex actuator is given 100 directly.
            // SetStrokeInUserUnits(100) compares with the configured actuator's 50, so the
            // Fenlenex 100 does not make it skip the update.
            assembly.ConfiguredActuatorType = DriveActuatorMotorAssembly.ActuatorType.Other;
            assembly.SetStrokeInMM(50);
            assembly.FenlenexActuator.Stroke.Value = 100;

            assembly.SetStrokeInUserUnits(100);

            Assert.Equal(100m, assembly.OtherActuator.Stroke.SystemValue);
            AssertRange(-100, 0);
        }

        #endregion

        #region safety settings

        [Fact]
        public void SafetySettingsFollowTheMotorAndScrew()
        {
            MotionLimits motion = assembly.Drive.SafetyAndMotionSettings.MotionLimits;
            CurrentLimits current = assembly.Drive.SafetyAndMotionSettings.CurrentLimits;

            // The defaults are the SN05 screw at 5 turns per inch and a 1200 rpm motor. 1200 rpm
            // is 20 rev/s, and 20 / 5 = 4 in/s = 101.6 mm/s, which becomes the velocity ceiling.
            // The accel and decel ceilings are forty times that.
            Assert.Equal(5m, assembly.TurnsPerInch());
            Assert.Equal(101.6m, assembly.TheoreticalMaxVelocitySIUnits());
            Assert.Equal(101.6m, motion.MaximumVelocity.Max);
            Assert.Equal(4064m, motion.MaximumAccel.Max);
            Assert.Equal(4064m, motion.MaximumDecel.Max);
            // The current ceiling is 2.8 and the floor is 0.28, one tenth of it. Holding current
            // defaults to its own ceiling of 50.
            Assert.Equal(2.8m, current.CurrentLimit.Max);
            Assert.Equal(0.28m, current.CurrentLimit.Min);
            Assert.Equal(50m, current.HoldingCurrent.Max);
            Assert.Equal(50m, current.HoldingCurrent.Value);

            // A ratio of 5 mm per revolution gives 0.2 turns per mm, and 20 rev/s / 0.2 = 100
            // mm/s.
            assembly.ConfiguredActuatorType = DriveActuatorMotorAssembly.ActuatorType.Other;
            assembly.OtherActuator.RatioDistance.Value = 5;
            assembly.OtherActuator.RatioRevolutions.Value = 1;
            assembly.UpdateSafetySettings();
            Assert.Equal(0.2m, assembly.TurnsPerMM);
            Assert.Equal(100m, motion.MaximumVelocity.Max);

            // A zero ratio distance gives a theoretical velocity of 0, yet the ceiling stays at
            // the previous 100 rather than dropping.
            assembly.OtherActuator.RatioDistance.Value = 0;
            assembly.UpdateSafetySettings();
            Assert.Equal(0m, assembly.TheoreticalMaxVelocitySIUnits());
            Assert.Equal(100m, motion.MaximumVelocity.Max);

            // ForceToMaximum moves velocity to its 100 ceiling, and moves accel and decel to 3000.
            motion.ForceToMaximum();
            Assert.Equal(100m, motion.MaximumVelocity.Value);
            Assert.Equal(3000m, motion.MaximumAccel.Value);
            Assert.Equal(3000m, motion.MaximumDecel.Value);
        }

        #endregion

        #region save and load

        [Fact]
        public void SavedConfigurationLoadsInOtherUnitsAndReachesTheDrive()
        {
            // A fresh file name per run keeps repeated or parallel runs apart. The file is deleted
            // right after loading.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            assembly.Drive.Name = "Saved axis";
            assembly.MotionManager.RequestedVelocity.Value = 30;
            assembly.Drive.ModeSetupRecordList.modeSetupRecords[1].Distance.Value = -20;
            // Saving in inches and loading in millimetres shows the file does not depend on the
            // unit at save time: the stroke comes back as 152.4 mm.
            DistanceConversion.UserUnit = DistanceMeasurement.DistanceUnit.Inch;
            assembly.Serialize(file);
            DistanceConversion.UserUnit = DistanceMeasurement.DistanceUnit.Millimeter;
            // The drive's name and stored position 2 are changed after saving. The final asserts
            // then prove SendSettingsToDrive writes the loaded values over them. Record index 1 is
            // position 2 on the drive.
            acs.DRVNAME.Set("Changed on the drive");
            acs.iPOS.Set(2, 0m);

            assembly.Deserialize(file);
            File.Delete(file);
            // Deserialize replaces Instance with a new assembly, while the test's assembly field
            // still refers to the old one.
            DriveActuatorMotorAssembly loaded = DriveActuatorMotorAssembly.Instance;

            Assert.NotSame(assembly, loaded);
            Assert.Equal(30m, loaded.MotionManager.RequestedVelocity.Value);
            Assert.Equal(152.4m, loaded.Stroke.Value);
            Assert.Equal("AMS1B1A1", loaded.Motor.MotorModel);
            Assert.Equal(16u, loaded.Drive.ModeSetupRecordList.numberOfModeSetupRecords);
            loaded.SendSettingsToDrive();
            Assert.Equal("Saved axis", acs.DRVNAME.Get().ResponseValueString());
            Assert.Equal(-20m, acs.iPOS.Get(2).ResponseValueDecimal());
        }

        #endregion
    }
}
