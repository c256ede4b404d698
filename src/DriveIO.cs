/*
 * Moves actuator, motion, current, position and limit settings between in-memory measurement
 * objects and named drive parameters exposed by ACSCommAPI.Instance. DriveIO supplies protected
 * overloads that write a measurement to a parameter, read a parameter's decimal reply back into a
 * measurement, and turn any unsuccessful response into an ApplicationException. Each settings
 * class derives from DriveIO and pairs a SendSettingsToDrive with a ReadSettingsFromDrive that
 * touch the same parameters. The IsModified flag on each measurement is the state shared by both
 * directions: reads clear it, and writes skip measurements where it is false and clear it once the
 * drive accepts the value.
 */
using System;
using ACSCommLink;
using Fenlenex.Units;

namespace Fenlenex.Model1
{
    /// <summary>
    /// Base class holding only protected helpers with no state of its own, so every call goes
    /// straight to the parameter or command object passed in.
    /// </summary>
    public class DriveIO                 
    {
        #region protected helpers

        /// <summary>
        /// Sends a non-indexed command and throws ApplicationException with the response's failure
        /// text when it fails.
        /// </summary>
        protected void SendDriveCommand(ACSCommand command)
        {
            ACSCommandResponse response = command.Send(); 

            // The reply is turned into text and searched, so a failure whose reply contains
            // "ERR:Already in target position" anywhere counts as success, and a move to where the
            // axis already sits does not raise; every other failure throws.
            if (response.WasSuccessful() == false && !response.Response.ToString().Contains("ERR:Already in target position"))
            {
                throw new ApplicationException(response.FailureString());
            }
        }
        /// <summary>
        /// Same rule as the single-argument form, with num passed to Send to pick which indexed
        /// target the command acts on.
        /// </summary>
        protected void SendDriveCommand(ACSIndexedCommand command, int num)
        {
            ACSCommandResponse response = command.Send(num);                
            if (response.WasSuccessful() == false && !response.Response.ToString().Contains("ERR:Already in target position"))
            {
                throw new ApplicationException(response.FailureString());
            }
        }
        /// <summary>
        /// The measurement overloads below share one pattern: nothing is sent unless IsModified is
        /// set, and the flag is cleared only after a successful Set. If Set fails, the exception
        /// leaves IsModified true, so the next send retries the same value; an unchanged
        /// measurement costs no drive traffic.
        /// </summary>
        protected void SendDriveValue(ACSReadableWritableParameter param, CurrentMeasurement msmt)

        {
            if (msmt.IsModified)
            {
                ACSCommandResponse response = param.Set(msmt.Value);

                if (response.WasSuccessful() == false)
                {
                    throw new ApplicationException(response.FailureString());
                }
                msmt.IsModified = false;
            }
        }

        protected void SendDriveValue(ACSReadableWritableParameter param, DistanceMeasurement msmt)
        {
            if (msmt.IsModified)
            {
                ACSCommandResponse response = param.Set(msmt.Value);

                if (response.WasSuccessful() == false)
                {
                    throw new ApplicationException(response.FailureString());
                }
                msmt.IsModified = false;
            }
        }

        protected void SendDriveValue(ACSReadableWritableParameter param, InductanceMeasurement msmt)
        {
            if (msmt.IsModified)
            {
                ACSCommandResponse response = param.Set(msmt.Value);

                if (response.WasSuccessful() == false)
                {
                    throw new ApplicationException(response.FailureString());
                }
                msmt.IsModified = false;
            }
        }

        protected void SendDriveValue(ACSReadableWritableParameter param, InertiaMeasurement msmt)
        {
            if (msmt.IsModified)
            {
                ACSCommandResponse response = param.Set(msmt.Value);

                if (response.WasSuccessful() == false)
                {
                    throw new ApplicationException(response.FailureString());
                }
                msmt.IsModified = false;
            }
        }

        protected void SendDriveValue(ACSReadableWritableParameter param, PercentMeasurement msmt)
        {
            if (msmt.IsModified)
            {
                ACSCommandResponse response = param.Set(msmt.Value);

                if (response.WasSuccessful() == false)
                {
                    throw new ApplicationException(response.FailureString());
                }
                msmt.IsModified = false;
            }
        }

        protected void SendDriveValue(ACSReadableWritableParameter param, ResistanceMeasurement msmt)
        {
            if (msmt.IsModified)
            {
                ACSCommandResponse response = param.Set(msmt.Value);

                if (response.WasSuccessful() == false)
                {
                    throw new ApplicationException(response.FailureString());
                }
                msmt.IsModified = false;
            }
        }

