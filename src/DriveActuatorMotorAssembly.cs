/*
 * Holds one shared configuration of actuator, stepper motor, drive and motion manager, created
 * with defaults on first access to Instance and replaceable by Deserialize. ConfiguredActuatorType
 * decides which of two actuator objects supplies stroke and turns per inch. Stroke changes go
 * through UpdateAndEnforceRangeOfMotion, which derives the range of motion from the stroke and
 * home settings and clamps the requested position, the incremental move and the position limits to
 * it. UpdateSafetySettings derives velocity, acceleration and current bounds from the motor.
 * Settings are sent to the drive as actuator, then motor, then drive, and
 * ReadActuatorSettingsFromDrive reads the actuator part back and picks the motor from a catalog or
 * from the drive.
 */
using System;
using System.Linq;
using System.IO;
using System.Xml;
using ACSCommLink;
using Fenlenex.Units;
using System.Xml.Serialization;
using System.Diagnostics;

namespace Fenlenex.Model1
{
	/** 
	 * Contains actuator, motor and drive
	 * 
	 */
	public sealed class DriveActuatorMotorAssembly : DriveIO
	{
		/// <summary>
		/// The numeric values matter: they are what SendActuatorSettingsToDrive writes and
		/// ReadActuatorSettingsFromDrive parses back.
		/// </summary>
		public enum ActuatorType { Fenlenex=0, Other=1 };

		/// 
		/// Actuator
		/// 
		public  ActuatorType ConfiguredActuatorType {get;set;}
		public  ACSCommAPI.MotorTypeEnum ConfiguredMotorType {get;set;}

		/// <summary>
		/// Takes the value from whichever actuator object matches the configured type. The Fenlenex
		/// actuator exposes it as a property and the other actuator as a method, and an undefined
		/// enum value throws.
		/// </summary>
		public decimal TurnsPerInch()
		{
			decimal turnsPerInch = 0;
			switch (ConfiguredActuatorType)
			{
				case ActuatorType.Fenlenex:
					turnsPerInch = FenlenexActuator.TurnsPerInch;
					break;
				case ActuatorType.Other:
					turnsPerInch = OtherActuator.TurnsPerInch();
					break;
				default:
					throw new ApplicationException(string.Format( "Invalid ActuatorType {0}", ConfiguredActuatorType ));
			}
			return turnsPerInch;
		}

		/// <summary>
		/// Converts by the 25.4 mm in an inch, so 25.4 turns per inch gives exactly 1 turn per mm
		/// in decimal arithmetic.
		/// </summary>
		public decimal TurnsPerMm() { return TurnsPerInch() / 25.4M; }



		/// <summary>
		/// Both actuator objects are kept side by side, but only the one matching
		/// ConfiguredActuatorType is read by the stroke and turns members.
		/// </summary>
		public FenlenexActuator FenlenexActuator { get;set; }
		public OtherActuator OtherActuator {get;set;}

		/// 
		/// Motor
		///
		private MotorStepper Motor_;
		public  MotorStepper Motor { get {return Motor_;} 
									set { Motor_ = value;}} 

		/// 
		/// MotorReverse
		public  bool MotorReverse {get;set;}

		/// 
		/// Drive
		public Drive Drive {get;set;}

		/// 
		/// Motion manager
		/// 
		public MotionManager MotionManager {get;set;}

