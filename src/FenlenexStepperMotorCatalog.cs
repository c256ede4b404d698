/*
 * Reads a catalog of stepper motors from an XML file in the application catalog folder and shares
 * it through a lazily loaded single instance. The Instance getter creates a temporary object only
 * to find the path and call Deserialize. Deserialize replaces the shared instance with the catalog
 * it reads and stamps each motor with its key. Callers look entries up with ContainsKey and Get or
 * enumerate the pairs, and Serialize writes an object back out.
 */
using System;
using System.Collections;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;

namespace Fenlenex.Model1
{
    [Serializable]
    public class FenlenexStepperMotorCatalog
    {
        public const string defaultFilename = "FenlenexStepperMotorCatalog.xml";
        static FenlenexStepperMotorCatalog _instance = null;
        /// <summary>
        /// Public so XmlSerializer writes it. Each key also becomes the MotorModel of its motor
        /// when the file is read.
        /// </summary>
        public SerializableDictionary<string, MotorStepper> _theCatalog;
        string CatalogPathname()
        {
            return FenlenexMotionInterface.Environment.ApplicationFolderCatalogPathname(defaultFilename);
        }
        public static FenlenexStepperMotorCatalog Instance
        {
            get
            {
                if (_instance == null)
                {
                    // Deserialize sets _instance only once the file is loaded, so a failed load is
                    // tried again on the next access.
                    FenlenexStepperMotorCatalog catalog = new FenlenexStepperMotorCatalog();
                    string catalogPathname = catalog.CatalogPathname();
                    catalog.Deserialize(catalogPathname);
                }
                return _instance;
            }
        }

        /// <summary>
        /// Private, so other code reaches the catalog only through Instance.
        /// </summary>
        FenlenexStepperMotorCatalog()
        {
            _theCatalog = new SerializableDictionary<string, MotorStepper>();
        }

        /// <summary>
        /// Yields each KeyValuePair boxed as object, so callers reach the stored MotorStepper
        /// objects themselves, unlike Get.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            foreach (KeyValuePair<string, MotorStepper> kvp in _theCatalog)
            {
                yield return kvp;
            }
        }

        public bool ContainsKey(string str)
        {
            return _theCatalog.ContainsKey(str);
        }

        public MotorStepper Get(string str)
        {
            // Returns a new MotorStepper built from the stored entry, not the stored object. An
            // unknown key makes the dictionary indexer throw KeyNotFoundException, so check
            // ContainsKey first.
            return new MotorStepper(_theCatalog[str]);
        }

        public void Serialize(string filename)
        {
            // Write the catalog out to an XML file
            XmlSerializer xmlSerializer = new XmlSerializer(this.GetType());
            using StreamWriter sw = new StreamWriter(filename);
            xmlSerializer.Serialize(sw, this);
            sw.Close();
        }

        public void Deserialize(string filename)
        {
            // Read the catalog in from the XML file
            XmlSerializer xmlSerializer = new XmlSerializer(this.GetType());
            using StreamReader sr = new StreamReader(filename);
            XmlReaderSettings readerSettings = new XmlReaderSettings();
            readerSettings.DtdProcessing = DtdProcessing.Ignore;
            readerSettings.XmlResolver = null;
            // The reader ignores DTDs and resolves no external resources while reading the file.
            FenlenexStepperMotorCatalog cat = (FenlenexStepperMotorCatalog)xmlSerializer.Deserialize(XmlReader.Create(sr, readerSettings));
            foreach (var kvp in cat._theCatalog)
            {
                // The key wins: each motor's MotorModel is overwritten with the name it is stored
                // under.
                kvp.Value.MotorModel = kvp.Key;
            }
            // This sets the shared instance, not the object Deserialize was called on, which keeps
            // its own empty catalog.
            _instance = cat;
            sr.Close();
        }
   }
}
