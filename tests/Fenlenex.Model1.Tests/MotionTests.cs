/*
 * Runs the assembly's MotionManager, stored moves and sequencer against the drive parameters
 * reachable through acs. It checks enable state, homing, moves, jogging, teach notifications and
 * refused commands. Positions are read through DrivePosition from AssemblyTestBase or through
 * ActualPosition. Stored moves are numbered from 1 on the drive and in SetMove, but
 * modeSetupRecords and SequenceList are indexed from 0. Tests that change stored moves or the
 * sequence reset them before returning.
 */
using System;
using System.Collections.Generic;
using Fenlenex.Model1;
using Xunit;

namespace Fenlenex.Model1.Tests
{
    public class MotionTests : AssemblyTestBase
    {
        private MotionManager Motion
        {
            get { return assembly.MotionManager; }
        }

        #region homing and moves

        [Fact]
        public void GoHomeEnablesSendsAndHomes()
        {
            Motion.DisableDrive();
            assembly.Drive.Name = "Homed axis";

            // GoHome enables the disabled drive and sends the settings, so the new name reaches
            // the drive. It then homes to position 0.
            assembly.GoHome();

            Assert.True(Motion.isEnabled);
            Assert.True(Motion.isHomed);
            Assert.Equal(0m, DrivePosition());
            Assert.Equal("Homed axis", acs.DRVNAME.Get().ResponseValueString());
        }

        [Fact]
        public void MoveGoesToTheRequestedPositionAndStatusFollowsTheDrive()
        {
            List<string> changed = new List<string>();
            int statusChanges = 0;
            // Handlers are unhooked in finally, so they stay attached only for this test even when
            // an assert fails.
            System.ComponentModel.PropertyChangedEventHandler onChanged = (sender, e) => changed.Add(e.PropertyName);
            MotionManager.MotionManagerStatusChangedHandler onStatus = () => statusChanges++;
            Motion.PropertyChanged += onChanged;
            Motion.OnMotionManagerStatusChanged += onStatus;
            try
            {
                Motion.DisableDrive();
                Assert.False(Motion.isEnabled);
                Motion.EnableDrive();
                Assert.True(Motion.isEnabled);
                Motion.RequestedPosition.Value = -50;
                Motion.Move();
                Assert.Equal(-50m, Motion.ActualPosition.Value);
                Assert.True(Motion.isMotionComplete);
                // A second Move to the position already reached completes without throwing.
                Motion.Move();

                Motion.HostInControl = true;
                Assert.True(Motion.HostInControl);
                Motion.HostInControl = false;
                Assert.False(Motion.HostInControl);
                Assert.Contains("isEnabled", changed);
                Assert.Contains("HostInControl", changed);
                // At least five status changes across the disable, enable, move and host-control
                // steps; the exact count is not pinned.
                Assert.True(statusChanges >= 5);
            }
            finally
            {
                Motion.PropertyChanged -= onChanged;
                Motion.OnMotionManagerStatusChanged -= onStatus;
            }
        }

        [Fact]
        public void RefusedCommandsThrowTheDrivesText()
        {
            Motion.DisableDrive();
            Motion.RequestedPosition.Value = -20;

            // With the drive disabled, Move, Home and JogForwardStart each throw
            // ApplicationException carrying the drive's error text.
            ApplicationException refused = Assert.Throws<ApplicationException>(() => Motion.Move());
            Assert.Contains("ERR:Drive disabled", refused.Message);
            Assert.Throws<ApplicationException>(() => Motion.Home());
            Assert.Throws<ApplicationException>(() => Motion.JogForwardStart());
        }

        [Fact]
        public void JogRunsUntilStopped()
        {
            Motion.EnableDrive();
            // A jog in either direction stays incomplete until JogStop. JVEL on the drive then
            // equals JogVelocity in system units.
            Motion.JogForwardStart();
            Assert.False(Motion.isMotionComplete);
            Motion.JogStop();
            Assert.True(Motion.isMotionComplete);
            Motion.JogReverseStart();
            Assert.False(Motion.isMotionComplete);
            Motion.JogStop();
            Assert.True(Motion.isMotionComplete);
            Assert.Equal(Motion.JogVelocity.SystemValue, acs.JVEL.Get().ResponseValueDecimal());
        }

        [Fact]
        public void TeachNotifiesOnlyWhileEnabled()
        {
            int teaches = 0;
            MotionManager.MMTeachHandler onTeach = () => teaches++;
            Motion.OnMotionManagerTeach += onTeach;
            // Teach raises OnMotionManagerTeach only while TeachEnabled is on, so two calls give
            // one event. TeachEnabled is switched off again before unhooking.
            Motion.TeachEnabled = false;
            Motion.Teach();
            Motion.TeachEnabled = true;
            Motion.Teach();
            Motion.TeachEnabled = false;
            Motion.OnMotionManagerTeach -= onTeach;

            Assert.Equal(1, teaches);
        }

        #endregion

        #region stored moves and sequencer

