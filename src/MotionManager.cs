/*
 * Keeps the motion settings and drive status that a user interface binds to, and turns user
 * actions into drive commands through ACSCommAPI. Property setters raise PropertyChanged under
 * MotionManagerProperty names, while the real drive state arrives only through OnACSStatusChanged,
 * which the constructor subscribes to the API's status event. Move and the jog methods first send
 * their velocity, acceleration, deceleration and force values, then the run or jog command.
 * EnableDrive, DisableDrive, Home and HostInControl send single commands, and their effect shows
 * up in a later status update.
 */
using System;
using System.ComponentModel;
using Fenlenex.Units;
using ACSCommLink;
using System.Xml.Serialization;

namespace Fenlenex.Model1
{
    // Handles motion control
    public class MotionManager : DriveIO, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Member names are passed to PropertyChanged as text, so a listener must match these
        /// names, which differ from the property names for IndexMoveDelta and isInPosition.
        /// </summary>
        public enum MotionManagerProperty
        {
            MotionEnabled,
            HostInControl,
            RunInProgress,
            TeachEnabled,
            RequestedPosition,
            IndexMoveDelta,
            RequestedVelocity,
            ActualVelocity,
            Acceleration,
            Deceleration,
            ForcePercent,
            isEnabled,
            isHomed,
            isInPosition
        };

        // PropertyChanged event triggered by data changes
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public delegate void MotionManagerStatusChangedHandler();
        // Fired when the acs status has changed
        public event MotionManagerStatusChangedHandler OnMotionManagerStatusChanged;

        public delegate void MMTeachHandler();
        // Fired when the teach happens
        public event MMTeachHandler OnMotionManagerTeach;

        /// <summary>
        /// The status fields are set by OnACSStatusChanged, either through their property setters
        /// or, for _HostInControl, directly.
        /// </summary>
        private bool _MotionEnabled;
        private bool _HostInControl;
        private bool _RunInProgress;
        private bool _TeachEnabled;
        private UserDistanceMeasurement _RequestedPosition;
        private UserDistanceMeasurement _IndexMoveDelta;
        private UserVelocityMeasurement _RequestedVelocity;
        private UserVelocityMeasurement _ActualVelocity;
        private UserAccelerationMeasurement _Acceleration;
        private UserAccelerationMeasurement _Deceleration;
        private PercentMeasurement _ForcePercent;
        private bool _isEnabled;
        private bool _isHomed;
        private bool _isInPosition;

        /// <summary>
        /// Subscribes to the shared API's status event, so every status report updates this object;
        /// MotionEnabled starts false.
        /// </summary>
        public MotionManager() : base()
        {
            ACSCommAPI.Instance.OnACSStatusChanged += this.OnACSStatusChanged;
            MotionEnabled = false;

        }

        // Whether or not motion is interlocked
        [XmlIgnore]
        public bool MotionEnabled
        {
            get
            {
                return _MotionEnabled;
            }

            // Unlike the status properties, this setter notifies on every assignment, even when
            // the value is unchanged.
            set
            {
                _MotionEnabled = value;
                OnPropertyChanged(MotionManagerProperty.MotionEnabled);
            }
        }

        [XmlIgnore]
        public bool HostInControl
        {
            get
            {
                return _HostInControl;
            }

            // Does not store the value: it sends CTRON or CTROFF, and HostInControl only changes
            // when a later status report carries or lacks the MST_Modbus flag.
            set
            {
                if (value)
                    ACSCommAPI.Instance.CTRON.Send();
                else
                    ACSCommAPI.Instance.CTROFF.Send();
            }
        }

        [XmlIgnore]
        public bool RunInProgress
        {
            get
            {
                return _RunInProgress;
            }

            set
            {
                // Notifies only when the value changes; TeachEnabled, isEnabled, isHomed and
                // isMotionComplete follow the same rule.
                if (value != _RunInProgress)
                {
                    _RunInProgress = value;
                    OnPropertyChanged(MotionManagerProperty.RunInProgress);
                }
            }
        }

        [XmlIgnore]
        public bool TeachEnabled
        {
            get
            {
                return _TeachEnabled;
            }

            set
            {
                if (_TeachEnabled != value)
                {
                    _TeachEnabled = value;
                    OnPropertyChanged(MotionManagerProperty.TeachEnabled);
                }
            }
        }