		/** 
		 * Singleton 
		 */
		private static DriveActuatorMotorAssembly instance_ = null;
		/// <summary>
		/// Gets the singleton instance of the DriveActuatorMotorAssembly class.
		/// </summary>
		public static DriveActuatorMotorAssembly Instance
		{
			get 
			{
				if (instance_== null)
				{
					// The defaults below write speeds and distances as inch figures times 25.4, so
					// 0.5M*25.4M stores 12.7 and 1M*25.4M stores 25.4.
					instance_ = new DriveActuatorMotorAssembly();

					/// Copy the defaults for drive, actuator and motor
					instance_.ConfiguredActuatorType = ActuatorType.Fenlenex;
					instance_.FenlenexActuator = new FenlenexActuator();
					instance_.OtherActuator = new OtherActuator();
					// A wide placeholder range that lasts until UpdateRangeOfMotion replaces it
					// from the stroke and home settings.
					instance_.RangeOfMotion = new UserDistanceMeasurement() {Min=-10000,Max=10000};
					instance_.Motor = new MotorStepper();
					instance_.MotorReverse = false;

					/// Drive
					instance_.Drive = new Drive
						{
							IOConfiguration = new IOConfiguration(),
							ModeSetupRecordList = new ModeSetupRecordList(),
							MotionSequencer = new MotionSequencer(),
							HomeSettings = new HomeSettings
								{
									Method = HomeMethod.HomeToHardStop,
									Direction = HomeDirection.HomeDirectionNegative,
									VelocityToStopOrLimit = new UserVelocityMeasurement(
										new VelocityMeasurement(){Min=0,Max=0,Value=0.5M*25.4M}),
									VelocityToOffset = new UserVelocityMeasurement(
										new VelocityMeasurement(){Min=0,Max=0,Value=1M*25.4M}),
									Accel = new UserAccelerationMeasurement(
										new AccelerationMeasurement(){Min=0,Max=0,Value=0M*25.4M}),
									Decel = new UserAccelerationMeasurement(
										new AccelerationMeasurement(){Min=0,Max=0,Value=0M*25.4M}),
									Offset = new UserDistanceMeasurement(
										new DistanceMeasurement(){Min=-10000,Max=10000,Value=0}),
									Force = new PercentMeasurement(){Value=100,Min=10},
									AutomaticallyHomeOnPowerUp = false,
								},
							FaultSettings = new FaultSettings(),
							SafetyAndMotionSettings = new SafetyAndMotionSettings
								{
									InPositionCriteria = new InPositionCriteria {
										EndpointCorrection = false,
										Position =  new UserDistanceMeasurement(
											new DistanceMeasurement(){Min=-10000,Max=10000,Value=0}),
										SettleTime = new UserTimeMeasurement(
											new TimeMeasurement() { Max=2*60, Value=0}),
									},
									PositionError = new UserDistanceMeasurement(
											new DistanceMeasurement(){Min=-10000,Max=10000,Value=0}),
									MotionLimits = new MotionLimits {
										MaximumVelocity = new UserVelocityMeasurement(
											new VelocityMeasurement() {Min=0,Max=0,Value=0.0M*25.4M}),
										MaximumAccel = new UserAccelerationMeasurement(
											new AccelerationMeasurement() {Min=0,Max=0,Value=0.0M*25.4M}),
										MaximumDecel = new UserAccelerationMeasurement(
											new AccelerationMeasurement() {Min=0,Max=0,Value=0.0M*25.4M}),
									},
									CurrentLimits = new CurrentLimits {
										OverCurrent = new UserCurrentMeasurement() {Value=4.4M},
										CurrentLimit = new UserCurrentMeasurement() {Value=0},
										HoldingCurrent = new PercentMeasurement() { 
												Value=100, 
												Min=10}
												},
									PositiveNegativeLimits = new PositiveNegativeLimits {
										SWNegativeLimit = new UserDistanceMeasurement( 
											new DistanceMeasurement() {Min=-10000,Max=10000,Value=-10000}),
										ZoneNegativeLimit = new UserDistanceMeasurement( 
											new DistanceMeasurement() {Min=-10000,Max=10000,Value=5M}),
										ZonePositiveLimit = new UserDistanceMeasurement( 
											new DistanceMeasurement() {Min=-10000,Max=10000,Value=95M}),
										SWPositiveLimit = new UserDistanceMeasurement( 
											new DistanceMeasurement() {Min=-10000,Max=10000,Value=10000}),
									}
								}
						};

					/// Motion manager settings
					instance_.MotionManager = new MotionManager
						{
							RequestedPosition = new UserDistanceMeasurement(
									new DistanceMeasurement(){Min=-10000,Max=10000,Value=0}),
							IncrementalMoveDelta = new UserDistanceMeasurement(
									new DistanceMeasurement(){Min=-10000,Max=10000,Value=0.5M*25.4M}),
							RequestedVelocity = new UserVelocityMeasurement(
									new VelocityMeasurement() {Min=0,Max=0,Value=1M*25.4M}),

							ActualVelocity = new UserVelocityMeasurement(
									new VelocityMeasurement() {Min=0,Max=0,Value=0}),
							Acceleration = new UserAccelerationMeasurement(
									new AccelerationMeasurement() {Min=0,Max=0,Value=10M*25.4M}),
							Deceleration = new UserAccelerationMeasurement(
									new AccelerationMeasurement() {Min=0,Max=0,Value=10M*25.4M}),
							ForcePercent = new PercentMeasurement() {Min=10,Value=100},

							JogVelocity = new UserVelocityMeasurement(
									new VelocityMeasurement() {Min=0,Max=0,Value=1M*25.4M}),
							JogAcceleration = new UserAccelerationMeasurement(
									new AccelerationMeasurement() {Min=0,Max=0,Value=10M*25.4M}),
							JogDeceleration = new UserAccelerationMeasurement(
									new AccelerationMeasurement() {Min=0,Max=0,Value=10M*25.4M}),
							JogForcePercent = new PercentMeasurement() {Min=10,Value=100}
						};
						// Runs last, once the record list has been placed on the drive, and only
						// on the first access, when the instance is built.
						instance_.Drive.ModeSetupRecordList.Initialize();
				}
				return instance_; 
			}
		}

