/*
 * Checks how configuration moves between the model objects and the drive parameters reachable
 * through acs. It covers full and change-only sends, reads, flash storage, factory defaults, IO
 * mapping with mode-select inputs, fault settings and motor data. Reads are checked by serializing
 * the sent and the read objects with Xml and comparing the strings, so every serialized property
 * must round-trip. Several tests set drive parameters directly through acs between a send and a
 * read. This shows which values come from the drive and which come from the model or the catalogs.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using ACSCommLink;
using Fenlenex.Model1;
using Xunit;
using DigitalInputConfiguration = ACSCommLink.ACSCommAPI.DigitalInputConfiguration;
using DigitalOutputConfiguration = ACSCommLink.ACSCommAPI.DigitalOutputConfiguration;

namespace Fenlenex.Model1.Tests
{
    public class DriveSettingsTests : AssemblyTestBase
    {
        /// <summary>
        /// XmlSerializer turns the whole object into one string, so a single string compare checks
        /// every serialized property. T must be serializable by XmlSerializer.
        /// </summary>
        private static string Xml<T>(T value)
        {
            StringWriter writer = new StringWriter();
            new XmlSerializer(typeof(T)).Serialize(writer, value);
            return writer.ToString();
        }

        #region send and read

        [Fact]
        public void SendSettingsToDriveSendsTheWholeConfigurationThenOnlyChanges()
        {
            assembly.Drive.Name = "Axis 1";
            assembly.MotorReverse = true;
            MotionLimits limits = assembly.Drive.SafetyAndMotionSettings.MotionLimits;
            limits.MaximumVelocity.Value = 80;
            assembly.Drive.ModeSetupRecordList.modeSetupRecords[15].Velocity.Value = 12;

            // The first send writes the whole configuration: screw, turns per inch, stroke, motor
            // option, direction, limits, name, home velocity and stored move 16, which is record
            // index 15.
            assembly.SendSettingsToDrive();

            Assert.Equal(0, acs.OEN.Get().ResponseValueLong());
            Assert.Equal("SN05", acs.SSNL.Get().ResponseValueString());
            Assert.Equal(5m, acs.ATPI.Get().ResponseValueDecimal());
            Assert.Equal("DISTANCE", acs.SUNIT.Get().ResponseValueString());
            Assert.Equal(152.4m, acs.ASTRK.Get().ResponseValueDecimal());
            Assert.Equal("AMS1B1A1", acs.SMOPT.Get().ResponseValueString());
            Assert.True(acs.REVDIR.Get().ResponseValueBool());
            Assert.Equal(1200, acs.MRPM.Get().ResponseValueLong());
            Assert.Equal(2.8m, acs.MCURR.Get().ResponseValueDecimal());
            Assert.Equal("Axis 1", acs.DRVNAME.Get().ResponseValueString());
            Assert.Equal(12.7m, acs.HVELS.Get().ResponseValueDecimal());
            Assert.Equal(80m, acs.XVEL.Get().ResponseValueDecimal());
            Assert.Equal(assembly.Drive.SafetyAndMotionSettings.PositiveNegativeLimits.SWNegativeLimit.SystemValue, acs.XSWN.Get().ResponseValueDecimal());
            Assert.Equal(12m, acs.iVEL.Get(16).ResponseValueDecimal());

            // XVEL is changed on the drive only. The next send leaves it at 1 because
            // MaximumVelocity did not change in the model, and only after the model moves to 90 is
            // XVEL written again.
            acs.XVEL.Set(1m);
            assembly.SendSettingsToDrive();
            Assert.Equal(1m, acs.XVEL.Get().ResponseValueDecimal());
            limits.MaximumVelocity.Value = 90;
            assembly.SendSettingsToDrive();
            Assert.Equal(90m, acs.XVEL.Get().ResponseValueDecimal());
        }

        [Fact]
        public void SettingsReadBackFromTheDriveEqualThoseSent()
        {
            assembly.Drive.FaultSettings.PositionErrorFaultEnabled = true;
            assembly.Drive.HomeSettings.Offset.Value = 2.5m;
            assembly.SendSettingsToDrive();
            // Reading from the drive fills the serial number (IMD-0001 here). It is therefore
            // cleared on both sides before the XML compare.
            assembly.Drive.SerialNumber = null;
            string sentDrive = Xml(assembly.Drive);
            string sentMotor = Xml(assembly.Motor);

            assembly.Drive.ReadSettingsFromDrive();
            Assert.Equal("IMD-0001", assembly.Drive.SerialNumber);
            assembly.Drive.SerialNumber = null;
            Assert.Equal(sentDrive, Xml(assembly.Drive));
            // A fresh MotorStepper read from the drive must serialize the same as the motor that
            // was sent, MotorType included.
            MotorStepper motor = new MotorStepper();
            motor.ReadSettingsFromDrive();
            Assert.Equal(sentMotor, Xml(motor));
            Assert.Equal(assembly.Motor.MotorType, motor.MotorType);
        }

        [Fact]
        public void ActuatorSettingsReadTheMotorFromTheCatalogElseFromTheDrive()
        {
            // 900 rpm is sent, then local turns per inch and stroke are spoiled. The read restores
            // 5 and 152.4 from the drive, but MaxRPM comes from the catalog entry for AMS1B1A1
            // (1200), not from the drive.
            assembly.Motor.MaxRPM.Value = 900;
            assembly.SendSettingsToDrive();
            assembly.FenlenexActuator.TurnsPerInch = 2;
            assembly.FenlenexActuator.Stroke.Value = 1;

            assembly.ReadActuatorSettingsFromDrive();
            Assert.Equal(5m, assembly.FenlenexActuator.TurnsPerInch);
            Assert.Equal(152.4m, assembly.FenlenexActuator.Stroke.Value);
            Assert.Equal(1200m, assembly.Motor.MaxRPM.Value);

            assembly.Motor.MaxRPM.Value = 900;
            // With a motor option the catalog does not hold, the motor is read from the drive
            // instead. That gives 900 rpm, with the model still AMS1B1A1.
            assembly.FenlenexActuator.MotorOption = "CUSTOM";
            assembly.SendSettingsToDrive();
            assembly.ReadActuatorSettingsFromDrive();
            Assert.Equal(900m, assembly.Motor.MaxRPM.Value);
            Assert.Equal("AMS1B1A1", assembly.Motor.MotorModel);

            assembly.FenlenexActuator.MotorOption = "AMS1B1A1";
            // With the Other actuator configured, MaxRPM also comes from the drive (800). The
            // stroke is set to 152.4 mm to match the earlier sends.
            assembly.ConfiguredActuatorType = DriveActuatorMotorAssembly.ActuatorType.Other;
            assembly.SetStrokeInMM(152.4m);
            assembly.Motor.MaxRPM.Value = 800;
            assembly.SendSettingsToDrive();
            assembly.ReadActuatorSettingsFromDrive();
            Assert.Equal(800m, assembly.Motor.MaxRPM.Value);
        }

        [Fact]
        public void FlashKeepsTheParametersThroughFactoryDefaults()
        {
            assembly.Drive.Name = "Flashed";
            assembly.SendSettingsToDrive();
            // Flash keeps what was sent. Factory defaults clear the name to empty and the stroke
            // to 0, and reading flash restores both.
            assembly.Drive.WriteParametersToFlash();

            assembly.Drive.RestoreFactoryDefaults();
            Assert.Equal("", acs.DRVNAME.Get().ResponseValueString());
            Assert.Equal(0m, acs.ASTRK.Get().ResponseValueDecimal());

            assembly.Drive.ReadParametersFromFlash();
            Assert.Equal("Flashed", acs.DRVNAME.Get().ResponseValueString());
            Assert.Equal(152.4m, acs.ASTRK.Get().ResponseValueDecimal());
        }

        #endregion

        #region IO and faults

        [Fact]
        public void IOConfigurationNarrowsModeSelectAndSendsOnlyChanges()
        {
            IOConfiguration io = assembly.Drive.IOConfiguration;
            // Inputs 7 and 8 carrying ModeSel1 and ModeSel0 give 16 stored moves. The unmapped
            // lists return the settings not assigned to any input or output, NotUsed among them.
            io.DigIn7 = DigitalInputConfiguration.ModeSel1;
            io.DigIn8 = DigitalInputConfiguration.ModeSel0;
            io.DigIn3 = DigitalInputConfiguration.Jog;
            io.DigOut4 = DigitalOutputConfiguration.ServoCmdStatus;
            Assert.Equal(new[] { DigitalInputConfiguration.NotUsed, DigitalInputConfiguration.AbortHome, DigitalInputConfiguration.GearingMode, DigitalInputConfiguration.Home }, io.UnmappedInputConfigSettings());
            Assert.Equal(new[] { DigitalOutputConfiguration.NotUsed }, io.UnmappedOutputConfigSettings());
            io.SendSettingsToDrive();
            Assert.Equal((long)DigitalInputConfiguration.ModeSel0, acs.DIEIGHT.Get().ResponseValueLong());

            // Input 3 is cleared on the drive only, and the next send leaves it alone since DigIn3
            // did not change in the model. The read then gives NotUsed, so 0 on the drive maps to
            // NotUsed.
            acs.DITHREE.Set(0L);
            io.SendSettingsToDrive();
            io.ReadSettingsFromDrive();
            Assert.Equal(DigitalInputConfiguration.NotUsed, io.DigIn3);
            Assert.Equal(IOConfiguration.ModeSelectType.MS_16Moves, io.ModeSelectConfiguration);

            // Narrowing to 8 moves frees input 8 and keeps ModeSel1 on input 7. Narrowing to 4
            // moves frees input 7 as well.
            io.ModeSelectConfiguration = IOConfiguration.ModeSelectType.MS_08Moves;
            Assert.Equal(DigitalInputConfiguration.NotUsed, io.DigIn8);
            Assert.Equal(DigitalInputConfiguration.ModeSel1, io.DigIn7);
            io.ModeSelectConfiguration = IOConfiguration.ModeSelectType.MS_04Moves;
            Assert.Equal(DigitalInputConfiguration.NotUsed, io.DigIn7);
            io.DigOut4 = DigitalOutputConfiguration.NotUsed;
            io.SendSettingsToDrive();
            io.ReadSettingsFromDrive();
            Assert.Equal(IOConfiguration.ModeSelectType.MS_04Moves, io.ModeSelectConfiguration);
            Assert.Equal(0, acs.DISEVEN.Get().ResponseValueLong());
        }

        [Fact]
        public void ImpossibleInputMapsReadFromTheDriveThrow()
        {
            // A fresh IOConfiguration reads mode-select placements that the test expects to be
            // rejected, each with ApplicationException. Both inputs end at 0 so later reads see no
            // mode select.
            IOConfiguration io = new IOConfiguration();
            acs.DIEIGHT.Set((long)DigitalInputConfiguration.ModeSel0);
            Assert.Throws<ApplicationException>(() => io.ReadSettingsFromDrive());
            acs.DIEIGHT.Set((long)DigitalInputConfiguration.ModeSel1);
            Assert.Throws<ApplicationException>(() => io.ReadSettingsFromDrive());
            acs.DIEIGHT.Set(0L);
            acs.DISEVEN.Set((long)DigitalInputConfiguration.ModeSel0);
            Assert.Throws<ApplicationException>(() => io.ReadSettingsFromDrive());
            acs.DISEVEN.Set(0L);
        }

        [Fact]
        public void FaultSettingsReadBackAsSent()
        {
            // A mix of enabled flags and DisableMotor actions, so the read must restore each of
            // them.
            FaultSettings sent = new FaultSettings
            {
                PositiveLimitSwitchFaultEnabled = true,
                NegativeLimitSwitchFaultAction = FaultSettings.FaultAction.DisableMotor,
                PositionErrorFaultEnabled = true,
                EStopFaultAction = FaultSettings.FaultAction.DisableMotor,
            };
            sent.SendSettingsToDrive();

            FaultSettings read = new FaultSettings();
            read.ReadSettingsFromDrive();
            Assert.Equal(Xml(sent), Xml(read));
            // The E-stop action DisableMotor reaches the drive as 1 in ESAC.
            Assert.Equal(1, acs.ESAC.Get().ResponseValueLong());
            assembly.Drive.FaultSettings.SendSettingsToDrive();
        }

        #endregion

        #region motor data

        [Fact]
        public void MotorDataGivesStepsAndEncoderCounts()
        {
            // 0.9 degrees per step gives 360 / 0.9 = 400 steps per revolution. 500 encoder lines
            // give 2000 counts, four per line, and a servo with 1000 lines gives 4000.
            MotorStepper motor = new MotorStepper { DegreesPerStep = 0.9m, EncoderLinesPerRev = 500 };
            Assert.Equal(400m, motor.StepsPerRev);
            Assert.Equal(2000m, motor.EncoderCountsPerRev);
            // The copy constructor gives the copy its own measurement objects: Resistance set on
            // the copy leaves the source at 0, while the step count carries over.
            MotorStepper copy = new MotorStepper(motor);
            copy.Resistance.Value = 3;
            Assert.Equal(0m, motor.Resistance.Value);
            Assert.Equal(400m, copy.StepsPerRev);
            Assert.Equal(4000m, new MotorServo { EncoderLinesPerRev = 1000 }.EncoderCountsPerRev);
        }

        #endregion
    }
}
