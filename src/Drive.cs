/*
 * Drive ties one drive's identity (Name, SerialNumber) to several settings groups and moves them
 * to and from the hardware as a whole. The constructor creates every group. SendSettingsToDrive
 * writes the name and then delegates to each group in turn. ReadSettingsFromDrive fills name and
 * serial and then the same groups in the same order. The three flash methods each issue a single
 * drive command.
 */
using ACSCommLink;

namespace Fenlenex.Model1
{
#region Drive class

public class Drive : DriveIO
{
	/// <summary>
	/// Creating every group here lets the send and read methods dereference them without null
	/// checks; setting one of these properties to null makes those methods throw.
	/// </summary>
	public Drive()
	{
		this.IOConfiguration = new IOConfiguration();
		this.HomeSettings = new HomeSettings();
		this.FaultSettings = new FaultSettings();
		this.SafetyAndMotionSettings = new SafetyAndMotionSettings();
		this.ModeSetupRecordList = new ModeSetupRecordList();
		this.MotionSequencer = new MotionSequencer();
	}

	public string Name
	{
		get;
		set;
	}

	/// <summary>
	/// Only ReadSettingsFromDrive assigns this; SendSettingsToDrive sends the name but not the
	/// serial.
	/// </summary>
	public string SerialNumber
	{
		get;
		set;
	}
	
	public IOConfiguration IOConfiguration
	{
		get;
		set;
	}

	public HomeSettings HomeSettings
	{
		get;
		set;
	}
	
	public FaultSettings FaultSettings
	{
		get;
		set;
	}
	
	public SafetyAndMotionSettings SafetyAndMotionSettings
	{
		get;
		set;
	}
	
	public ModeSetupRecordList ModeSetupRecordList
	{
		get;
		set;
	}

	public MotionSequencer MotionSequencer
	{
		get;
		set;
	}

	public void WriteParametersToFlash()
	{
		SendDriveCommand(ACSCommAPI.Instance.FLSTO);
	}
	
	public void ReadParametersFromFlash()
	{
		SendDriveCommand(ACSCommAPI.Instance.FLRET);
	}

	public void RestoreFactoryDefaults()
	{
		SendDriveCommand(ACSCommAPI.Instance.FLDEFAULT);
	}	

	public void SendSettingsToDrive()
	{
		// The name is written before the groups, mirroring the order ReadSettingsFromDrive uses.
		SendDriveValue(ACSCommAPI.Instance.DRVNAME, this.Name);
		this.IOConfiguration.SendSettingsToDrive();
		this.HomeSettings.SendSettingsToDrive();
		this.FaultSettings.SendSettingsToDrive();
		this.SafetyAndMotionSettings.SendSettingsToDrive();
		this.ModeSetupRecordList.SendSettingsToDrive();
	}
	
	public void ReadSettingsFromDrive()
	{
		this.Name = ACSCommAPI.Instance.DRVNAME.Get().ResponseValueString();
		this.SerialNumber = ACSCommAPI.Instance.DRVSERIAL.Get().ResponseValueString();
		this.IOConfiguration.ReadSettingsFromDrive();
		this.HomeSettings.ReadSettingsFromDrive();
		this.FaultSettings.ReadSettingsFromDrive();
		this.SafetyAndMotionSettings.ReadSettingsFromDrive();
		this.ModeSetupRecordList.ReadSettingsFromDrive();
	}
}
#endregion
}
