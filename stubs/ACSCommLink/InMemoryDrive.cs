// Stand-in for the drive itself, a device that isn't here: it keeps the parameters, a flash copy,
// the status flags and the axis position in memory, and moves at once.
using System;
using System.Collections.Generic;
using System.Globalization;
using STATType = ACSCommLink.ACSCommAPI.STATType;

namespace ACSCommLink
{
    internal class InMemoryDrive
    {
        private const string serialNumber = "IMD-0001";
        private const string accepted = "OK";

        private Dictionary<string, string> parameters_ = new Dictionary<string, string>();
        private Dictionary<string, string> flash_ = new Dictionary<string, string>();
        private STATType status_;
        private decimal position_;

        internal event Action<STATType> StatusChanged;

        internal static string IndexedName(string name, int num)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}[{1}]", name, num);
        }

        /// <summary>
        /// A parameter never written reads as empty text; CPOS reads the position and DRVSERIAL the
        /// drive's serial number.
        /// </summary>
        internal ACSCommandResponse Read(string name)
        {
            string value;
            if (name == "CPOS")
                value = position_.ToString(CultureInfo.InvariantCulture);
            else if (name == "DRVSERIAL")
                value = serialNumber;
            else if (!parameters_.TryGetValue(name, out value))
                value = "";
            return new ACSCommandResponse(name, value);
        }

        internal ACSCommandResponse Write(string name, string value)
        {
            parameters_[name] = value;
            return new ACSCommandResponse(name, accepted);
        }

        /// <summary>
        /// Runs a command; an accepted one reports the status that follows it.
        /// </summary>
        internal ACSCommandResponse Execute(string command, int num)
        {
            string refusal = Run(command, num);
            if (refusal == null && StatusChanged != null)
                StatusChanged(status_);
            return new ACSCommandResponse(command, refusal ?? accepted);
        }

        /// <summary>
        /// Returns null when the command is accepted, else the refusal.
        /// </summary>
        private string Run(string command, int num)
        {
            switch (command)
            {
                case "DRVON": status_ |= STATType.MST_DRIVE; return null;
                case "DRVOFF": status_ &= ~STATType.MST_DRIVE; return null;
                case "CLFAULTS": return null;
                case "CTRON": status_ |= STATType.MST_Modbus; return null;
                case "CTROFF": status_ &= ~STATType.MST_Modbus; return null;
                case "JOFF": status_ &= ~STATType.MST_MOTOR; return null;
                case "FLSTO": flash_ = new Dictionary<string, string>(parameters_); return null;
                case "FLRET": parameters_ = new Dictionary<string, string>(flash_); return null;
                case "FLDEFAULT": parameters_.Clear(); return null;
            }
            if (!status_.HasFlag(STATType.MST_DRIVE))
                return "ERR:Drive disabled";
            switch (command)
            {
                case "HOME":
                    position_ = 0;
                    status_ |= STATType.MST_HOMED;
                    return null;
                case "JFW":
                case "JRV":
                    status_ |= STATType.MST_MOTOR;
                    return null;
                case "RUN":
                    decimal target = Read("POS").ResponseValueDecimal();
                    if (target == position_)
                        return "ERR:Already in target position";
                    position_ = target;
                    return null;
                case "iRUN":
                    return RunStoredMove(num);
            }
            return "ERR:Unknown command";
        }

        /// <summary>
        /// iMOTT gives the move type: 0 absolute, 1 incremental positive, 2 incremental negative.
        /// </summary>
        private string RunStoredMove(int num)
        {
            decimal distance = Read(IndexedName("iPOS", num)).ResponseValueDecimal();
            switch (Read(IndexedName("iMOTT", num)).ResponseValueLong())
            {
                case 0: position_ = distance; return null;
                case 1: position_ += distance; return null;
                case 2: position_ -= distance; return null;
            }
            return "ERR:Move type cannot run";
        }
    }
}
