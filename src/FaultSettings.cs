/*
 * FaultSettings holds, for four fault sources (positive limit, negative limit, position error,
 * e-stop), an enabled flag and a FaultAction. SendSettingsToDrive writes each flag and then its
 * action, sending the action as its integer value. ReadSettingsFromDrive reads the same pairs back
 * and turns each returned long into a FaultAction through its string form.
 */
using System;
using ACSCommLink;

namespace Fenlenex.Model1
{
#region FaultSettings class

public class FaultSettings : DriveIO
{
	/// <summary>
	/// Only the actions get explicit defaults; the four enabled flags keep the bool default of
	/// false.
	/// </summary>
	public FaultSettings()
	{
		this.PositiveLimitSwitchFaultAction = FaultAction.StopMotion;
		this.NegativeLimitSwitchFaultAction = FaultAction.StopMotion;
		this.PositionErrorFaultAction = FaultAction.StopMotion;
		this.EStopFaultAction = FaultAction.StopMotion;
	}
	/// <summary>
	/// The implicit values StopMotion = 0 and DisableMotor = 1 are what the drive receives and
	/// returns, so reordering or inserting members changes the meaning of stored drive values.
	/// </summary>
	public enum FaultAction
	{
		StopMotion,
		DisableMotor,
	}
	
	public bool PositiveLimitSwitchFaultEnabled
	{
		get;
		set;
	}
	
	public FaultAction PositiveLimitSwitchFaultAction
	{
		get;
		set;
	}
	
	public bool NegativeLimitSwitchFaultEnabled
	{
		get;
		set;
	}
	
	public FaultAction NegativeLimitSwitchFaultAction
	{
		get;
		set;
	}
	
	public bool PositionErrorFaultEnabled
	{
		get;
		set;
	}
	
	public FaultAction PositionErrorFaultAction
	{
		get;
		set;
	}
	
	public bool EStopFaultEnabled
	{
		get;
		set;
	}
	
	public FaultAction EStopFaultAction
	{
		get;
		set;
	}	

	public void SendSettingsToDrive()
	{
		SendDriveValue(ACSCommAPI.Instance.PLEN, this.PositiveLimitSwitchFaultEnabled);
		// The cast sends the enum's underlying number, e.g. DisableMotor goes out as 1.
		SendDriveValue(ACSCommAPI.Instance.PLAC, (long)this.PositiveLimitSwitchFaultAction);
		SendDriveValue(ACSCommAPI.Instance.NLEN, this.NegativeLimitSwitchFaultEnabled);
		SendDriveValue(ACSCommAPI.Instance.NLAC, (long)this.NegativeLimitSwitchFaultAction);
		SendDriveValue(ACSCommAPI.Instance.PEEN, this.PositionErrorFaultEnabled);
		SendDriveValue(ACSCommAPI.Instance.PEAC, (long)this.PositionErrorFaultAction);
		SendDriveValue(ACSCommAPI.Instance.ESEN, this.EStopFaultEnabled);
		SendDriveValue(ACSCommAPI.Instance.ESAC, (long)this.EStopFaultAction);		
	}
	
	public void ReadSettingsFromDrive()
	{
		this.PositiveLimitSwitchFaultEnabled = ACSCommAPI.Instance.PLEN.Get().ResponseValueBool();
		// Enum.Parse on a numeric string accepts any number, so a returned 5 becomes
		// (FaultAction)5 without an exception even though no member has that value.
		this.PositiveLimitSwitchFaultAction = (FaultAction)Enum.Parse(typeof(FaultAction), ACSCommAPI.Instance.PLAC.Get().ResponseValueLong().ToString());

		this.NegativeLimitSwitchFaultEnabled = ACSCommAPI.Instance.NLEN.Get().ResponseValueBool();
		this.NegativeLimitSwitchFaultAction = (FaultAction)Enum.Parse(typeof(FaultAction), ACSCommAPI.Instance.NLAC.Get().ResponseValueLong().ToString());

		this.PositionErrorFaultEnabled = ACSCommAPI.Instance.PEEN.Get().ResponseValueBool();
		this.PositionErrorFaultAction = (FaultAction)Enum.Parse(typeof(FaultAction), ACSCommAPI.Instance.PEAC.Get().ResponseValueLong().ToString());

		this.EStopFaultEnabled = ACSCommAPI.Instance.ESEN.Get().ResponseValueBool();
		this.EStopFaultAction = (FaultAction)Enum.Parse(typeof(FaultAction), ACSCommAPI.Instance.ESAC.Get().ResponseValueLong().ToString());
	
	}
}
#endregion
}
