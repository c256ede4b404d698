using Fenlenex.Units;

namespace Fenlenex.Model1
{
    // Various characteristics of the Motor / Servo unit
    public class MotorServo
    {
        // specs

        // motor velocity constant
        // linear relationship: Ke
        public decimal Ke { get; set; }

        // motor torque constant
        // linear relationship: Kt
        public decimal Kt { get; set; }

        // resistance
        public ResistanceMeasurement Resistance { get; set; }

        // inductance
        public InductanceMeasurement Inductance { get; set; }

        // inertia
        public InertiaMeasurement Inertia { get; set; }

        // maximum motor rate
        public AngularVelocityMeasurement MaxRPM { get; set; }

        // torque continuous
        public TorqueMeasurement ContinuousTorque { get; set; }

        // torque peak
        public TorqueMeasurement PeakTorque { get; set; }

        // This will be set to true if an encoder is attached ( the type of encoder may not be known )
        public bool HasEncoder { get; set; }
        // number of pulse lines on the encoder
        public decimal EncoderLinesPerRev { get; set; }
        // number of counts per revolution
        public decimal EncoderCountsPerRev
        {
            // EncoderCountsPerRev is computed whether or not HasEncoder is set. For example, 500
            // lines gives 2000 counts per revolution.
            get
            {
                // encoder decodes the square wave to give 4x the number of counts per revolution
                return EncoderLinesPerRev * 4;
            }
        }
    }
}
