/*
 * Keeps a single in-process catalog of stepper motors keyed by model name, persisted as XML in the
 * data folder. The first read of Instance creates an empty catalog, tries to load the file, and
 * marks every loaded motor as an open-loop stepper. A failure while loading is only traced; if it
 * happens before the file is read, the empty catalog remains. Additions and removals set
 * UnsavedChanges, and Serialize writes the whole object back and clears it.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Diagnostics;

using Fenlenex.Units;
using Fenlenex.Model1;
using ACSCommLink;


namespace Fenlenex.Model1
{
    [Serializable]
    public class OtherStepperMotorCatalog
    {
        public const string defaultFilename =  "OtherStepperMotorCatalog.xml";

        /// <summary>
        /// Public so XmlSerializer writes it; entries map model name to motor.
        /// </summary>
        public SerializableDictionary<string, MotorStepper> _theCatalog;
        static OtherStepperMotorCatalog _instance;      

        public bool UnsavedChanges { get; set; }

        private string CatalogPathname()
        {
            return FenlenexMotionInterface.Environment.DataFolderCatalogPathname(defaultFilename);
        }   

        public static OtherStepperMotorCatalog  Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new OtherStepperMotorCatalog();

                    _instance._theCatalog = new SerializableDictionary<string, MotorStepper>();

                    try
                    {
                        _instance.UnsavedChanges = false;
                        // Instance is already non-null here, so this calls Deserialize on the new
                        // empty object, which swaps _instance for the loaded catalog; the loop
                        // below then walks the loaded entries.
                        Instance.Deserialize();

                        foreach (KeyValuePair<string, MotorStepper> kv in Instance._theCatalog )
                        {
                            kv.Value.MotorType = ACSCommAPI.MotorTypeEnum.StepperOpenLoop;                      
                        }                          
                    }
                    catch (Exception e)
                    {
                        // Exceptions such as a missing file are traced and swallowed, so Instance
                        // returns a catalog instead of throwing.
                        Trace.WriteLine(string.Format("exception: {0}", e.Message));
                    }
                }
                return _instance;
            }
        }

        private OtherStepperMotorCatalog()
        {
            _theCatalog = new SerializableDictionary<string, MotorStepper>();        
        }
        /// <summary>
        /// Stores a new MotorStepper built from the argument, keyed by its MotorModel, rather than
        /// the caller's object itself.
        /// </summary>
        public void AddMotor(MotorStepper motor)
        {
            _theCatalog.Add(motor.MotorModel, new MotorStepper(motor));
            UnsavedChanges = true;
        }

        private void AddMotor(string key, string description, decimal degreesPerStep, decimal resistance,
            decimal inductance, decimal inertia, decimal maxRPM, decimal maxContinuousCurrent, decimal maxHoldingCurrentPercent,
            decimal maxTorque, int linesPerRev)
        {                             
            MotorStepper m = new MotorStepper { MotorType = ACSCommAPI.MotorTypeEnum.StepperOpenLoop, MotorModel = key, Description = description, DegreesPerStep = degreesPerStep,  
                Resistance = new ResistanceMeasurement{ Value = resistance, },
                Inductance = new InductanceMeasurement { Value = inductance, }, 
                Inertia = new InertiaMeasurement { Value = inertia, }, 
                MaxRPM = new AngularVelocityMeasurement { Value = maxRPM, }, 
                MaxContinuousCurrent = new CurrentMeasurement { Value = maxContinuousCurrent, }, 
                MaxHoldingCurrentPercent = new PercentMeasurement { Min=0.1M, Value = maxHoldingCurrentPercent }, 
                MaxTorque = new TorqueMeasurement { Value = maxTorque },
                HasEncoder = false, EncoderLinesPerRev = linesPerRev
            };
            AddMotor(m);
            // The same settings are registered a second time as the encoder variant: model name
            // suffixed "_E", HasEncoder true, description suffixed.
            m.MotorModel += "_E";
            m.HasEncoder = true;
            m.Description += " with Encoder";
            AddMotor(m);
        }      

        /// <summary>
        /// An unknown model is ignored and leaves UnsavedChanges unchanged.
        /// </summary>
        public void RemoveMotor(string model)
        {
            if (_theCatalog.ContainsKey(model))
            {
                _theCatalog.Remove(model);
                UnsavedChanges = true;
            }
        }

        public bool ContainsKey(string str)
        {
            return _theCatalog.ContainsKey(str);
        }
        /// <summary>
        /// Returns a new MotorStepper built from the stored entry rather than the entry itself.
        /// </summary>
        public MotorStepper Get(string str)
        {        
            return new MotorStepper(_theCatalog[str]);
        }

        /// <summary>
        /// The StreamWriter replaces any existing file at the catalog path.
        /// </summary>
        public void Serialize()
        {
            XmlSerializer serializer = new XmlSerializer(this.GetType());
            // If Serialize throws, UnsavedChanges stays true.
            using System.IO.StreamWriter writer = new System.IO.StreamWriter(CatalogPathname());

            serializer.Serialize(writer, this);
            writer.Close();

            UnsavedChanges = false;
        }
        public void Deserialize()
        {
            XmlSerializer serializer = new XmlSerializer(this.GetType());
            using System.IO.StreamReader reader = new System.IO.StreamReader(CatalogPathname());

            OtherStepperMotorCatalog catalog = (OtherStepperMotorCatalog)serializer.Deserialize(reader);

            //properties are not Serializable in dictionaries...
            foreach (KeyValuePair<string, MotorStepper> kv in catalog._theCatalog)
            {
                kv.Value.MotorModel = kv.Key;
            }
                
            // The freshly read object becomes the singleton, so the instance this method was
            // called on is no longer what Instance returns; callers should go through Instance
            // afterwards.
            _instance = catalog;

            reader.Close();
        }
    }
}
