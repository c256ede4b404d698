/*
 * Holds one numbered move for the drive (type, target distance, velocity, acceleration,
 * deceleration and force percentage) and moves those values to and from the drive. Each drive
 * parameter is addressed by the record's number. SendSettingsToDrive writes all seven values under
 * that index, and ReadSettingsFromDrive fills the record back from the same index. Run pushes the
 * settings first and then issues the run command for that index. The UpdateMotionLimits overloads
 * reset the allowed ranges of the measurements from limits passed in by the caller.
 */
using System;
using System.Xml.Serialization;
using Fenlenex.Units;
using ACSCommLink;
using System.Diagnostics;

namespace Fenlenex.Model1
{
    public class ModeSetupRecord : DriveIO
    {
        #region Move Enums

        /// <summary>
        /// The drive receives and returns the type as its numeric value, from Absolute = 0 through
        /// JogNeg = 4. Reordering these members changes what is sent and how values read back are
        /// parsed.
        /// </summary>
        public enum MoveType
        {
            Absolute,
            IncrPos,
            IncrNeg,
            JogPos,
            JogNeg
        }
        #endregion

        #region Private Variables

        /// <summary>
        /// Index under which each parameter of this move is sent, read and run; it is cast to int
        /// for each drive call.
        /// </summary>
        private uint _positionNumber;
        private string _positionLabel;
        private MoveType _type;
        private UserDistanceMeasurement _distance;
        private UserVelocityMeasurement _velocity;
        private UserAccelerationMeasurement _acceleration;
        private UserAccelerationMeasurement _deceleration;
        private PercentMeasurement _forcePercent;

        #endregion

        #region Constructors
        /// <summary>
        /// Leaves every field at its default, so the measurements stay null until they are set
        /// through the properties, as XML deserialization does. isValid, UpdateMotionLimits and the
        /// send and read methods need them set.
        /// </summary>
        public ModeSetupRecord()
        {
        }
        public ModeSetupRecord(uint digitalInputTrigger, string label, MoveType type,
            UserDistanceMeasurement position, UserVelocityMeasurement velocity,
            UserAccelerationMeasurement acceleration, UserAccelerationMeasurement deceleration,
            PercentMeasurement pushPercent)
        {
            _positionNumber = digitalInputTrigger;
            _positionLabel = label;
            _type = type;
            _distance = position;
            _velocity = velocity;
            _acceleration = acceleration;
            _deceleration = deceleration;
            _forcePercent = pushPercent;
        }

        /// <summary>
        /// Copies the measurements through their own copy constructors, so the new record can be
        /// edited without changing val. The label string is shared, which is harmless because
        /// strings are immutable.
        /// </summary>
        public ModeSetupRecord(ModeSetupRecord val)
        {
            _positionNumber = val._positionNumber;
            _positionLabel = val._positionLabel;
            _type = val._type;
            _distance = new UserDistanceMeasurement(val._distance);
            _velocity = new UserVelocityMeasurement(val._velocity);
            _acceleration = new UserAccelerationMeasurement(val._acceleration);
            _deceleration = new UserAccelerationMeasurement(val._deceleration);
            _forcePercent = new PercentMeasurement(val._forcePercent);
        }
        #endregion