        /// <summary>
        /// Acts only if the last status report showed the drive disabled, and clears faults before
        /// DRVON is sent.
        /// </summary>
        public void EnableDrive()
        {
            if (!isEnabled)
            {
                ACSCommAPI.Instance.CLFAULTS.Send();
                ACSCommAPI.Instance.DRVON.Send();
            }
        }

        /// <summary>
        /// Sends DRVOFF only when the last status report showed the drive enabled.
        /// </summary>
        public void DisableDrive()
        {
            if (isEnabled)
            {
                ACSCommAPI.Instance.DRVOFF.Send();
            }
        }

        public void Home()
        {
            // Clearing isHomed first means a status report with MST_HOMED after homing raises a
            // change back to true.
            isHomed = false;
            SendDriveCommand(ACSCommAPI.Instance.HOME);
        }

        /// <summary>
        /// Position, velocity, acceleration, deceleration and force are sent before RUN, so the
        /// values set through the properties at call time are in place when RUN is issued.
        /// </summary>
        public void Move()
        {
            SendDriveValue(ACSCommAPI.Instance.POS, RequestedPosition);
            SendDriveValue(ACSCommAPI.Instance.VEL, RequestedVelocity);
            SendDriveValue(ACSCommAPI.Instance.ACC, Acceleration);
            SendDriveValue(ACSCommAPI.Instance.DEC, Deceleration);
            SendDriveValue(ACSCommAPI.Instance.FORCE, ForcePercent);

            SendDriveCommand(ACSCommAPI.Instance.RUN);
        }

        // requested position
        public UserDistanceMeasurement RequestedPosition
        {
            get
            {
                return _RequestedPosition;
            }
            set
            {
                _RequestedPosition = value;
                OnPropertyChanged(MotionManagerProperty.RequestedPosition);
            }
        }

        // actual position
        public UserDistanceMeasurement ActualPosition
        {
            get
            {
                // Reads CPOS from the drive on every access instead of caching it; a failed reply
                // throws ApplicationException with the failure text.
                ACSCommandResponse resp = ACSCommAPI.Instance.CPOS.Get();
                if (!resp.WasSuccessful())
                {
                    throw new ApplicationException(resp.FailureString());
                }
                decimal val = resp.ResponseValueDecimal();

                // Only Value is set on the wrapped DistanceMeasurement, and its other members keep
                // their defaults.
                return new UserDistanceMeasurement(new DistanceMeasurement { Value = val});
            }
        }

        // incremental move distance
        public UserDistanceMeasurement IncrementalMoveDelta
        {
            get
            {
                return _IndexMoveDelta;
            }
            // Notifies under the IndexMoveDelta name, not IncrementalMoveDelta.
            set
            {
                _IndexMoveDelta = value;
                OnPropertyChanged(MotionManagerProperty.IndexMoveDelta);
            }
        }

        // requested velocity
        public UserVelocityMeasurement RequestedVelocity
        {
            get
            {
                return _RequestedVelocity;
            }
            set
            {
                _RequestedVelocity = value;
                OnPropertyChanged(MotionManagerProperty.RequestedVelocity);
            }
        }

        // actual velocity
        public UserVelocityMeasurement ActualVelocity
        {
            get
            {
                return _ActualVelocity;
            }
            set
            {
                _ActualVelocity = value;
                OnPropertyChanged(MotionManagerProperty.ActualVelocity);
            }
        }

        // acceleration
        public UserAccelerationMeasurement Acceleration
        {
            get
            {
                return _Acceleration;
            }
            set
            {
                _Acceleration = value;
                OnPropertyChanged(MotionManagerProperty.Acceleration);
            }
        }

        // deceleration
        public UserAccelerationMeasurement Deceleration
        {
            get
            {
                return _Deceleration;
            }
            set
            {
                _Deceleration = value;
                OnPropertyChanged(MotionManagerProperty.Deceleration);
            }
        }

        public PercentMeasurement ForcePercent
        {
            get
            {
                return _ForcePercent;
            }
            set
            {
                _ForcePercent = value;
                OnPropertyChanged(MotionManagerProperty.ForcePercent);
            }
        }

        /// <summary>
        /// The jog settings are sent only by SetJogV_A_D and raise no change notifications.
        /// </summary>
        public UserVelocityMeasurement JogVelocity { get; set; }
        public UserAccelerationMeasurement JogAcceleration { get; set; }
        public UserAccelerationMeasurement JogDeceleration { get; set; }
        public PercentMeasurement JogForcePercent { get; set; }