		/// <summary>
		/// Sends in the order actuator, motor, drive, the same order GoHome uses before homing.
		/// </summary>
		public void SendSettingsToDrive()
		{
			SendActuatorSettingsToDrive();
			/// Send the other datavalues
			this.Motor.SendSettingsToDrive();
			this.Drive.SendSettingsToDrive();
		}

		/// <summary>
		/// Returns the actual maximum stroke (as defined in the Actuator class)
		/// </summary>
		public UserDistanceMeasurement Stroke {
			// Wraps the matching actuator's stroke in a new UserDistanceMeasurement, and an
			// undefined type throws.
			get 
			{
				switch (ConfiguredActuatorType)
				{
					case ActuatorType.Fenlenex:
						return new UserDistanceMeasurement(FenlenexActuator.Stroke);
					case ActuatorType.Other:
						return new UserDistanceMeasurement(OtherActuator.Stroke);
					default:
						throw new ApplicationException( string.Format("Invalid ActuatorType: {0}", ConfiguredActuatorType));
				}
			}
			// Unlike the getter, the setter has no default branch, so an undefined type is ignored
			// without error. The range of motion is recomputed only when the stored stroke
			// actually changes.
			set 
			{
				switch (ConfiguredActuatorType)
				{
					case ActuatorType.Fenlenex:
						// The Fenlenex stroke is compared and stored in system units, the Other
						// stroke in user units.
						if (FenlenexActuator.Stroke.Value != value.SystemValue)
						{
							FenlenexActuator.Stroke.Value = value.SystemValue;
							UpdateAndEnforceRangeOfMotion();
						}
						break;
					case ActuatorType.Other:
						if (OtherActuator.Stroke.Value != value.Value)
						{
							OtherActuator.Stroke.Value = value.Value;
							UpdateAndEnforceRangeOfMotion();
						}
						break;
				}
			}
		}
		/// <summary>
		/// sets the stroke in the current user units, and allows for a settable maximum
		/// </summary>
		public  void SetStrokeInUserUnits( decimal newValue){
			// Comparing against the current stroke in user units first means an equal value skips
			// the conversion and the range update entirely.
			bool needToUpdate = newValue != Stroke.Value;
			if ( needToUpdate)
                switch (ConfiguredActuatorType)
                { 
                    case ActuatorType.Fenlenex:
                        // The user value is converted to millimetres before it is compared and
                        // stored. For example, if the user unit is inches, 2 becomes 50.8. A null
                        // actuator skips the update.
                        if (FenlenexActuator != null && DistanceConversion.ConvertToMM(newValue, DistanceConversion.UserUnit) != FenlenexActuator.Stroke.Value)
                        {
                            FenlenexActuator.Stroke.Value = DistanceConversion.ConvertToMM(newValue, DistanceConversion.UserUnit);
						    UpdateAndEnforceRangeOfMotion();
                        }
                        break;
                    case ActuatorType.Other:
                        if (OtherActuator != null && newValue != OtherActuator.Stroke.Value)
                        {
                            OtherActuator.Stroke.Value = newValue;
						    UpdateAndEnforceRangeOfMotion();
                        }
                        break;
                    default:
                        throw new ApplicationException( string.Format("Invalid ActuatorType: {0}", ConfiguredActuatorType));
                }
		}
		/// <summary>
		/// Takes millimetres. The Fenlenex stroke stores them directly in Value, while the other
		/// actuator receives them through SystemValue, matching how the Stroke setter splits the
		/// two.
		/// </summary>
		public  void SetStrokeInMM( decimal newValue){
			switch (ConfiguredActuatorType)
			{
				case ActuatorType.Fenlenex:
					if ((FenlenexActuator != null ) && (newValue != FenlenexActuator.Stroke.Value))
					{
						FenlenexActuator.Stroke.Value = newValue;
						UpdateAndEnforceRangeOfMotion();
					}
					break;
				case ActuatorType.Other:
					if (OtherActuator != null && newValue != OtherActuator.Stroke.SystemValue)
					{
						OtherActuator.Stroke.SystemValue = newValue;
						UpdateAndEnforceRangeOfMotion();
					}
					break;
				default:
					throw new ApplicationException( string.Format("Invalid ActuatorType: {0}", ConfiguredActuatorType));
			}
		}