        protected void SendDriveValue(ACSReadableWritableParameter param, TorqueMeasurement msmt)
        {
            if (msmt.IsModified)
            {
                ACSCommandResponse response = param.Set(msmt.Value);

                if (response.WasSuccessful() == false)
                {
                    throw new ApplicationException(response.FailureString());
                }
                msmt.IsModified = false;
            }
        }

        protected void SendDriveValue(ACSReadableWritableParameter param, UserAngularMeasurement msmt)
        {
            if (msmt.IsModified)
            {
                ACSCommandResponse response = param.Set(msmt.Value);

                if (response.WasSuccessful() == false)
                {
                    throw new ApplicationException(response.FailureString());
                }
                msmt.IsModified = false;
            }
        }

        protected void SendDriveValue(ACSReadableWritableParameter param, UserCurrentMeasurement msmt)
        {
            if (msmt.IsModified)
            {
                ACSCommandResponse response = param.Set(msmt.Value);

                if (response.WasSuccessful() == false)
                {
                    throw new ApplicationException(response.FailureString());
                }
                msmt.IsModified = false;
            }
        }

        protected void SendDriveValue(ACSReadableWritableParameter param, UserDistanceMeasurement msmt)
        {
            if (msmt.IsModified)
            {
                // User distance, velocity and acceleration measurements send SystemValue rather
                // than Value; every other measurement overload sends Value.
                ACSCommandResponse response = param.Set(msmt.SystemValue);

                if (response.WasSuccessful() == false)
                {
                    throw new ApplicationException(response.FailureString());
                }
                msmt.IsModified = false;
            }
        }

        protected void SendDriveValue(ACSReadableWritableParameter param, UserVelocityMeasurement msmt)
        {
            if (msmt.IsModified)
            {
                ACSCommandResponse response = param.Set(msmt.SystemValue);

                if (response.WasSuccessful() == false)
                {
                    throw new ApplicationException(response.FailureString());
                }
                msmt.IsModified = false;
            }
        }

        protected void SendDriveValue(ACSReadableWritableParameter param, UserAccelerationMeasurement msmt)
        {
            if (msmt.IsModified)
            {
                ACSCommandResponse response = param.Set(msmt.SystemValue);

                if (response.WasSuccessful() == false)
                {
                    throw new ApplicationException(response.FailureString());
                }
                msmt.IsModified = false;
            }
        }

        /// <summary>
        /// Each ReadDriveValue overload fetches the parameter, parses the reply as a decimal into
        /// the measurement and then clears IsModified. Clearing after the assignment keeps the flag
        /// false even if assigning marks the measurement modified, so the value just read is not
        /// written back by the next SendDriveValue.
        /// </summary>
        protected void ReadDriveValue(AccelerationMeasurement msmt, ACSReadableWritableParameter param)
        {
            msmt.Value = param.Get().ResponseValueDecimal();
            msmt.IsModified = false;
        }

        protected void ReadDriveValue(CurrentMeasurement msmt, ACSReadableWritableParameter param)
        {
            msmt.Value = param.Get().ResponseValueDecimal();
            msmt.IsModified = false;
        }

        protected void ReadDriveValue(DistanceMeasurement msmt, ACSReadableWritableParameter param)
        {
            msmt.Value = param.Get().ResponseValueDecimal();
            msmt.IsModified = false;
        }

        protected void ReadDriveValue(InductanceMeasurement msmt, ACSReadableWritableParameter param)
        {
            msmt.Value = param.Get().ResponseValueDecimal();
            msmt.IsModified = false;
        }

        protected void ReadDriveValue(InertiaMeasurement msmt, ACSReadableWritableParameter param)
        {
            msmt.Value = param.Get().ResponseValueDecimal();
            msmt.IsModified = false;
        }
        protected void ReadDriveValue(PercentMeasurement msmt, ACSReadableWritableParameter param)
        {
            msmt.Value = param.Get().ResponseValueDecimal();
            msmt.IsModified = false;
        }

        protected void ReadDriveValue(ResistanceMeasurement msmt, ACSReadableWritableParameter param)
        {
            msmt.Value = param.Get().ResponseValueDecimal();
            msmt.IsModified = false;
        }

        protected void ReadDriveValue(TorqueMeasurement msmt, ACSReadableWritableParameter param)
        {
            msmt.Value = param.Get().ResponseValueDecimal();
            msmt.IsModified = false;
        }

