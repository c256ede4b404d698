// Stand-in for the drive's communication library: the parameter, command and response types the
// model calls, passing every read, write and command to the in-memory drive.
using System.Globalization;

namespace ACSCommLink
{
    /// <summary>
    /// The drive's answer: the value read, "OK", or a refusal that starts with "ERR:".
    /// </summary>
    public class ACSCommandResponse
    {
        public ACSCommandResponse(string name, string response)
        {
            Name = name;
            Response = response;
        }

        public string Name { get; private set; }

        public string Response { get; private set; }

        public bool WasSuccessful()
        {
            return !Response.StartsWith("ERR:");
        }

        public string FailureString()
        {
            return string.Format("{0}: {1}", Name, Response);
        }

        public string ResponseValue()
        {
            return Response;
        }

        public string ResponseValueString()
        {
            return ResponseValue();
        }

        /// <summary>
        /// A value never written reads as 0.
        /// </summary>
        public decimal ResponseValueDecimal()
        {
            return Response.Length == 0 ? 0 : decimal.Parse(Response, NumberStyles.Number, CultureInfo.InvariantCulture);
        }

        public long ResponseValueLong()
        {
            return (long)ResponseValueDecimal();
        }

        public bool ResponseValueBool()
        {
            return ResponseValueLong() != 0;
        }
    }

    public class ACSReadableWritableParameter
    {
        private readonly string name_;

        public ACSReadableWritableParameter(string name)
        {
            name_ = name;
        }

        public ACSCommandResponse Get()
        {
            return ACSCommAPI.Instance.Drive.Read(name_);
        }

        public ACSCommandResponse Set(string value)
        {
            return ACSCommAPI.Instance.Drive.Write(name_, value);
        }

        public ACSCommandResponse Set(decimal value)
        {
            return Set(value.ToString(CultureInfo.InvariantCulture));
        }

        public ACSCommandResponse Set(long value)
        {
            return Set(value.ToString(CultureInfo.InvariantCulture));
        }

        public ACSCommandResponse Set(bool value)
        {
            return Set(value ? 1L : 0L);
        }
    }

    /// <summary>
    /// One value per move number.
    /// </summary>
    public class ACSIndexedReadableWritableParameter
    {
        private readonly string name_;

        public ACSIndexedReadableWritableParameter(string name)
        {
            name_ = name;
        }

        public ACSCommandResponse Get(int num)
        {
            return ACSCommAPI.Instance.Drive.Read(InMemoryDrive.IndexedName(name_, num));
        }

        public ACSCommandResponse Set(int num, string value)
        {
            return ACSCommAPI.Instance.Drive.Write(InMemoryDrive.IndexedName(name_, num), value);
        }

        public ACSCommandResponse Set(int num, decimal value)
        {
            return Set(num, value.ToString(CultureInfo.InvariantCulture));
        }

        public ACSCommandResponse Set(int num, long value)
        {
            return Set(num, value.ToString(CultureInfo.InvariantCulture));
        }
    }

    /// <summary>
    /// A text value per move number.
    /// </summary>
    public class ACSPseudoIndexedReadableWritableParameter : ACSIndexedReadableWritableParameter
    {
        public ACSPseudoIndexedReadableWritableParameter(string name) : base(name)
        {
        }
    }

    public class ACSCommand
    {
        private readonly string name_;

        public ACSCommand(string name)
        {
            name_ = name;
        }

        public ACSCommandResponse Send()
        {
            return ACSCommAPI.Instance.Drive.Execute(name_, 0);
        }
    }

    /// <summary>
    /// A command that takes a move number.
    /// </summary>
    public class ACSIndexedCommand
    {
        private readonly string name_;

        public ACSIndexedCommand(string name)
        {
            name_ = name;
        }

        public ACSCommandResponse Send(int num)
        {
            return ACSCommAPI.Instance.Drive.Execute(name_, num);
        }
    }
}