		/// <summary>
		/// Not written to XML, so an instance created by Deserialize has no range of motion until
		/// UpdateRangeOfMotion computes one.
		/// </summary>
		[XmlIgnore]
		public UserDistanceMeasurement RangeOfMotion {
			get { return RangeOfMotion_; }
			set { RangeOfMotion_ = value; }
		}
		private UserDistanceMeasurement RangeOfMotion_;

		/// <summary>
		/// Turns of the screw per millimetre of travel, from the configured actuator
		/// </summary>
		public decimal TurnsPerMM { get { return TurnsPerMm(); } }


		/// <summary>
		/// bounds the user measurement between its min and max vales
		/// </summary>
		/// <param name="msmt"></param>
		private void boundValue(IMeasurement msmt){
			// Clamps Value into Min to Max. For example, Min 0, Max 10 and Value 12 give 10. If
			// Min exceeds Max, Min wins because Math.Max is applied last.
			msmt.Value = Math.Max(msmt.Min, Math.Min(msmt.Value, msmt.Max)); 
		}

		/// <summary>
		/// Works on instance_, not this. The guard matches TheoreticalMaxVelocitySIUnits, and if
		/// the motor is missing, has no RPM or the turns per mm are not positive, nothing is
		/// changed.
		/// </summary>
		public void UpdateSafetySettings()
		{
			SafetyAndMotionSettings safetyAndMotionSettings = instance_.Drive.SafetyAndMotionSettings;

			if (instance_.Motor != null
				&& instance_.Motor.MaxRPM.Value > 0
				&& instance_.TurnsPerMM > 0
				   )
			{
				//in position and position error target
				safetyAndMotionSettings.InPositionCriteria.Position.Min = 0;
				// The in-position window is bounded by the stroke in user units, from zero to the
				// full stroke.
				safetyAndMotionSettings.InPositionCriteria.Position.Max = Stroke.Value;

				//in position and position error target
				safetyAndMotionSettings.PositionError.Min = 0;
				safetyAndMotionSettings.PositionError.Max = Stroke.Value;

				//max velocity
				VelocityMeasurement maxVelocity = safetyAndMotionSettings.MotionLimits.MaximumVelocity.VelocityMeasurement(); //force a deep copy
				maxVelocity.Max = TheoreticalMaxVelocitySIUnits();
				// The field is replaced with a new measurement built from the copy rather than
				// being edited in place, and the value is then clamped to the new maximum.
				safetyAndMotionSettings.MotionLimits.MaximumVelocity = new UserVelocityMeasurement(maxVelocity);
				boundValue(safetyAndMotionSettings.MotionLimits.MaximumVelocity);

				//max accel and max deceleration
				safetyAndMotionSettings.MotionLimits.MaximumAccel.Max = 40 * safetyAndMotionSettings.MotionLimits.MaximumVelocity.Max;
				boundValue(safetyAndMotionSettings.MotionLimits.MaximumAccel);
				// Deceleration is rebuilt from the acceleration, so it takes the same bounds and
				// value.
				safetyAndMotionSettings.MotionLimits.MaximumDecel = new UserAccelerationMeasurement( safetyAndMotionSettings.MotionLimits.MaximumAccel);

				//max current
				safetyAndMotionSettings.CurrentLimits.CurrentLimit.Min = instance_.Motor.MaxContinuousCurrent.Value/10;
				safetyAndMotionSettings.CurrentLimits.CurrentLimit.Max = instance_.Motor.MaxContinuousCurrent.Value;
				boundValue(safetyAndMotionSettings.CurrentLimits.CurrentLimit);

				//holding current
				safetyAndMotionSettings.CurrentLimits.HoldingCurrent.Min = instance_.Motor.MaxHoldingCurrentPercent.Min;
				safetyAndMotionSettings.CurrentLimits.HoldingCurrent.Max = instance_.Motor.MaxHoldingCurrentPercent.Value;
				boundValue(safetyAndMotionSettings.CurrentLimits.HoldingCurrent);

				//overcurrent time limit
				safetyAndMotionSettings.CurrentLimits.OverCurrent.Min = 4.4M;
				safetyAndMotionSettings.CurrentLimits.OverCurrent.Value = 4.4M;
				safetyAndMotionSettings.CurrentLimits.OverCurrent.Max = 4.4M;
			}
		}

