using System;
using System.IO;
using System.Runtime.CompilerServices;
using ACSCommLink;
using Fenlenex.Model1;
using Fenlenex.Units;
using Xunit;

// The tests share the singletons, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Fenlenex.Model1.Tests
{
    /// <summary>
    /// Puts the shared assembly in the caller's configuration before each test: ERD size 10, SN05
    /// screw (5 turns per inch), motor AMS1B1A1 (1200 RPM), its catalog stroke, millimetres, homing
    /// to a hard stop in the negative direction.
    /// </summary>
    public abstract class AssemblyTestBase
    {
        protected readonly ACSCommAPI acs = ACSCommAPI.Instance;
        protected readonly DriveActuatorMotorAssembly assembly;

        /// <summary>
        /// The user's catalogs go to a new folder of each run, never to the user's own data folder.
        /// </summary>
        [ModuleInitializer]
        internal static void UseTemporaryDataFolder()
        {
            System.Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "fenlenex-tests-" + Guid.NewGuid().ToString("N")));
        }

        protected AssemblyTestBase()
        {
            DistanceConversion.UserUnit = DistanceMeasurement.DistanceUnit.Millimeter;
            assembly = DriveActuatorMotorAssembly.Instance;
            assembly.ConfiguredActuatorType = DriveActuatorMotorAssembly.ActuatorType.Fenlenex;
            assembly.Drive.HomeSettings.Method = HomeMethod.HomeToHardStop;
            assembly.Drive.HomeSettings.Direction = HomeDirection.HomeDirectionNegative;
            assembly.Drive.HomeSettings.Offset.Value = 0;

            FenlenexActuatorModelSizeCatalogEntry entry = FenlenexActuatorCatalog.Instance.Get("ERD", "10");
            FenlenexActuator actuator = assembly.FenlenexActuator;
            actuator.ModelName = entry.ModelName;
            actuator.Size = entry.Size;
            actuator.NutScrewConfiguration = "SN05";
            actuator.TurnsPerInch = entry.SupportedNutScrewConfigurations.Find(n => n.Name == "SN05").TurnsPerInch;
            actuator.MotorMount = "LMI";
            actuator.MotorOption = "AMS1B1A1";
            assembly.Motor = FenlenexStepperMotorCatalog.Instance.Get("AMS1B1A1");
            assembly.SetStrokeInMM(entry.Stroke.Value);
            assembly.UpdateAndEnforceRangeOfMotion();
            assembly.UpdateSafetySettings();
        }

        protected decimal DrivePosition()
        {
            return acs.CPOS.Get().ResponseValueDecimal();
        }
    }
}