        [XmlIgnore]
        public bool isEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    OnPropertyChanged(MotionManagerProperty.isEnabled);
                }
            }
        }

        [XmlIgnore]
        public bool isHomed
        {
            get
            {
                return _isHomed;
            }
            set
            {
                if (_isHomed != value)
                {
                    _isHomed = value;
                    OnPropertyChanged(MotionManagerProperty.isHomed);
                }
            }
        }

        [XmlIgnore]
        public bool isMotionComplete
        {
            get
            {
                return _isInPosition;
            }
            // Notifies under the isInPosition name.
            set
            {
                if (_isInPosition != value)
                {
                    _isInPosition = value;
                    OnPropertyChanged(MotionManagerProperty.isInPosition);
                }
            }
        }

        // Update the values for the status 
        // Sets the status for all known output signals based on corresponding system state
        private void OnACSStatusChanged(ACSCommAPI.STATType status, ACSCommAPI.FAULTType faults, ACSCommAPI.INPUTType inputs, ACSCommAPI.OUTPUTType outputs)
        {
            // Each flag is pushed through a property setter, which notifies only on change; motion
            // counts as complete whenever MST_MOTOR is clear.
            isEnabled = status.HasFlag(ACSCommAPI.STATType.MST_DRIVE);
            isHomed = status.HasFlag(ACSCommAPI.STATType.MST_HOMED);
            isMotionComplete = !status.HasFlag(ACSCommAPI.STATType.MST_MOTOR);

            // Host control is written to the field directly because the HostInControl setter would
            // send CTRON or CTROFF back to the drive.
            bool hostInControl = status.HasFlag(ACSCommAPI.STATType.MST_Modbus);
            if (hostInControl != _HostInControl)
            {
                _HostInControl = hostInControl;
                OnPropertyChanged(MotionManagerProperty.HostInControl);
            }

            // notify subscribers that the drive status has changed
            if (OnMotionManagerStatusChanged != null)
                OnMotionManagerStatusChanged();
        }

        // Raise PropertyChanged for the given property
        protected void OnPropertyChanged(MotionManagerProperty property)
        {
            // The handler is copied first, so a listener that is removed meanwhile does not leave
            // a null to call.
            var handler = this.PropertyChanged;
            // While one notification is being delivered, any notification raised from inside a
            // handler is dropped, not queued, so a handler that sets another property cannot
            // re-enter.
            if (handler != null && !_handlingPropertyChange)
            {
                _handlingPropertyChange = true;
                handler(this, new PropertyChangedEventArgs(property.ToString()));
                _handlingPropertyChange = false;
            }
        }
        private bool _handlingPropertyChange = false;

        #region jog

        /// <summary>
        /// JMODE is set to 0 before the jog values. FORCE is the same parameter Move uses, so a jog
        /// replaces the force sent by the last Move, and Move sends its own force again each time.
        /// </summary>
        private void SetJogV_A_D()
        {
            SendDriveValue(ACSCommAPI.Instance.JMODE, 0);
            SendDriveValue(ACSCommAPI.Instance.JVEL, JogVelocity);
            SendDriveValue(ACSCommAPI.Instance.JACC, JogAcceleration);
            SendDriveValue(ACSCommAPI.Instance.JDEC, JogDeceleration);
            SendDriveValue(ACSCommAPI.Instance.FORCE, JogForcePercent);
        }

        // Jog forward
        public void JogForwardStart()
        {
            SetJogV_A_D();
            SendDriveCommand(ACSCommAPI.Instance.JFW);
        }

        // Jog backward
        public void JogReverseStart()
        {
            SetJogV_A_D();
            SendDriveCommand(ACSCommAPI.Instance.JRV);
        }

        // Stop jogging
        public void JogStop()
        {
            // Only JOFF is sent, and no jog values are changed.
            SendDriveCommand(ACSCommAPI.Instance.JOFF);
        }

        #endregion jog

        /// <summary>
        /// Sends nothing to the drive. When TeachEnabled is set it only raises
        /// OnMotionManagerTeach, whose handlers run on the calling thread; otherwise it does
        /// nothing.
        /// </summary>
        public void Teach()
        {
            // check & ensure teach is currently enabled
            if (TeachEnabled)
            {
                // notify we're sending a teach - any listeners are on the same thread as this call
                if (OnMotionManagerTeach != null)
                    OnMotionManagerTeach();
            }
        }
    }
}