		/// <summary>
		/// Return the maximum velocity based on max steps per second constraint
		/// </summary>
		/// <returns></returns>
		public decimal TheoreticalMaxVelocitySIUnits()
		{
			// Stays 0 when the guard below fails, so a missing motor or zero turns never causes a
			// division by zero.
			decimal max_velocity = 0;
			if (instance_.Motor != null
				&& instance_.Motor.MaxRPM.Value > 0
				&& instance_.TurnsPerMM > 0
				   )
			{
				// Should be same as step per second
				max_velocity = (instance_.Motor.MaxRPM.Value / 60) / instance_.TurnsPerMM;
			}
			return max_velocity;
		}

		/// <summary>
		/// Same selection as the Stroke getter, but it returns null instead of throwing on an
		/// undefined type, which UpdateAndEnforceRangeOfMotion checks for.
		/// </summary>
		public UserDistanceMeasurement ConfiguredStroke() 
		{
			switch (ConfiguredActuatorType)
			{
				case ActuatorType.Fenlenex:
					return new UserDistanceMeasurement(FenlenexActuator.Stroke);
				case ActuatorType.Other:
					return new UserDistanceMeasurement(OtherActuator.Stroke);
				default:
					return null;
			}
		}
		public void UpdateAndEnforceRangeOfMotion()
		{
			// Any exception here is traced and then rethrown, so the caller learns that the range
			// of motion may be only partly updated.
			try {
				//update the range of motion to configured stoke
                UserDistanceMeasurement stroke = ConfiguredStroke();
                // A null or zero stroke returns early and leaves every bound unchanged, so a
                // zero-width range is never applied.
                if ((stroke == null) || (stroke.SystemValue == 0))
					return;
				UpdateRangeOfMotion(); 

				//update the distancemeasure for requestedposition
				UserDistanceMeasurement rp = instance_.MotionManager.RequestedPosition;
				// Only the bounds of the requested position follow the range; its value is not
				// clamped here.
				rp.Min = RangeOfMotion.Min; 
				rp.Max = RangeOfMotion.Max;
				instance_.MotionManager.RequestedPosition = rp;

				//limit forward moves to max of the stroke
				UserDistanceMeasurement incrementalMoveDelta = instance_.MotionManager.IncrementalMoveDelta;
				// Limits incremental moves to between zero and one stroke in user units, without
				// clamping the current delta. incrementalMoveDelta refers to the same object being
				// edited.
				instance_.MotionManager.IncrementalMoveDelta.Min = 0;
				instance_.MotionManager.IncrementalMoveDelta.Max = stroke.Value;
				instance_.MotionManager.IncrementalMoveDelta = incrementalMoveDelta;
				
				//enforce the limit measurements of the software limits & zone limits
				PositiveNegativeLimits limits = instance_.Drive.SafetyAndMotionSettings.PositiveNegativeLimits;
				// Each limit gets the range as its bounds and then has its value clamped. For
				// example, the default zone positive limit of 95 becomes 0 when the range is -100
				// to 0.
				SetMinMaxLimit(limits.SWNegativeLimit, RangeOfMotion.Min, RangeOfMotion.Max);
				SetMinMaxLimit(limits.ZoneNegativeLimit, RangeOfMotion.Min, RangeOfMotion.Max);
				SetMinMaxLimit(limits.ZonePositiveLimit, RangeOfMotion.Min, RangeOfMotion.Max);
				SetMinMaxLimit(limits.SWPositiveLimit, RangeOfMotion.Min, RangeOfMotion.Max);
			}
			catch (Exception ex)
			{
				Trace.WriteLine(string.Format( "exception: {0}",ex.Message ));
				throw;
			}
		}
		/// <summary>
		/// Reads the stroke without a null check, so it relies on the actuator objects being set.
		/// The home offset is bounded to 0 to stroke, but its value is not clamped.
		/// </summary>
		public void UpdateRangeOfMotion()
		{
            UserDistanceMeasurement stroke = ConfiguredStroke();
			HomeSettings home = instance_.Drive.HomeSettings;
			home.Offset.Min = 0m;
			home.Offset.Max = stroke.Value;
			switch (home.Method)
			{
				case HomeMethod.HomeToHardStop:
					{
						//the home offset shifts the range of motion
						if (home.Direction == HomeDirection.HomeDirectionNegative)
						{
							// Homing to a negative hard stop puts the stop at Min. With a stroke
							// of 100 and an offset of 10, the range is -90 to 10.
							RangeOfMotion = new UserDistanceMeasurement()
							{
								Min = -(stroke.Value - home.Offset.Value),
								Max = home.Offset.Value,
								Value = 0
							};
						} else
						{
							// Homing in the positive direction mirrors this, so a stroke of 100
							// and an offset of 10 give -10 to 90.
							RangeOfMotion = new UserDistanceMeasurement()
							{
								Min = -home.Offset.Value,
								Max = stroke.Value - home.Offset.Value,
								Value = 0
							};
						}
						break;
					}
				case HomeMethod.HomeToLimit:
					// Homing to a limit ignores the offset and allows a full stroke either way, so
					// a stroke of 100 gives -100 to 100.
					RangeOfMotion = new UserDistanceMeasurement()
					{
						Min = -stroke.Value,
						Max =  stroke.Value,
						Value = 0
					};
					break;
				default:
					// The offset bounds set above have already changed by the time this throws.
					throw new ApplicationException( string.Format( "Invalid HomeMethod: {0}", home.Method));
			}
		}