        protected void ReadDriveValue(UserAccelerationMeasurement msmt, ACSReadableWritableParameter param)
        {
            // Stores into SystemValue like the user distance and velocity reads, mirroring the
            // matching SendDriveValue overload so a read followed by a send carries the same
            // number.
            msmt.SystemValue = param.Get().ResponseValueDecimal();
            msmt.IsModified = false;
        }

        protected void ReadDriveValue(UserAngularMeasurement msmt, ACSReadableWritableParameter param)
        {
            msmt.Value = param.Get().ResponseValueDecimal();
            msmt.IsModified = false;
        }

        protected void ReadDriveValue(UserCurrentMeasurement msmt, ACSReadableWritableParameter param)
        {
            msmt.Value = param.Get().ResponseValueDecimal();
            msmt.IsModified = false;
        }

        protected void ReadDriveValue(UserDistanceMeasurement msmt, ACSReadableWritableParameter param)
        {
            msmt.SystemValue = param.Get().ResponseValueDecimal();
            msmt.IsModified = false;
        }

        protected void ReadDriveValue(UserVelocityMeasurement msmt, ACSReadableWritableParameter param)
        {
            msmt.SystemValue = param.Get().ResponseValueDecimal();
            msmt.IsModified = false;
        }

        protected void ReadDriveValue(VelocityMeasurement msmt, ACSReadableWritableParameter param)
        {
            msmt.Value = param.Get().ResponseValueDecimal();
            msmt.IsModified = false;
        }

        #region basic type setters

        /// <summary>
        /// The plain decimal, long, bool and string setters have no modified flag to consult, so
        /// they send on every call and throw ApplicationException on any unsuccessful response.
        /// </summary>
        protected void SendDriveValue(ACSReadableWritableParameter param, decimal value)
        {
            ACSCommandResponse response = param.Set(value);

            if (response.WasSuccessful() == false)
            {
                throw new ApplicationException(response.FailureString());
            }
        }

        protected void SendDriveValue(ACSReadableWritableParameter param, long value)
        {
            ACSCommandResponse response = param.Set(value);

            if (response.WasSuccessful() == false)
            {
                throw new ApplicationException(response.FailureString());
            }
        }

        protected void SendDriveValue(ACSReadableWritableParameter param, bool value)
        {
            ACSCommandResponse response = param.Set(value);

            if (response.WasSuccessful() == false)
            {
                throw new ApplicationException(response.FailureString());
            }
        }
        protected void SendDriveValue(ACSReadableWritableParameter param, string value)
        {
            ACSCommandResponse response = param.Set(value);

            if (response.WasSuccessful() == false)
            {
                throw new ApplicationException(response.FailureString());
            }
        }

        #endregion

        //-------------------------

        #region for indexed params

        protected void SendDriveValue(ACSIndexedReadableWritableParameter param, int num, UserDistanceMeasurement msmt)
        {
            // Indexed overloads follow the same IsModified rule as the non-indexed ones, with num
            // selecting which entry of the parameter is written.
            if (msmt.IsModified)
            {
                ACSCommandResponse response = param.Set(num, msmt.SystemValue);

                if (response.WasSuccessful() == false)
                {
                    throw new ApplicationException(response.FailureString());
                }
                msmt.IsModified = false;
            }
        }

        protected void SendDriveValue(ACSIndexedReadableWritableParameter param, int num, UserVelocityMeasurement msmt)
        {
            if (msmt.IsModified)
            {
                ACSCommandResponse response = param.Set(num, msmt.SystemValue);

                if (response.WasSuccessful() == false)
                {
                    throw new ApplicationException(response.FailureString());
                }
                msmt.IsModified = false;
            }
        }

        protected void SendDriveValue(ACSIndexedReadableWritableParameter param, int num, UserAccelerationMeasurement msmt)
        {
            if (msmt.IsModified)
            {
                ACSCommandResponse response = param.Set(num, msmt.SystemValue);

                if (response.WasSuccessful() == false)
                {
                    throw new ApplicationException(response.FailureString());
                }
                msmt.IsModified = false;
            }
        }

