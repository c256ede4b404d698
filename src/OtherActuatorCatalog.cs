/*
 * OtherActuatorCatalog keeps a dictionary of OtherActuator entries keyed by model name. It is
 * reached through a lazily created static Instance that is loaded from an XML file in the data
 * folder. If that load throws, Instance falls back to an empty catalog. AddActuator and
 * RemoveActuator set UnsavedChanges, and Serialize writes the whole catalog back and clears the
 * flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.Diagnostics;

using Fenlenex.Units;

namespace Fenlenex.Model1
{
/// <summary>
///	OtherActuatorCatalog
/// </summary>
[Serializable]
public class OtherActuatorCatalog
{
	public const string defaultFilename = "OtherActuatorCatalog.xml";

	#region Private variables
	private bool UnsavedChanges_;
	private static OtherActuatorCatalog _instance = null;
	#endregion Private variables
	
	#region Private methods
	/// <summary>
	/// The path is resolved on every call through the environment helper, so load and save use the
	/// same file.
	/// </summary>
	private string CatalogPathname()
	{
		return FenlenexMotionInterface.Environment.DataFolderCatalogPathname(defaultFilename);
	}
	#endregion Private methods	
	#region Public properties

	public bool UnsavedChanges
	{
		get { return UnsavedChanges_;  }
		set { UnsavedChanges_ = value; }
	}

	#endregion Public properties
	
	#region Object instance
	public static OtherActuatorCatalog Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new OtherActuatorCatalog();
				try
				{
					// On success, Deserialize replaces _instance with the loaded object, and the
					// instance created just above is dropped.
					_instance.Deserialize(_instance.CatalogPathname());
				}
				catch (Exception ex)
				{
					Trace.WriteLine(String.Format("exception: {0}", ex.Message));
					// On failure, the fresh instance stays in place and Build gives it an empty
					// dictionary.
					_instance.Build();
				}
			}			
			return _instance;
		}
	}
	#endregion
	
	/// <summary>
	/// Build Actuator Catalog.
	/// </summary>
	public void Build()
	{
		#region Build Catalog
		_theCatalog = new SerializableDictionary<string, OtherActuator>();
		#endregion Build Catalog
	}
	
	#region Catalog methods

	public void AddActuator(string model, string description, UserDistanceMeasurement stroke, UserDistanceMeasurement ratioDistance, UserAngularMeasurement ratioRevolutions)
	{
		OtherActuator actuator = new OtherActuator()
		{
			ModelName = model,
			Description = description,
			Stroke = stroke,
			RatioDistance = ratioDistance,
			RatioRevolutions = ratioRevolutions
		};

		// Dictionary.Add throws ArgumentException for a model already present, leaving
		// UnsavedChanges untouched.
		_theCatalog.Add(model, actuator);

		this.UnsavedChanges = true;
	}
	
	public void RemoveActuator(string model)
	{
		// Removing an unknown model does nothing and does not mark the catalog changed.
		if (_theCatalog.ContainsKey(model))
		{
			_theCatalog.Remove(model);
			this.UnsavedChanges = true;
		}
	}
	#endregion Catalog methods
	
	public OtherActuator Get(string str)
	{
		// An unknown key throws KeyNotFoundException; a known key yields a new OtherActuator built
		// from the stored entry, not the stored object itself.
		return new OtherActuator(_theCatalog[str]);
	}
	
	public void Serialize()
	{
		XmlSerializer xml = new XmlSerializer(this.GetType());

		using StreamWriter sw = new StreamWriter(this.CatalogPathname());
		xml.Serialize(sw, this);
		sw.Close();

		// The flag is cleared only after the write completes without throwing.
		this.UnsavedChanges = false;
	}

	public void Deserialize(string filename)
	{
		XmlSerializer xml = new XmlSerializer(this.GetType());
		using StreamReader sr = new StreamReader(this.CatalogPathname());
		// The loaded catalog is assigned to the static _instance rather than copied into this
		// object.
		OtherActuatorCatalog catalog = (OtherActuatorCatalog) xml.Deserialize(sr);
		catalog.UnsavedChanges = false;
				
		_instance = catalog;
		sr.Close();
	}

	/// <summary>
	/// As a public field it is included in XML serialization; it stays null until Build or
	/// deserialization sets it.
	/// </summary>
	public SerializableDictionary<string, OtherActuator> _theCatalog;
}

}
