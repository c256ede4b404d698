/*
 * Holds the set of mode setup records and applies operations to all of them in list order: setting
 * motion limits, sending to the drive and reading back. Initialize fills it with sixteen default
 * records numbered 1 to 16. The parameterless constructor leaves it empty for XML deserialization
 * to fill.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Fenlenex.Units;
using ACSCommLink;


namespace Fenlenex.Model1
{
    [Serializable()]
    public class ModeSetupRecordList
    {
        #region Private variables
        /// <summary>
        /// Upper count of records; it is also the initial list capacity and the number of records
        /// Initialize creates.
        /// </summary>
        public const int maxNumberOfModeSetupRecords = 16;

        [XmlArray("ModeSetupRecord")]
        public List<ModeSetupRecord> modeSetupRecords;
        #endregion

        #region Properties
        /// <summary>
        /// Kept separately from the list's Count and set here only by the constructors and
        /// Initialize.
        /// </summary>
        public uint numberOfModeSetupRecords { get; set; }
        #endregion

        #region Constructors

        public ModeSetupRecordList()
        {
            modeSetupRecords = new List<ModeSetupRecord>(maxNumberOfModeSetupRecords);
            numberOfModeSetupRecords = 0;

        }
        public ModeSetupRecordList(ModeSetupRecordList value)
        {
            // Copies the list but not the records, so both lists hold the same ModeSetupRecord
            // objects and editing a record through one shows in the other.
            modeSetupRecords = new List<ModeSetupRecord>(value.modeSetupRecords);
            numberOfModeSetupRecords = value.numberOfModeSetupRecords;
            
        }
        #endregion

        #region Methods
        public void Initialize()
        {
            modeSetupRecords = new List<ModeSetupRecord>(ModeSetupRecordList.maxNumberOfModeSetupRecords);
            for (uint i = 1; i <= ModeSetupRecordList.maxNumberOfModeSetupRecords; i++)
            {
                // Numbers run from 1 to 16. Velocity, acceleration and deceleration start at zero,
                // so every default record fails isValid; force starts at 100 percent within a
                // range of 10 to 100.
                modeSetupRecords.Add(new ModeSetupRecord(i, "",
                                                         ModeSetupRecord.MoveType.Absolute,
                                                         new UserDistanceMeasurement { Value = 0 },
                                                         new UserVelocityMeasurement { Value = 0 },
                                                         new UserAccelerationMeasurement { Value = 0 },
                                                         new UserAccelerationMeasurement { Value = 0 },
                                                         new PercentMeasurement { Value = 100, Min = 10, Max = 100, DecimalPlaces = 1 }
                                          ));
            }
            numberOfModeSetupRecords = ModeSetupRecordList.maxNumberOfModeSetupRecords;
        }

        public void UpdateMotionLimits(UserDistanceMeasurement distance,
                                         UserVelocityMeasurement velocity,
                                         UserAccelerationMeasurement accel)
        {
            foreach (ModeSetupRecord record in modeSetupRecords)
            {
                record.UpdateMotionLimits(distance);
                record.UpdateMotionLimits(velocity);
                record.UpdateMotionLimits(accel);
            }
        }

        public void SendSettingsToDrive()
        {
            // A record whose send fails rethrows, so the records after it are not sent.
            foreach(ModeSetupRecord record in modeSetupRecords)
            {
                record.SendSettingsToDrive();
            }
        }
        public void ReadSettingsFromDrive()
        {
            foreach (ModeSetupRecord record in modeSetupRecords)
            {
                record.ReadSettingsFromDrive();
            }
        }
        #endregion


    }
}