        protected void SendDriveValue(ACSIndexedReadableWritableParameter param, int num, PercentMeasurement msmt)
        {
            if (msmt.IsModified)
            {
                ACSCommandResponse response = param.Set(num, msmt.Value);

                if (response.WasSuccessful() == false)
                {
                    throw new ApplicationException(response.FailureString());
                }
                msmt.IsModified = false;
            }
        }
        /// <summary>
        /// Indexed plain-value setters always send, like their non-indexed counterparts.
        /// </summary>
        protected void SendDriveValue(ACSIndexedReadableWritableParameter param, int num, decimal value)
        {
            ACSCommandResponse response = param.Set(num, value);

            if (response.WasSuccessful() == false)
            {
                throw new ApplicationException(response.FailureString());
            }
        }

        protected void SendDriveValue(ACSIndexedReadableWritableParameter param, int num, long value)
        {
            ACSCommandResponse response = param.Set(num, value);

            if (response.WasSuccessful() == false)
            {
                throw new ApplicationException(response.FailureString());
            }
        }

        /// <summary>
        /// String values go through the pseudo-indexed parameter type, which takes the same
        /// index-plus-value form of Set.
        /// </summary>
        protected void SendDriveValue(ACSPseudoIndexedReadableWritableParameter param, int num, string value)
        {
            ACSCommandResponse response = param.Set(num, value);

            if (response.WasSuccessful() == false)
            {
                throw new ApplicationException(response.FailureString());
            }
        }

        //-------------------------

        protected void ReadDriveValue(UserDistanceMeasurement msmt, ACSIndexedReadableWritableParameter param, int num)
        {
            // Indexed reads fetch entry num and, as with the other reads, clear IsModified after
            // storing the parsed decimal.
            msmt.SystemValue = param.Get(num).ResponseValueDecimal();
            msmt.IsModified = false;
        }

        protected void ReadDriveValue(UserVelocityMeasurement msmt, ACSIndexedReadableWritableParameter param, int num)
        {
            msmt.SystemValue = param.Get(num).ResponseValueDecimal();
            msmt.IsModified = false;
        }

        protected void ReadDriveValue(UserAccelerationMeasurement msmt, ACSIndexedReadableWritableParameter param, int num)
        {
            msmt.SystemValue = param.Get(num).ResponseValueDecimal();
            msmt.IsModified = false;
        }

        protected void ReadDriveValue(PercentMeasurement msmt, ACSIndexedReadableWritableParameter param, int num)
        {
            msmt.Value = param.Get(num).ResponseValueDecimal();
            msmt.IsModified = false;
        }

        #endregion
        #endregion
    }

    //------------------------------------------------

    public class OtherActuator : DriveIO, IActuator
    {
        /// <summary>
        /// Stroke and ratio distance start at zero with a range of 0 to 100,000 (100*1000); ratio
        /// revolutions starts at 1 and is limited to whole numbers from 1 to 10,000 (10*1000).
        /// </summary>
        public OtherActuator () 
        {
            ModelName = "";
            Description = "";
            Stroke = new UserDistanceMeasurement(new DistanceMeasurement { Value=0.00M, Min=0, Max=100*1000 });
            RatioDistance = new UserDistanceMeasurement(new DistanceMeasurement { Value=0.0M, Min=0, Max=100*1000 });  //Not .1, as that is default 1 rev drive ratio
            RatioRevolutions = new UserAngularMeasurement{ Value=1.0M, Min=1, Max=10*1000, DecimalPlaces=0 };
        }

        /// <summary>
        /// The three measurements are rebuilt as new objects from the source's, so the copy holds
        /// its own measurement objects rather than the source's.
        /// </summary>
        public OtherActuator(OtherActuator value)
{
            ModelName = value.ModelName;
            Description = value.Description;
            Stroke = new UserDistanceMeasurement(value.Stroke);
            RatioDistance = new UserDistanceMeasurement(value.RatioDistance);
            RatioRevolutions = new UserAngularMeasurement(value.RatioRevolutions);
        }
        #region IActuator Members

        /// <summary>
        /// These members are plain auto-properties; nothing reaches the drive until
        /// SendSettingsToDrive is called.
        /// </summary>
        public string ModelName { get; set; }

        public string Description { get; set; }

        public UserDistanceMeasurement Stroke { get; set; }

        public UserDistanceMeasurement RatioDistance { get; set; }
        
        public UserAngularMeasurement RatioRevolutions { get; set; }

