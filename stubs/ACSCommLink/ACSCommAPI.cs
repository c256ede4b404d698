// Stand-in for the drive's communication library, which is outside code that can't be had here:
// only the members the model calls, written from its callers, over the in-memory drive in
// InMemoryDrive.cs.
using System;
using System.Linq;

namespace ACSCommLink
{
    /// <summary>
    /// The one connection to the drive: a member for each drive parameter and command, and the
    /// drive's status reports.
    /// </summary>
    public class ACSCommAPI
    {
        #region enums

        public enum MotorTypeEnum { Rotary, StepperOpenLoop };
        public enum ActuatorStrokeUnits { DISTANCE };
        public enum DigitalInputConfiguration { NotUsed = 0, AbortHome, Jog, GearingMode, Home, ModeSel0, ModeSel1 };
        public enum DigitalOutputConfiguration { NotUsed = 0, ServoCmdStatus };

        [Flags]
        public enum STATType { MST_DRIVE = 1, MST_HOMED = 2, MST_MOTOR = 4, MST_Modbus = 8 };
        [Flags]
        public enum FAULTType { };
        [Flags]
        public enum INPUTType { };
        [Flags]
        public enum OUTPUTType { };

        #endregion

        #region singleton and status

        private static ACSCommAPI instance_;

        public static ACSCommAPI Instance
        {
            get
            {
                if (instance_ == null)
                {
                    instance_ = new ACSCommAPI();
                }
                return instance_;
            }
        }

        internal readonly InMemoryDrive Drive = new InMemoryDrive();

        public delegate void ACSStatusChangedHandler(STATType status, FAULTType faults, INPUTType inputs, OUTPUTType outputs);

        /// <summary>
        /// Raised with the drive's status after every command it accepts.
        /// </summary>
        public event ACSStatusChangedHandler OnACSStatusChanged;

        private ACSCommAPI()
        {
            Drive.StatusChanged += status =>
            {
                if (OnACSStatusChanged != null)
                    OnACSStatusChanged(status, 0, 0, 0);
            };
        }

        /// <summary>
        /// Text that names no unit gives the fallback.
        /// </summary>
        public static ActuatorStrokeUnits ToActuatorStrokeUnits(string text, ActuatorStrokeUnits fallback)
        {
            return Enum.GetNames(typeof(ActuatorStrokeUnits)).Contains(text) ? (ActuatorStrokeUnits)Enum.Parse(typeof(ActuatorStrokeUnits), text) : fallback;
        }

        #endregion

        #region parameters

        // drive, actuator and motor
        public readonly ACSReadableWritableParameter DRVNAME = new ACSReadableWritableParameter("DRVNAME"), DRVSERIAL = new ACSReadableWritableParameter("DRVSERIAL"),
            OEN = new ACSReadableWritableParameter("OEN"), OMEN = new ACSReadableWritableParameter("OMEN"), REVDIR = new ACSReadableWritableParameter("REVDIR"),
            AMDL = new ACSReadableWritableParameter("AMDL"), SSIZE = new ACSReadableWritableParameter("SSIZE"), SSNL = new ACSReadableWritableParameter("SSNL"),
            ATPI = new ACSReadableWritableParameter("ATPI"), SUNIT = new ACSReadableWritableParameter("SUNIT"), ASTRK = new ACSReadableWritableParameter("ASTRK"),
            SMMOUNT = new ACSReadableWritableParameter("SMMOUNT"), SMOPT = new ACSReadableWritableParameter("SMOPT"), SMODEL = new ACSReadableWritableParameter("SMODEL"),
            SDESC = new ACSReadableWritableParameter("SDESC"), RATD = new ACSReadableWritableParameter("RATD"), RATR = new ACSReadableWritableParameter("RATR"),
            SMTYPE = new ACSReadableWritableParameter("SMTYPE"), SMDESC = new ACSReadableWritableParameter("SMDESC"), MDEG = new ACSReadableWritableParameter("MDEG"),
            MRES = new ACSReadableWritableParameter("MRES"), MIND = new ACSReadableWritableParameter("MIND"), INERT = new ACSReadableWritableParameter("INERT"),
            MRPM = new ACSReadableWritableParameter("MRPM"), MCURR = new ACSReadableWritableParameter("MCURR"), XMHC = new ACSReadableWritableParameter("XMHC"),
            XMTRQ = new ACSReadableWritableParameter("XMTRQ"), ENCP = new ACSReadableWritableParameter("ENCP"), ENCRES = new ACSReadableWritableParameter("ENCRES");