		/// <summary>
		/// Set the position limits so that they don't stop motion at the beginning or end of travel
		/// </summary>
		public void setPositionLimitsToExtremeValues()
		{
			// Only the software limits are moved to the range ends; the zone limits keep their
			// values. This relies on RangeOfMotion already being computed.
			PositiveNegativeLimits limits = instance_.Drive.SafetyAndMotionSettings.PositiveNegativeLimits;
			limits.SWPositiveLimit.Value = RangeOfMotion.Max;
			limits.SWNegativeLimit.Value = RangeOfMotion.Min;
		}

		/// <summary>
		/// Max is set before Min, and the value is then clamped into the new bounds, so with an
		/// inverted pair the value ends at minPosition.
		/// </summary>
		private static void SetMinMaxLimit(IMeasurement userMsmt, decimal minPosition, decimal maxPosition)
		{
			userMsmt.Max = maxPosition;
			userMsmt.Min = minPosition;
			userMsmt.Value = Math.Min( userMsmt.Value, userMsmt.Max );
			userMsmt.Value = Math.Max(userMsmt.Min, userMsmt.Value ); 
		}

		public void EnableDriveIfNeeded()
		{
			// Avoids re-enabling a drive that already reports itself enabled.
			if (!MotionManager.isEnabled)
			{
				MotionManager.EnableDrive();
			}
		}

		/// <summary>
		/// Enables first, then sends the actuator, motor and drive settings, so homing runs on
		/// freshly sent values. The motor is taken from instance_, while the drive and motion
		/// manager are taken from this object.
		/// </summary>
		public void GoHome()
		{
			// First set all the required values
			EnableDriveIfNeeded();
            SendActuatorSettingsToDrive();
			instance_.Motor.SendSettingsToDrive();
			Drive.SendSettingsToDrive();
			MotionManager.Home();
		}

		#region Serialization (xml)
		/// <summary>
		/// Writes every public read/write property except RangeOfMotion, overwriting the file.
		/// </summary>
		public void Serialize(string filename)
		{
			/// Serialize
			XmlSerializer xs = new XmlSerializer(GetType());
			using StreamWriter sw = new StreamWriter(filename);
			xs.Serialize(sw, this);
			sw.Close();
		}