        /// <summary>
        /// Revolutions divided by the ratio distance's SystemValue gives revolutions per
        /// millimetre, then times 25.4 millimetres per inch. Example: 1 revolution over 5 gives
        /// 0.2, so 5.08 turns per inch. A zero distance returns 0 instead of dividing, since
        /// decimal division by zero throws.
        /// </summary>
        public decimal TurnsPerInch()
        {
            decimal turnsPerInch = 0;

            if (RatioDistance.SystemValue != 0)
            {
                decimal revsPerMM = RatioRevolutions.Value/ RatioDistance.SystemValue; //rev per mm
                turnsPerInch = revsPerMM * 25.4M; //yeah, yeah, really needed a constant
            }
            return turnsPerInch;
        }

        /// <summary>
        /// Model and description are written on every call, the three measurements only if
        /// modified, then ATPI is written every time from TurnsPerInch on the current ratio values.
        /// The first failing Set throws and stops the sequence; values already sent stay on the
        /// drive with their flags cleared.
        /// </summary>
        public void SendSettingsToDrive()
        {
            SendDriveValue (ACSCommAPI.Instance.SMODEL, ModelName);
            SendDriveValue (ACSCommAPI.Instance.SDESC, Description);
            SendDriveValue (ACSCommAPI.Instance.ASTRK, Stroke);
            SendDriveValue (ACSCommAPI.Instance.RATD, RatioDistance);
            SendDriveValue(ACSCommAPI.Instance.RATR, RatioRevolutions);
            SendDriveValue(ACSCommAPI.Instance.ATPI, TurnsPerInch());
        }

        /// <summary>
        /// ATPI is not read back; TurnsPerInch recomputes it from the two ratio values read here.
        /// The reads go into the existing measurement objects.
        /// </summary>
        public void ReadSettingsFromDrive()
        {
            ModelName = ACSCommAPI.Instance.SMODEL.Get().ResponseValueString();
            Description = ACSCommAPI.Instance.SDESC.Get().ResponseValueString();

            ReadDriveValue (Stroke, ACSCommAPI.Instance.ASTRK );
            ReadDriveValue(RatioDistance, ACSCommAPI.Instance.RATD);
            ReadDriveValue (RatioRevolutions, ACSCommAPI.Instance.RATR);
        }

        #endregion
    }

    /// <summary>
    /// Position goes to XIPB through the modified-only overload, while EndpointCorrection is a bool
    /// and so is sent on every call.
    /// </summary>
    public class InPositionCriteria : DriveIO
    {
        #region fields and properties
        /// <summary>
        /// Position and SettleTime start null; only Position and EndpointCorrection are exchanged
        /// with the drive by the methods below.
        /// </summary>
        public UserDistanceMeasurement Position { get; set; }
        public UserTimeMeasurement SettleTime { get; set; }
        public bool EndpointCorrection { get; set; }
        #endregion

        public void SendSettingsToDrive()
        {
            SendDriveValue(ACSCommAPI.Instance.XIPB, Position);
            SendDriveValue(ACSCommAPI.Instance.EPC, EndpointCorrection);
        }

        public void ReadSettingsFromDrive()
        {
            // Position must already be assigned, since the read fills the existing measurement
            // object rather than creating one.
            ReadDriveValue(Position, ACSCommAPI.Instance.XIPB);
            EndpointCorrection = ACSCommAPI.Instance.EPC.Get().ResponseValueBool();
        }
    }
  
    //------------------------------------------------
    public class MotionLimits : DriveIO
    {
        #region fields
        #endregion

        #region constructor
        /// <summary>
        /// Creates the three measurements up front so ForceToMaximum, SendSettingsToDrive and
        /// ReadSettingsFromDrive have objects to work on.
        /// </summary>
        public MotionLimits()
        {
            MaximumVelocity = new UserVelocityMeasurement();
            MaximumAccel = new UserAccelerationMeasurement();
            MaximumDecel = new UserAccelerationMeasurement();
        }

        /// <summary>
        /// Velocity is set to its own Max, acceleration to 30 times that maximum velocity, and
        /// deceleration equal to acceleration. Example: a Max of 50 gives velocity 50, acceleration
        /// 1500 and deceleration 1500. Nothing is sent here; SendSettingsToDrive must follow for
        /// the drive to see these values.
        /// </summary>
        public void ForceToMaximum()
        {
            MaximumVelocity.Value = MaximumVelocity.Max;

            MaximumAccel.Value = MaximumVelocity.Max * 30M;
            MaximumDecel.Value = MaximumAccel.Value;
        }
        #endregion

        #region properties 
        public UserVelocityMeasurement MaximumVelocity { get; set; }
        public UserAccelerationMeasurement MaximumAccel { get; set; }
        public UserAccelerationMeasurement MaximumDecel { get; set; }
        #endregion