        // IO, homing and faults
        public readonly ACSReadableWritableParameter DITHREE = new ACSReadableWritableParameter("DITHREE"), DIFOUR = new ACSReadableWritableParameter("DIFOUR"),
            DISEVEN = new ACSReadableWritableParameter("DISEVEN"), DIEIGHT = new ACSReadableWritableParameter("DIEIGHT"), DOFOUR = new ACSReadableWritableParameter("DOFOUR"),
            HMODE = new ACSReadableWritableParameter("HMODE"), HDIR = new ACSReadableWritableParameter("HDIR"), HVELS = new ACSReadableWritableParameter("HVELS"),
            HVELO = new ACSReadableWritableParameter("HVELO"), HACC = new ACSReadableWritableParameter("HACC"), HDEC = new ACSReadableWritableParameter("HDEC"),
            HOFFS = new ACSReadableWritableParameter("HOFFS"), HFORCE = new ACSReadableWritableParameter("HFORCE"), HAUTO = new ACSReadableWritableParameter("HAUTO"),
            PLEN = new ACSReadableWritableParameter("PLEN"), PLAC = new ACSReadableWritableParameter("PLAC"), NLEN = new ACSReadableWritableParameter("NLEN"),
            NLAC = new ACSReadableWritableParameter("NLAC"), PEEN = new ACSReadableWritableParameter("PEEN"), PEAC = new ACSReadableWritableParameter("PEAC"),
            ESEN = new ACSReadableWritableParameter("ESEN"), ESAC = new ACSReadableWritableParameter("ESAC");

        // safety and motion
        public readonly ACSReadableWritableParameter XIPB = new ACSReadableWritableParameter("XIPB"), EPC = new ACSReadableWritableParameter("EPC"),
            XPER = new ACSReadableWritableParameter("XPER"), XVEL = new ACSReadableWritableParameter("XVEL"), XACC = new ACSReadableWritableParameter("XACC"),
            XDEC = new ACSReadableWritableParameter("XDEC"), XMCUR = new ACSReadableWritableParameter("XMCUR"), HCURR = new ACSReadableWritableParameter("HCURR"),
            XSWP = new ACSReadableWritableParameter("XSWP"), AZNH = new ACSReadableWritableParameter("AZNH"), AZNL = new ACSReadableWritableParameter("AZNL"),
            XSWN = new ACSReadableWritableParameter("XSWN"), POS = new ACSReadableWritableParameter("POS"), VEL = new ACSReadableWritableParameter("VEL"),
            ACC = new ACSReadableWritableParameter("ACC"), DEC = new ACSReadableWritableParameter("DEC"), FORCE = new ACSReadableWritableParameter("FORCE"),
            JMODE = new ACSReadableWritableParameter("JMODE"), JVEL = new ACSReadableWritableParameter("JVEL"), JACC = new ACSReadableWritableParameter("JACC"),
            JDEC = new ACSReadableWritableParameter("JDEC"), CPOS = new ACSReadableWritableParameter("CPOS");

        // stored moves
        public readonly ACSIndexedReadableWritableParameter iMOTT = new ACSIndexedReadableWritableParameter("iMOTT"), iPOS = new ACSIndexedReadableWritableParameter("iPOS"),
            iVEL = new ACSIndexedReadableWritableParameter("iVEL"), iACC = new ACSIndexedReadableWritableParameter("iACC"), iDEC = new ACSIndexedReadableWritableParameter("iDEC"),
            iFORCE = new ACSIndexedReadableWritableParameter("iFORCE");
        public readonly ACSPseudoIndexedReadableWritableParameter iSP = new ACSPseudoIndexedReadableWritableParameter("iSP");

        #endregion

        #region commands

        public readonly ACSCommand DRVON = new ACSCommand("DRVON"), DRVOFF = new ACSCommand("DRVOFF"), CLFAULTS = new ACSCommand("CLFAULTS"),
            CTRON = new ACSCommand("CTRON"), CTROFF = new ACSCommand("CTROFF"), HOME = new ACSCommand("HOME"), RUN = new ACSCommand("RUN"),
            JFW = new ACSCommand("JFW"), JRV = new ACSCommand("JRV"), JOFF = new ACSCommand("JOFF"),
            FLSTO = new ACSCommand("FLSTO"), FLRET = new ACSCommand("FLRET"), FLDEFAULT = new ACSCommand("FLDEFAULT");
        public readonly ACSIndexedCommand iRUN = new ACSIndexedCommand("iRUN");

        #endregion
    }
}