        /// <summary>
        /// Fills the stored move numbered num (from 1) with the given type and distance, velocity
        /// 10 and accel and decel of 100. It returns the same record object the list holds.
        /// </summary>
        private ModeSetupRecord SetMove(int num, ModeSetupRecord.MoveType type, decimal distance)
        {
            ModeSetupRecord move = assembly.Drive.ModeSetupRecordList.modeSetupRecords[num - 1];
            move.Type = type;
            move.Distance.Value = distance;
            move.Velocity.Value = 10;
            move.Accel.Value = 100;
            move.Decel.Value = 100;
            return move;
        }

        [Fact]
        public void StoredMovesTakeTheLimitsRunAndReadBack()
        {
            ModeSetupRecordList list = assembly.Drive.ModeSetupRecordList;
            list.Initialize();
            MotionLimits limits = assembly.Drive.SafetyAndMotionSettings.MotionLimits;
            limits.MaximumVelocity.Value = 60;
            limits.MaximumAccel.Value = 600;
            // UpdateMotionLimits bounds the records: distance down to the range minimum of -152.4,
            // velocity up to 60, and decel up to the accel limit of 600.
            list.UpdateMotionLimits(assembly.RangeOfMotion, limits.MaximumVelocity, limits.MaximumAccel);
            ModeSetupRecord move = list.modeSetupRecords[2];
            Assert.Equal(-152.4m, move.Distance.Min);
            Assert.Equal(60m, move.Velocity.Max);
            Assert.Equal(600m, move.Decel.Max);
            // A record cleared by Initialize is not valid. SetMove on number 3 fills this same
            // record, which makes it valid.
            Assert.False(move.isValid());

            SetMove(3, ModeSetupRecord.MoveType.IncrNeg, 20);
            Assert.True(move.isValid());
            // Homing puts the axis at 0, so two IncrNeg moves of 20 end at -40.
            assembly.GoHome();
            move.Run();
            move.Run();
            Assert.Equal(-40m, DrivePosition());
            // A record built with only number, label and type throws NullReferenceException and
            // leaves the position at -40.
            ModeSetupRecord unfilled = new ModeSetupRecord { Num = move.Num, Label = move.Label, Type = move.Type };
            Assert.Throws<NullReferenceException>(() => unfilled.Run());
            Assert.Equal(-40m, DrivePosition());

            // Local edits are overwritten by reading the list back from the drive, which still
            // holds distance 20 and IncrNeg.
            move.Distance.Value = 5;
            move.Type = ModeSetupRecord.MoveType.Absolute;
            list.ReadSettingsFromDrive();
            Assert.Equal(20m, move.Distance.Value);
            Assert.Equal(ModeSetupRecord.MoveType.IncrNeg, move.Type);
            // Clears the records and sends them, so the drive is left without stored moves.
            list.Initialize();
            list.SendSettingsToDrive();
        }

        [Fact]
        public void SequencerRunsTheSequenceAndSkipsWhatCannotRun()
        {
            assembly.Drive.ModeSetupRecordList.Initialize();
            SetMove(1, ModeSetupRecord.MoveType.Absolute, -10);
            SetMove(2, ModeSetupRecord.MoveType.Absolute, -30);
            SetMove(3, ModeSetupRecord.MoveType.JogPos, 0);
            MotionSequencer sequencer = assembly.Drive.MotionSequencer;
            // Moves 1 and 2 are absolute, and move 3 is a jog. SequenceList holds move numbers by
            // slot. With slots 0 to 3 set, slot 3 set to 0, NextUnused gives 4.
            sequencer.Continuous = false;
            sequencer.Reset();
            sequencer.SequenceList[0] = 1;
            sequencer.SequenceList[1] = 3;
            sequencer.SequenceList[2] = 2;
            sequencer.SequenceList[3] = 0;
            Assert.Equal(4, sequencer.NextUnused());
            assembly.GoHome();

            // RunNext returns a slot index, or -1 once a non-continuous sequence has finished. The
            // positions -30 and then -10 show which absolute moves have run.
            Assert.Equal(0, sequencer.RunNext());
            Assert.True(sequencer.RunInProgress);
            Assert.Equal(-30m, DrivePosition());
            Assert.Equal(3, sequencer.RunNext());
            Assert.Equal(-10m, DrivePosition());
            Assert.Equal(-1, sequencer.RunNext());
            Assert.False(sequencer.RunInProgress);

            // In continuous mode RunNext wraps to the start instead of returning -1, and only Stop
            // ends the run.
            sequencer.Continuous = true;
            Assert.Equal(0, sequencer.RunNext());
            Assert.Equal(3, sequencer.RunNext());
            Assert.Equal(0, sequencer.RunNext());
            sequencer.Stop();
            Assert.False(sequencer.RunInProgress);

            sequencer.Continuous = false;
            sequencer.Reset();
            // After Reset, NextUnused is 0 and RunNext has nothing to run. Setting slot 15, the
            // last of the 16, makes NextUnused -1 even though earlier slots are still free.
            Assert.Equal(0, sequencer.NextUnused());
            Assert.Equal(-1, sequencer.RunNext());
            sequencer.SequenceList[15] = 1;
            Assert.Equal(-1, sequencer.NextUnused());
            sequencer.SequenceList[14] = 1;
            Assert.Equal(-1, sequencer.NextUnused());
            sequencer.Reset();
            assembly.Drive.ModeSetupRecordList.Initialize();
        }

        #endregion
    }
}