        #region IDriveIO Members

        /// <summary>
        /// Writes maximum velocity, acceleration and deceleration to XVEL, XACC and XDEC in that
        /// order, each only if modified.
        /// </summary>
        public void SendSettingsToDrive()
        {
            SendDriveValue(ACSCommAPI.Instance.XVEL, MaximumVelocity);
            SendDriveValue(ACSCommAPI.Instance.XACC, MaximumAccel);
            SendDriveValue(ACSCommAPI.Instance.XDEC, MaximumDecel);
        }

        public void ReadSettingsFromDrive()
        {
            ReadDriveValue(MaximumVelocity, ACSCommAPI.Instance.XVEL);
            ReadDriveValue(MaximumAccel, ACSCommAPI.Instance.XACC);
            ReadDriveValue(MaximumDecel, ACSCommAPI.Instance.XDEC);
        }

        #endregion
    }

    //------------------------------------------------
    public class CurrentLimits : DriveIO
    {
        #region fields
        #endregion

        #region properties
        /// <summary>
        /// These properties start null; both methods dereference CurrentLimit and HoldingCurrent,
        /// so those two must be assigned first. OverCurrent is not exchanged by the methods below.
        /// </summary>
        public UserCurrentMeasurement OverCurrent { get; set; }
        public UserCurrentMeasurement CurrentLimit { get; set; }
        public PercentMeasurement HoldingCurrent { get; set; }
        #endregion

        #region IDriveIO Members

        /// <summary>
        /// Sends CurrentLimit to XMCUR and the holding-current percentage to HCURR, each only if
        /// modified.
        /// </summary>
        public void SendSettingsToDrive()
        {
            SendDriveValue(ACSCommAPI.Instance.XMCUR, CurrentLimit);
            SendDriveValue(ACSCommAPI.Instance.HCURR, HoldingCurrent);
        }

        public void ReadSettingsFromDrive()
        {
            ReadDriveValue(CurrentLimit, ACSCommAPI.Instance.XMCUR);
            ReadDriveValue(HoldingCurrent, ACSCommAPI.Instance.HCURR);
        }

        #endregion
    }

    //------------------------------------------------------------------------------
    public class PositiveNegativeLimits : DriveIO
    {
        #region fields
        /// <summary>
        /// Backing fields for the two software limits; the zone limits use auto-properties instead.
        /// </summary>
        private UserDistanceMeasurement SWPositiveLimit_;
        public UserDistanceMeasurement SWNegativeLimit_;

        #endregion 

        #region properties
        /// <summary>
        /// Wraps the backing field with no checks in either accessor.
        /// </summary>
        public UserDistanceMeasurement SWPositiveLimit
        {
            get { return SWPositiveLimit_; }
            set {SWPositiveLimit_ = value;    }
        }

        public UserDistanceMeasurement ZonePositiveLimit { get; set; }
        public UserDistanceMeasurement ZoneNegativeLimit { get; set; }

        public UserDistanceMeasurement SWNegativeLimit
        {
            get { return SWNegativeLimit_; }
            set { SWNegativeLimit_ = value; }
        }

        #endregion

        #region IDriveIO Members

        /// <summary>
        /// Sends the positive software limit, the positive and negative zone limits, then the
        /// negative software limit; a failure partway leaves earlier limits applied.
        /// </summary>
        public void SendSettingsToDrive()
        {
            SendDriveValue(ACSCommAPI.Instance.XSWP, SWPositiveLimit);
            SendDriveValue(ACSCommAPI.Instance.AZNH, ZonePositiveLimit);
            SendDriveValue(ACSCommAPI.Instance.AZNL, ZoneNegativeLimit);
            SendDriveValue(ACSCommAPI.Instance.XSWN, SWNegativeLimit);
        }

        /// <summary>
        /// Reads the same four parameters in the same order into the existing measurement objects,
        /// so all four properties must be assigned first.
        /// </summary>
        public void ReadSettingsFromDrive()
        {
            ReadDriveValue(SWPositiveLimit, ACSCommAPI.Instance.XSWP);
            ReadDriveValue(ZonePositiveLimit, ACSCommAPI.Instance.AZNH);
            ReadDriveValue(ZoneNegativeLimit, ACSCommAPI.Instance.AZNL);
            ReadDriveValue(SWNegativeLimit, ACSCommAPI.Instance.XSWN);
        }

        #endregion
    }
}
