/*
 * Keeps a table of supported actuators, keyed first by model name and then by size, where each
 * size entry lists its nut/screw options, stroke range, motor mounts and motor options. Instance
 * loads the table once from an XML file in the application catalog folder. Build fills the same
 * shape in code with three ERD sizes, and Serialize writes a catalog out as XML. Get hands back a
 * copy of one size entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Serialization;
using System.Diagnostics;

namespace Fenlenex.Model1
{
    /// <summary>
    /// One size of one model; the copy constructor copies references, so a copy shares its lists
    /// and Stroke with the entry it came from.
    /// </summary>
    public class FenlenexActuatorModelSizeCatalogEntry
    {
        public string ModelName { get; set; }
        public string Size { get; set; }
        public List<NutScrewConfiguration> SupportedNutScrewConfigurations { get; set; }
        public Units.DistanceMeasurement Stroke { get; set; }
        public List<string> SupportedMotorMounts { get; set; }
        public List<string> SupportedMotorOptions { get; set; }

        public FenlenexActuatorModelSizeCatalogEntry()
        {
        }

        public FenlenexActuatorModelSizeCatalogEntry(FenlenexActuatorModelSizeCatalogEntry val)
        {
            this.ModelName = val.ModelName;
            this.Size = val.Size;
            this.SupportedNutScrewConfigurations = val.SupportedNutScrewConfigurations;
            this.Stroke = val.Stroke;
            this.SupportedMotorMounts = val.SupportedMotorMounts;
            this.SupportedMotorOptions = val.SupportedMotorOptions;
        }
    }

    public class FenlenexActuatorModelCatalogEntry
    {
        public FenlenexActuatorModelCatalogEntry()
        {
            // SupportedSizes is created here so AddActuator can add to it without a null check.
            SupportedSizes = new SerializableDictionary<string, FenlenexActuatorModelSizeCatalogEntry>();
        }

        public SerializableDictionary<string, FenlenexActuatorModelSizeCatalogEntry> SupportedSizes { get; set; }
    }

    // Static table of actuator supported model info.
    [Serializable]
	public class FenlenexActuatorCatalog
	{
		public const string defaultFilename = @"FenlenexActuatorCatalog.xml";

		private static Fenlenex.Model1.FenlenexActuatorCatalog _instance;

		private string CatalogPathname()
		{
            return FenlenexMotionInterface.Environment.ApplicationFolderCatalogPathname(defaultFilename);
		}

        /// <summary>
        /// Created on first access. The object made here is only used to find the path and to call
        /// Deserialize, which stores the catalog read from the file in _instance, so the object
        /// returned is the deserialized one, not this new one.
        /// </summary>
        public static FenlenexActuatorCatalog Instance
		{
			get
			{
				if(_instance == null)
				{
					_instance = new Fenlenex.Model1.FenlenexActuatorCatalog();
					string pathname = _instance.CatalogPathname();
                    try
                    {
                        _instance.Deserialize(pathname);
                    }
                    catch(Exception ex)
                    {
                        // The message is traced, the unloaded catalog is dropped so the next access
                        // loads the file again, then the original exception is rethrown to the caller.
                        Trace.WriteLine(string.Format("exception: {0}",ex.Message));
                        _instance = null;
						throw;
                    }
				}
				return _instance;
			}
		}

        // Supported Models in Catalog
        public SerializableDictionary<string, Fenlenex.Model1.FenlenexActuatorModelCatalogEntry> SupportedModels { get; set; }
   

        /// <summary>
        /// Used by Build so stroke limits can be written in inches.
        /// </summary>
        public static decimal convertInchesToMillimeters(decimal p)
        {
            return Units.DistanceConversion.ConvertToMM(p, Units.DistanceMeasurement.DistanceUnit.Inch);
        }  
 
        // build up defaults
		public void Build()
		{
            // Supported Models
            SupportedModels = new SerializableDictionary<string, FenlenexActuatorModelCatalogEntry>();

            // With the usual 25.4 mm per inch, Max here is 203.2 (10 in gives 254 and 12 in gives
            // 304.8 for the next sizes), and each size starts at a Value of 152.4, which is 6
            // inches.
            var e06 = new FenlenexActuatorModelSizeCatalogEntry
            {
                ModelName = "ERD",
                Size = "06",
                Stroke = new Units.DistanceMeasurement { Min = 0, Max = convertInchesToMillimeters(8), Value = 152.4m },
                SupportedNutScrewConfigurations = new List<NutScrewConfiguration>(),
                SupportedMotorMounts = new List<string> { "LMI" },
                SupportedMotorOptions = new List<string> { "AMS1A1A1", "AMS1A1C1" }
            };

            // The number given to each NutScrewConfiguration is its lead in turns per inch, so
            // SN04 is 4 turns per inch.
            e06.SupportedNutScrewConfigurations.Add(new NutScrewConfiguration( "SN02", 2 ));
            e06.SupportedNutScrewConfigurations.Add(new NutScrewConfiguration( "SN04", 4 ));
            e06.SupportedNutScrewConfigurations.Add(new NutScrewConfiguration("SN16", 16));

 			AddActuator( e06 );


            var e10 = new FenlenexActuatorModelSizeCatalogEntry
            {
                ModelName = "ERD",
                Size = "10",
                Stroke = new Units.DistanceMeasurement { Min = 0, Max = convertInchesToMillimeters(10), Value = 152.4m },
                SupportedNutScrewConfigurations = new List<NutScrewConfiguration>(),
                SupportedMotorMounts = new List<string> { "LMI" },
                SupportedMotorOptions = new List<string> { "AMS1B1A1", "AMS1B1C1" }
            };

            e10.SupportedNutScrewConfigurations.Add(new NutScrewConfiguration("SN01", 1));
            e10.SupportedNutScrewConfigurations.Add(new NutScrewConfiguration("SN02", 2));
            e10.SupportedNutScrewConfigurations.Add(new NutScrewConfiguration("SN05", 5));

            AddActuator(e10);

            var e15 = new FenlenexActuatorModelSizeCatalogEntry
            {
                ModelName = "ERD",
                Size = "15",
                Stroke = new Units.DistanceMeasurement { Min = 0, Max = convertInchesToMillimeters(12), Value = 152.4m },
                SupportedNutScrewConfigurations = new List<NutScrewConfiguration>(),
                SupportedMotorMounts = new List<string> { "LMI" },
                SupportedMotorOptions = new List<string> { "AMS1C1A1", "AMS1C1C1" }
            };

            e15.SupportedNutScrewConfigurations.Add(new NutScrewConfiguration("SN01", 1));
            e15.SupportedNutScrewConfigurations.Add(new NutScrewConfiguration("SN02", 2));
            e15.SupportedNutScrewConfigurations.Add(new NutScrewConfiguration("SN05", 5));

            AddActuator(e15);

		}

        // Only used for building
		private void AddActuator( FenlenexActuatorModelSizeCatalogEntry entry )
		{
			// A model entry is created the first time any of its sizes is added, and later sizes
			// of that model go into the same entry's SupportedSizes under their Size key.
			if(!SupportedModels.ContainsKey(entry.ModelName))
			{
				// add new model
				FenlenexActuatorModelCatalogEntry model = new FenlenexActuatorModelCatalogEntry();
				SupportedModels.Add(entry.ModelName, model);
			}
			FenlenexActuatorModelCatalogEntry m = SupportedModels[entry.ModelName];
            m.SupportedSizes.Add(entry.Size, entry);
		}

        // Returns the entry for a given model and size
        public FenlenexActuatorModelSizeCatalogEntry Get(string model, string size)
        {
            // Returns a new entry object, but its lists and Stroke are the catalog's own, so
            // editing them changes the catalog.
            return new FenlenexActuatorModelSizeCatalogEntry(SupportedModels[model].SupportedSizes[size]);
        }

        // Writes the catalog to an XML file specified in the filename argument
		public void Serialize(string filename)
		{
			// XmlSerializer writes the public read/write members, here SupportedModels; the static
			// instance and the constant are not part of the output.
			XmlSerializer ser = new XmlSerializer(this.GetType());
			using StreamWriter writer = new StreamWriter(filename);
			ser.Serialize(writer, this);
			writer.Close();
		}

        // Reads the catalog from an XML file specified in the filename argument
		public void Deserialize(string filename)
		{
			// Does not fill this object: the catalog read from the file replaces the shared static
			// instance, whichever object this method is called on.
			XmlSerializer ser = new XmlSerializer(this.GetType());
			using StreamReader reader = new StreamReader(filename);
			FenlenexActuatorCatalog catalog = (FenlenexActuatorCatalog)ser.Deserialize(reader);
			_instance = catalog;
			reader.Close();
		}
	}
}
