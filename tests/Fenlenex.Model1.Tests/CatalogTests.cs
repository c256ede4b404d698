/*
 * Checks the Fenlenex actuator and stepper motor catalogs, loaded from the application folder, and
 * the Other actuator and stepper motor catalogs, kept in the data folder. Each catalog is reached
 * through a static Instance that loads on first use. Forget clears the private static _instance
 * field by reflection, so the next Instance reads the file again. Tests cover lookups, copies
 * handed out by Get, unknown keys, saving and reloading, and absent files. Several tests move,
 * delete or rewrite catalog files in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ACSCommLink;
using Fenlenex.Model1;
using Fenlenex.Units;
using Xunit;

namespace Fenlenex.Model1.Tests
{
    public class CatalogTests
    {
        /// <summary>
        /// Drops a lazily loaded catalog, so its next Instance loads the file again.
        /// </summary>
        private static void Forget<T>()
        {
            // T must have a private static field named _instance. Otherwise GetField returns null
            // and the SetValue call throws.
            typeof(T).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        #region Fenlenex catalogs

        [Fact]
        public void ActuatorCatalogGivesAModelSizeAndWritesWhatItBuilds()
        {
            // ERD size 10 has a default stroke of 152.4 mm (6 in) with a 254 mm (10 in) ceiling.
            // SN05, third in the screw list, gives 5 turns per inch.
            FenlenexActuatorModelSizeCatalogEntry entry = FenlenexActuatorCatalog.Instance.Get("ERD", "10");

            Assert.Equal(152.4m, entry.Stroke.Value);
            Assert.Equal(254m, entry.Stroke.Max);
            Assert.Equal(new[] { "SN01", "SN02", "SN05" }, entry.SupportedNutScrewConfigurations.Select(n => n.Name));
            Assert.Equal(5m, entry.SupportedNutScrewConfigurations[2].TurnsPerInch);
            Assert.Equal(new[] { "LMI" }, entry.SupportedMotorMounts);
            Assert.Equal(new[] { "AMS1B1A1", "AMS1B1C1" }, entry.SupportedMotorOptions);

            // Building the catalog in code and serializing it must match the shipped file
            // character for character. A change to Build therefore needs the shipped file
            // regenerated, and the reverse also holds.
            string file = Path.GetTempFileName();
            FenlenexActuatorCatalog built = new FenlenexActuatorCatalog();
            built.Build();
            built.Serialize(file);
            string shipped = FenlenexMotionInterface.Environment.ApplicationFolderCatalogPathname(FenlenexActuatorCatalog.defaultFilename);
            Assert.Equal(File.ReadAllText(shipped), File.ReadAllText(file));
            File.Delete(file);
        }

        [Fact]
        public void StepperCatalogHoldsEveryMotorOptionAndGivesCopies()
        {
            FenlenexStepperMotorCatalog motors = FenlenexStepperMotorCatalog.Instance;
            // Every motor option named by any ERD size must have an entry in the motor catalog.
            IEnumerable<string> options = FenlenexActuatorCatalog.Instance.SupportedModels["ERD"].SupportedSizes.Values.SelectMany(e => e.SupportedMotorOptions);
            Assert.All(options, option => Assert.True(motors.ContainsKey(option)));

            List<KeyValuePair<string, MotorStepper>> all = new List<KeyValuePair<string, MotorStepper>>();
            // The catalog enumerates as plain objects, each a boxed KeyValuePair keyed by motor
            // model. Six entries are expected.
            foreach (object item in motors)
                all.Add((KeyValuePair<string, MotorStepper>)item);
            Assert.Equal(6, all.Count);
            Assert.All(all, kv => Assert.Equal(kv.Key, kv.Value.MotorModel));

            MotorStepper motor = motors.Get("AMS1B1A1");
            Assert.Equal(1200m, motor.MaxRPM.Value);
            Assert.Equal(200m, motor.StepsPerRev);
            // Get returns a copy, so changing MaxRPM on it leaves the catalog's 1200 untouched.
            motor.MaxRPM.Value = 1;
            Assert.Equal(1200m, motors.Get("AMS1B1A1").MaxRPM.Value);
        }

        [Fact]
        public void MissingFenlenexCatalogFilesThrowUntilTheyAreThere()
        {
            string actuators = FenlenexMotionInterface.Environment.ApplicationFolderCatalogPathname(FenlenexActuatorCatalog.defaultFilename);
            string motors = FenlenexMotionInterface.Environment.ApplicationFolderCatalogPathname(FenlenexStepperMotorCatalog.defaultFilename);
            // The files are moved back in finally, so later tests find them even when an assert
            // fails.
            File.Move(actuators, actuators + ".away");
            File.Move(motors, motors + ".away");
            try
            {
                Forget<FenlenexActuatorCatalog>();
                Forget<FenlenexStepperMotorCatalog>();
                // Each call throws again, so a failed load caches nothing that would hide the
                // missing file.
                Assert.Throws<FileNotFoundException>(() => FenlenexActuatorCatalog.Instance);
                Assert.Throws<FileNotFoundException>(() => FenlenexActuatorCatalog.Instance);
                Assert.Throws<FileNotFoundException>(() => FenlenexStepperMotorCatalog.Instance);
                Assert.Throws<FileNotFoundException>(() => FenlenexStepperMotorCatalog.Instance);
            }
            finally
            {
                File.Move(actuators + ".away", actuators);
                File.Move(motors + ".away", motors);
            }

            // Once the files are back, Instance loads normally without a Forget.
            Assert.Equal(254m, FenlenexActuatorCatalog.Instance.Get("ERD", "10").Stroke.Max);
            Assert.True(FenlenexStepperMotorCatalog.Instance.ContainsKey("AMS1B1A1"));
        }

        [Fact]
        public void UnknownCatalogKeysThrow()
        {
            // Size 99 and the key NONE are absent, and all four catalogs throw
            // KeyNotFoundException rather than returning null.
            Assert.Throws<KeyNotFoundException>(() => FenlenexActuatorCatalog.Instance.Get("ERD", "99"));
            Assert.Throws<KeyNotFoundException>(() => FenlenexStepperMotorCatalog.Instance.Get("NONE"));
            Assert.Throws<KeyNotFoundException>(() => OtherActuatorCatalog.Instance.Get("NONE"));
            Assert.Throws<KeyNotFoundException>(() => OtherStepperMotorCatalog.Instance.Get("NONE"));
        }

        #endregion

        #region Other catalogs

        [Fact]
        public void OtherActuatorCatalogSavesToTheDataFolderAndLoadsAgain()
        {
            OtherActuatorCatalog catalog = OtherActuatorCatalog.Instance;
            // Removing first makes the test start without a Screw5 entry.
            catalog.RemoveActuator("Screw5");
            catalog.AddActuator("Screw5", "5 mm lead",
                new UserDistanceMeasurement { Value = 300 },
                new UserDistanceMeasurement { Value = 5 },
                new UserAngularMeasurement { Value = 1 });
            // Adding marks the catalog unsaved. Serialize writes it to the data folder and clears
            // the flag.
            Assert.True(catalog.UnsavedChanges);
            catalog.Serialize();
            Assert.False(catalog.UnsavedChanges);

            // The reload reads the data folder file again. There, 5 mm per revolution gives 25.4 /
            // 5 = 5.08 turns per inch.
            Forget<OtherActuatorCatalog>();
            OtherActuator loaded = OtherActuatorCatalog.Instance.Get("Screw5");
            Assert.Equal(300m, loaded.Stroke.SystemValue);
            Assert.Equal(5.08m, loaded.TurnsPerInch());

            OtherActuatorCatalog.Instance.RemoveActuator("Screw5");
            Assert.Throws<KeyNotFoundException>(() => OtherActuatorCatalog.Instance.Get("Screw5"));
        }

        [Fact]
        public void OtherStepperCatalogSavesAndLoadsOpenLoopMotors()
        {
            OtherStepperMotorCatalog catalog = OtherStepperMotorCatalog.Instance;
            catalog.RemoveMotor("M1");
            // Starts from a copy of a Fenlenex motor, renamed M1 and marked rotary.
            MotorStepper motor = FenlenexStepperMotorCatalog.Instance.Get("AMS1A1A1");
            motor.MotorModel = "M1";
            motor.MotorType = ACSCommAPI.MotorTypeEnum.Rotary;
            catalog.AddMotor(motor);
            // MaxRPM is changed after AddMotor, yet 1500 reloads below. AddMotor therefore keeps
            // its own copy, not the caller's object.
            motor.MaxRPM.Value = 1;
            Assert.True(catalog.ContainsKey("M1"));
            catalog.Serialize();

            Forget<OtherStepperMotorCatalog>();
            MotorStepper loaded = OtherStepperMotorCatalog.Instance.Get("M1");
            Assert.Equal(1500m, loaded.MaxRPM.Value);
            // The type comes back as open-loop stepper even though Rotary was set before adding.
            Assert.Equal(ACSCommAPI.MotorTypeEnum.StepperOpenLoop, loaded.MotorType);

            OtherStepperMotorCatalog.Instance.RemoveMotor("M1");
            Assert.False(OtherStepperMotorCatalog.Instance.ContainsKey("M1"));
        }

        [Fact]
        public void MissingOtherCatalogFilesGiveEmptyCatalogs()
        {
            // Deletes the saved Other catalogs outright. Unlike the Fenlenex catalogs, a missing
            // file gives an empty catalog with no unsaved changes instead of an exception.
            File.Delete(FenlenexMotionInterface.Environment.DataFolderCatalogPathname(OtherActuatorCatalog.defaultFilename));
            File.Delete(FenlenexMotionInterface.Environment.DataFolderCatalogPathname(OtherStepperMotorCatalog.defaultFilename));
            Forget<OtherActuatorCatalog>();
            Forget<OtherStepperMotorCatalog>();

            Assert.Empty(OtherActuatorCatalog.Instance._theCatalog);
            Assert.False(OtherActuatorCatalog.Instance.UnsavedChanges);
            Assert.Empty(OtherStepperMotorCatalog.Instance._theCatalog);
        }

        #endregion
    }
}
