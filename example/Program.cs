/*
 * Sets up the shared drive, actuator and motor assembly from the actuator and stepper-motor
 * catalogs, applies the catalog stroke and refreshes the safety settings. It then homes the axis,
 * moves it to -50 and prints the stroke, range of motion, maximum velocity and actual position.
 */
using System;
using Fenlenex.Model1;

namespace Fenlenex.Example
{
    /// <summary>
    /// Does a caller's part on the stand-in drive: configures an ERD size 10 actuator from the
    /// shipped catalogs, homes it and moves it to -50 mm.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            DriveActuatorMotorAssembly assembly = DriveActuatorMotorAssembly.Instance;
            FenlenexActuatorModelSizeCatalogEntry entry = FenlenexActuatorCatalog.Instance.Get("ERD", "10");
            NutScrewConfiguration nutScrew = entry.SupportedNutScrewConfigurations.Find(n => n.Name == "SN05");

            assembly.ConfiguredActuatorType = DriveActuatorMotorAssembly.ActuatorType.Fenlenex;
            assembly.FenlenexActuator.ModelName = entry.ModelName;
            assembly.FenlenexActuator.Size = entry.Size;
            assembly.FenlenexActuator.NutScrewConfiguration = nutScrew.Name;
            // The screw's turns per inch come from the same catalog record that was found by name
            // above, so the screw name and its pitch agree.
            assembly.FenlenexActuator.TurnsPerInch = nutScrew.TurnsPerInch;
            assembly.FenlenexActuator.MotorMount = "LMI";
            assembly.FenlenexActuator.MotorOption = "AMS1B1A1";
            // The motor is looked up under the same key that was given as the motor option on the
            // line above.
            assembly.Motor = FenlenexStepperMotorCatalog.Instance.Get("AMS1B1A1");
            assembly.SetStrokeInMM(entry.Stroke.Value);
            assembly.UpdateSafetySettings();

            assembly.GoHome();
            assembly.MotionManager.RequestedPosition.Value = -50;
            assembly.MotionManager.Move();

            // DistanceConversion.UserUnit is not set here, so it keeps its default, Millimeter,
            // which is the enum's first member.
            Console.WriteLine("Stroke: {0} mm", assembly.Stroke.Value);
            Console.WriteLine("Range of motion: {0} to {1} mm", assembly.RangeOfMotion.Min, assembly.RangeOfMotion.Max);
            Console.WriteLine("Maximum velocity: {0} mm/s", assembly.Drive.SafetyAndMotionSettings.MotionLimits.MaximumVelocity.Max);
            Console.WriteLine("Actual position: {0} mm", assembly.MotionManager.ActualPosition.Value);
        }
    }
}