		/// <summary>
		/// The result replaces the shared instance_ rather than this object, so references taken
		/// earlier from Instance keep the old configuration. The new object comes from the default
		/// constructor, not from the Instance defaults block.
		/// </summary>
		public void Deserialize(string filename)
		{
			XmlSerializer xs = new XmlSerializer(GetType());
			using StreamReader sr = new StreamReader(filename);
			// DTDs are rejected and no external resources are resolved while reading the file.
			XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
			using XmlReader reader = XmlReader.Create(sr, settings);
			instance_ = (DriveActuatorMotorAssembly)xs.Deserialize(reader);
			reader.Close();
			sr.Close();
		}
		#endregion Serialization (xml)

		/// <summary>
		/// Send the actuator settings
		/// </summary>
		public void SendActuatorSettingsToDrive()
		{
			// The enum's numeric value is what the drive stores: Fenlenex is sent as 0 and Other
			// as 1.
			SendDriveValue(ACSCommAPI.Instance.OEN, (long)ConfiguredActuatorType);
			// The motor type is sent as its numeric enum value, the same way as the actuator type.
			SendDriveValue(ACSCommAPI.Instance.OMEN, (long)ConfiguredMotorType);

			switch (ConfiguredActuatorType)
			{
				case ActuatorType.Fenlenex:
					FenlenexActuator.SendSettingsToDrive();
					break;
				// Any type other than Fenlenex is handled through OtherActuator.
				default:
					// Undefined actuator values also land here, unlike TurnsPerInch and Stroke,
					// which throw on them.
					OtherActuator.SendSettingsToDrive();
					break;
			}

			// The reverse-direction flag is sent after the actuator's own settings.
			SendDriveValue(ACSCommAPI.Instance.REVDIR, MotorReverse);
		}

		/// <summary>
		/// Read the actuator settings
		/// </summary>
		public void ReadActuatorSettingsFromDrive()
		{
			ACSCommAPI communications = ACSCommAPI.Instance;
			// The numeric reply is parsed through its string form; Enum.Parse also accepts numbers
			// that have no named value in the enum.
			ConfiguredActuatorType = (ActuatorType)Enum.Parse(typeof(ActuatorType), 
                        communications.OEN.Get().ResponseValueLong().ToString());
			ConfiguredMotorType = (ACSCommAPI.MotorTypeEnum)Enum.Parse(typeof(ACSCommAPI.MotorTypeEnum), 
                        communications.OMEN.Get().ResponseValueLong().ToString());

			switch (ConfiguredActuatorType)
			{
				case ActuatorType.Fenlenex:
					FenlenexActuator.ReadSettingsFromDrive();
					break;
				default:
					OtherActuator.ReadSettingsFromDrive();
					break;
			}

			// If the actuator option is a known fenlenex actuator code then pull it out of the catalog
			// If the actuator option is a known other actuator code then pull it out of the catalog
			// else get the settings from the drive
			FenlenexStepperMotorCatalog fenlenexCatalog = FenlenexStepperMotorCatalog.Instance;
			OtherStepperMotorCatalog otherCatalog = OtherStepperMotorCatalog.Instance;
			// Only the Fenlenex actuator has a MotorOption, so the catalogs are searched only when
			// it is configured. If the motor is not found, its settings are read from the drive.
			bool hasMotorOption = ConfiguredActuatorType == ActuatorType.Fenlenex && FenlenexActuator.MotorOption != null;
			// The Fenlenex catalog is checked first, so an option present in both catalogs takes
			// the Fenlenex motor.
			if (hasMotorOption && fenlenexCatalog.ContainsKey(FenlenexActuator.MotorOption))
			{
				instance_.Motor = fenlenexCatalog.Get(FenlenexActuator.MotorOption);
			}
			else if (hasMotorOption && otherCatalog.ContainsKey(FenlenexActuator.MotorOption))
			{
				instance_.Motor = otherCatalog.Get(FenlenexActuator.MotorOption);
			}
			else
			{
				// As a fallback, a fresh motor replaces the current one and reads its settings
				// from the drive.
				instance_.Motor = new MotorStepper();
				instance_.Motor.ReadSettingsFromDrive();
			}

			// The direction flag is read last, after the motor has been chosen.
			MotorReverse = communications.REVDIR.Get().ResponseValueBool();
		}
	}
}
