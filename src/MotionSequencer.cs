/*
 * Steps through a table of up to 16 slots, each holding the index of a mode setup record on the
 * drive or marked unused, and starts one move per RunNext call. RunNext finds the next runnable
 * slot from NextPosition, runs its record and advances NextPosition, wrapping to slot 0 when
 * Continuous is set. Records come from the shared DriveActuatorMotorAssembly instance, so the
 * drive's record list must be loaded before slots are checked or run.
 */
namespace Fenlenex.Model1
{
    using System;
    using System.Xml.Serialization;

    public class MotionSequencer
    {
        public const int MaxSequences = 16;
        public const int UnusedSequence = -1;
        public int[] SequenceList;
        private int skippedCount;
        /// <summary>
        /// This flag is left out of XML, while the public slot list, Continuous and NextPosition
        /// are written.
        /// </summary>
        [XmlIgnore]
        public bool RunInProgress;
        public bool Continuous;
        public int NextPosition;

        public MotionSequencer()
        {
            this.Reset();
        }

        /// <summary>
        /// Returns the first runnable slot at or after index. If there is none and Continuous is
        /// set, it searches again from slot 0 up to index, and -1 means nothing can run.
        /// </summary>
        private int FindNextRunnable(int index)
        {
            int nextRunnable = -1;
            for (int i = index; i < this.SequenceList.Length; i++)
            {
                if (this.IsRunnable(i))
                {
                    nextRunnable = i;
                    break;
                }
            }
            if ((nextRunnable == -1) && this.Continuous)
            {
                for (int j = 0; j < index; j++)
                {
                    if (this.IsRunnable(j))
                    {
                        nextRunnable = j;
                        break;
                    }
                }
            }
            return nextRunnable;
        }

        private bool isIndexValid(int index)
        {
            return index >= 0 && index <= this.SequenceList.Length && this.SequenceList[index] < DriveActuatorMotorAssembly.Instance.Drive.ModeSetupRecordList.numberOfModeSetupRecords;
        }

        private bool IsRunnable(int index)
        {
            bool runnable = false;
            if (this.isIndexValid(index) && !this.isSequenceUnused(index))
            {
                ModeSetupRecord record = DriveActuatorMotorAssembly.Instance.Drive.ModeSetupRecordList.modeSetupRecords[this.SequenceList[index]];
                // Jog moves are skipped, as is any record whose velocity, acceleration or
                // deceleration is zero or negative.
                if (record.Type != ModeSetupRecord.MoveType.JogNeg && record.Type != ModeSetupRecord.MoveType.JogPos && record.Velocity.Value > 0M && record.Accel.Value > 0M && record.Decel.Value > 0M)
                {
                    runnable = true;
                }
            }
            return runnable;
        }

        private bool isSequenceUnused(int i)
        {
            return this.SequenceList[i] == UnusedSequence;
        }

        /// <summary>
        /// Returns the slot after the last used one; for example, slots 0 to 2 used gives 3. All
        /// slots unused gives 0, and a used last slot gives -1 even when earlier slots are free.
        /// </summary>
        public int NextUnused()
        {
            int nextUnused = -1;
            for (int i = this.SequenceList.Length - 1; i >= 0; i--)
            {
                if (!this.isSequenceUnused(i))
                {
                    nextUnused = (i < (this.SequenceList.Length - 1)) ? (i + 1) : -1;
                    break;
                }
            }
            if ((nextUnused == -1) && this.isSequenceUnused(this.SequenceList.Length - 1))
            {
                nextUnused = 0;
            }
            return nextUnused;
        }

        public void Reset()
        {
            // Continuous keeps its value; only the slots, RunInProgress and the position are
            // reset.
            this.SequenceList = new int[MaxSequences];
            for (int i = 0; i < this.SequenceList.Length; i++)
            {
                this.SequenceList[i] = UnusedSequence;
            }
            this.RunInProgress = false;
            this.NextPosition = 0;
        }

        private void SelectNext()
        {
            this.NextPosition++;
            // After the last slot the position wraps to 0. Outside Continuous mode that also ends
            // the run, so running slot 15 leaves RunInProgress false.
            if (this.NextPosition == this.SequenceList.Length)
            {
                if (!this.Continuous)
                {
                    this.RunInProgress = false;
                }
                this.NextPosition = 0;
            }
        }

        public int RunNext()
        {
            int runSlot = -1;
            // Example with slots 0 and 2 used and NextPosition 0: the first call runs slot 0 and
            // leaves position 1, and the second runs slot 2 and leaves position 3. The third call
            // finds nothing unless Continuous is set, so it stops and returns -1.
            this.NextPosition = this.FindNextRunnable(this.NextPosition);
            if (this.NextPosition == -1)
            {
                this.RunInProgress = false;
                this.NextPosition = 0;
            }
            else
            {
                ModeSetupRecord record = DriveActuatorMotorAssembly.Instance.Drive.ModeSetupRecordList.modeSetupRecords[this.SequenceList[this.NextPosition]];
                if (record != null)
                {
                    // Only absolute and incremental moves start here; any other type throws before
                    // the position advances.
                    switch (record.Type)
                    {
                        case ModeSetupRecord.MoveType.Absolute:
                        case ModeSetupRecord.MoveType.IncrPos:
                        case ModeSetupRecord.MoveType.IncrNeg:
                            runSlot = this.NextPosition;
                            this.skippedCount = 0;
                            record.Run();
                            this.RunInProgress = true;
                            break;

                        default:
                            throw new ApplicationException(string.Format("Invalid MoveType {0}", record.Type));
                    }
                }
                else
                {
                    throw new ApplicationException(string.Format("Unable to run sequence profile #{0}", this.SequenceList[this.NextPosition]));
                }
                this.SelectNext();
            }
            // This is the slot that was started, or -1 when nothing could run.
            return runSlot;
        }

        public void Stop()
        {
            this.RunInProgress = false;
        }
    }
}