        #region Properties
        public uint Num
        {
            get { return this._positionNumber; }
            set { _positionNumber = value; }
        }
        public string Label
        {
            get { return this._positionLabel; }
            set { _positionLabel = value; }
        }
        public MoveType Type
        {
            get { return this._type; }
            set { _type = value; }
        }
        public UserDistanceMeasurement Distance
        {
            get { return this._distance; }
            set { _distance = value; }
        }
        public UserVelocityMeasurement Velocity
        {
            get { return this._velocity; }
            set { _velocity = value; }
        }
        public UserAccelerationMeasurement Accel
        {
            get { return this._acceleration; }
            set { _acceleration = value; }
        }
        public UserAccelerationMeasurement Decel
        {
            get { return this._deceleration; }
            set { _deceleration = value; }
        }
        public PercentMeasurement ForcePercent
        {
            get { return this._forcePercent; }
            set { _forcePercent = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Zero is the only rejected value; negative values pass.
        /// </summary>
        private bool isValidValue(decimal value)
        {
            return (value != 0);
        }

        /// <summary>
        /// True if move is valid (nonzero)
        /// </summary>
        public bool isValid()
        {
            // Only velocity, acceleration and deceleration are checked, so a record built by the
            // list's Initialize, with all three at zero, is invalid until they are set. Distance
            // and force percent are not looked at.
            return (isValidValue(Velocity.Value) && isValidValue(Accel.Value) && isValidValue(Decel.Value));
        }

        /// <summary>
        /// Run this move
        /// </summary>
        public void Run()
        {
            // The settings are pushed before running so the drive runs the values shown here. A
            // failed send throws, and the run command is not issued.
            SendSettingsToDrive();
            SendDriveCommand(ACSCommAPI.Instance.iRUN, (int)Num);
        }

        /// <summary>
        /// Takes both bounds from the given distance, so a limit of 0 to 500 makes this record's
        /// distance range 0 to 500.
        /// </summary>
        public void UpdateMotionLimits(UserDistanceMeasurement value)
        {
            Distance.Min = value.Min;
            Distance.Max = value.Max;
        }

        /// <summary>
        /// Uses the given velocity's current value, not its Max, as the upper bound: a limit
        /// measurement holding 50 gives this record a range of 0 to 50.
        /// </summary>
        public void UpdateMotionLimits(UserVelocityMeasurement value)
        {
            Velocity.Min = 0;
            Velocity.Max = value.Value;
        }

        /// <summary>
        /// One acceleration limit bounds both acceleration and deceleration, each from 0 to the
        /// given value.
        /// </summary>
        public void UpdateMotionLimits(UserAccelerationMeasurement value)
        {
            Accel.Min = 0;
            Accel.Max = value.Value;
            Decel.Min = 0;
            Decel.Max = value.Value;
        }
        public void SendSettingsToDrive()
        {
            ACSCommAPI acs = ACSCommAPI.Instance;

            try
            {
                // Stops at the first failing parameter. The rest are not sent and the error is
                // traced, then rethrown.
                SendDriveValue(acs.iSP, (int)Num, _positionLabel);
                SendDriveValue(acs.iMOTT, (int)Num, (long)Type);
                SendDriveValue(acs.iPOS, (int)Num, Distance);
                SendDriveValue(acs.iVEL, (int)Num, Velocity);
                SendDriveValue(acs.iACC, (int)Num, Accel);
                SendDriveValue(acs.iDEC, (int)Num, Decel);
                SendDriveValue(acs.iFORCE, (int)Num, ForcePercent);
            }

            catch (Exception ex)
            {
               Trace.WriteLine(String.Format("exception: {0}", ex.Message));
               throw;
            }
        }

        /// <summary>
        /// Reads the same seven parameters that SendSettingsToDrive writes, from the entry at index
        /// Num, and replaces the values held here.
        /// </summary>
        public void ReadSettingsFromDrive()
        {
            ACSCommAPI acs = ACSCommAPI.Instance;

            Label = acs.iSP.Get((int)Num).ResponseValueString();
            // The drive returns the type as a number; turning it into a string lets Enum.Parse map
            // it onto MoveType, so 3 becomes JogPos.
            Type = (MoveType) Enum.Parse(typeof (MoveType), acs.iMOTT.Get((int)Num).ResponseValueLong().ToString());
            ReadDriveValue(Distance, acs.iPOS, (int)Num);
            ReadDriveValue(Velocity, acs.iVEL, (int)Num);
            ReadDriveValue(Accel, acs.iACC, (int)Num);
            ReadDriveValue(Decel, acs.iDEC, (int)Num);
            ReadDriveValue(ForcePercent, acs.iFORCE, (int)Num);
        }
        #endregion
    }
}
