/*
 * Tracks which function is assigned to four configurable digital inputs and one digital output of
 * a drive, and how many moves the mode-select inputs can address. The pin setters mark the
 * configuration dirty only when a value actually changes. SendSettingsToDrive writes the
 * assignments only while that flag is set. ReadSettingsFromDrive loads the assignments, derives
 * the move count from inputs 7 and 8, then clears the flag so loaded values are not sent back. The
 * Unmapped lists give the functions no pin holds yet, for offering as choices.
 */
using System;
using System.Collections.Generic;

namespace Fenlenex.Model1
{
    using ACSCommLink;
    using DigitalInputConfiguration = ACSCommLink.ACSCommAPI.DigitalInputConfiguration;
    using DigitalOutputConfiguration = ACSCommLink.ACSCommAPI.DigitalOutputConfiguration;

    public class IOConfiguration : DriveIO
    {
        /// <summary>
        /// The setter and GuessModeSelectConfiguration tie each size to which of inputs 7 and 8
        /// carry mode-select functions.
        /// </summary>
        public enum ModeSelectType
        {
            MS_04Moves,
            MS_08Moves,
            MS_16Moves
        };

        public IOConfiguration()
        {
            // This goes through the setter, whose clearing of mode-select pins may set IsModified,
            // hence the reset that follows.
            ModeSelectConfiguration = ModeSelectType.MS_04Moves;
            IsModified = false;
        }

        ModeSelectType _ModeSelectConfiguration;
        public ModeSelectType ModeSelectConfiguration
        {
            get
            {
                return _ModeSelectConfiguration;
            }
            // Picking a smaller move count frees the pins it no longer needs. Four moves drops
            // ModeSel1 from input 7 and ModeSel0 from input 8, eight moves drops only ModeSel0
            // from input 8, and sixteen moves leaves both. Picking a larger count does not assign
            // those pins.
            set
            {
                _ModeSelectConfiguration = value;
                if (value == ModeSelectType.MS_04Moves && DigIn7 == DigitalInputConfiguration.ModeSel1)
                {
                    DigIn7 = DigitalInputConfiguration.NotUsed;
                }
                if ((value == ModeSelectType.MS_04Moves || value == ModeSelectType.MS_08Moves) && DigIn8 == DigitalInputConfiguration.ModeSel0)
                {
                    DigIn8 = DigitalInputConfiguration.NotUsed;
                }
            }
        }

        /// <summary>
        /// NotUsed is always offered first, then each of four functions that no input holds.
        /// Example: with DigIn3 set to Jog and the others NotUsed, the result is NotUsed,
        /// AbortHome, GearingMode, Home.
        /// </summary>
        public List<DigitalInputConfiguration> UnmappedInputConfigSettings()
        {
            List<DigitalInputConfiguration> available = new List<DigitalInputConfiguration>() { DigitalInputConfiguration.NotUsed };
            AddIfUnmapped(available, DigitalInputConfiguration.AbortHome);
            AddIfUnmapped(available, DigitalInputConfiguration.Jog);
            AddIfUnmapped(available, DigitalInputConfiguration.GearingMode);
            AddIfUnmapped(available, DigitalInputConfiguration.Home);
            return available;
        }

        public bool IsMapped(DigitalInputConfiguration iOConfigSetting)
        {
            return DigIn3 == iOConfigSetting || DigIn4 == iOConfigSetting || DigIn7 == iOConfigSetting || DigIn8 == iOConfigSetting;
        }

        void AddIfUnmapped(List<DigitalInputConfiguration> result, DigitalInputConfiguration inputConfigSetting)
        {
            if (!IsMapped(inputConfigSetting))
                result.Add(inputConfigSetting);
        }

        /// <summary>
        /// The pin setters set this flag, and a send or a read from the drive clears it.
        /// </summary>
        bool IsModified { get; set; }

        DigitalInputConfiguration _DigIn3;
        public DigitalInputConfiguration DigIn3
        {
            get
            {
                return _DigIn3;
            }
            set
            {
                // Assigning the current value leaves IsModified untouched, so rewriting an
                // unchanged value triggers no send.
                if (_DigIn3 != value)
                {
                    _DigIn3 = value;
                    IsModified = true;
                }
            }
        }

        DigitalInputConfiguration _DigIn4;
        public DigitalInputConfiguration DigIn4
        {
            get
            {
                return _DigIn4;
            }
            set
            {
                if (_DigIn4 != value)
                {
                    _DigIn4 = value;
                    IsModified = true;
                }
            }
        }

        DigitalInputConfiguration _DigIn7;
        public DigitalInputConfiguration DigIn7
        {
            get
            {
                return _DigIn7;
            }
            set
            {
                if (_DigIn7 != value)
                {
                    _DigIn7 = value;
                    IsModified = true;
                }
            }
        }

        DigitalInputConfiguration _DigIn8;
        public DigitalInputConfiguration DigIn8
        {
            get
            {
                return _DigIn8;
            }
            set
            {
                if (_DigIn8 != value)
                {
                    _DigIn8 = value;
                    IsModified = true;
                }
            }
        }

        public List<DigitalOutputConfiguration> UnmappedOutputConfigSettings()
        {
            // This follows the input pattern, with DigOut4 the only pin checked and ServoCmdStatus
            // the only function offered besides NotUsed.
            List<DigitalOutputConfiguration> available = new List<DigitalOutputConfiguration>() { DigitalOutputConfiguration.NotUsed };
            AddIfUnmapped(available, DigitalOutputConfiguration.ServoCmdStatus);
            return available;
        }

        public bool IsMapped(DigitalOutputConfiguration outputConfigSetting)
        {
            return DigOut4 == outputConfigSetting;
        }

        void AddIfUnmapped(List<DigitalOutputConfiguration> result, DigitalOutputConfiguration iOConfigSetting)
        {
            if (!IsMapped(iOConfigSetting))
                result.Add(iOConfigSetting);
        }

        DigitalOutputConfiguration _DigOut4;
        public DigitalOutputConfiguration DigOut4
        {
            get
            {
                return _DigOut4;
            }
            set
            {
                if (_DigOut4 != value)
                {
                    _DigOut4 = value;
                    IsModified = true;
                }
            }
        }

        public void SendSettingsToDrive()
        {
            // Once anything has changed, all five assignments are written, not only the changed
            // ones.
            if (IsModified)
            {
                SendDriveValue(ACSCommAPI.Instance.DITHREE, (long) DigIn3);
                SendDriveValue(ACSCommAPI.Instance.DIFOUR, (long)DigIn4);
                SendDriveValue(ACSCommAPI.Instance.DISEVEN, (long)DigIn7);
                SendDriveValue(ACSCommAPI.Instance.DIEIGHT, (long)DigIn8);
                SendDriveValue(ACSCommAPI.Instance.DOFOUR, (long)DigOut4);
                IsModified = false;
            }
        }

        public void ReadSettingsFromDrive()
        {
            // Each drive number becomes an enum through its decimal text. These assignments pass
            // through the setters, which may set IsModified before the reset at the end.
            DigIn3 = (DigitalInputConfiguration) Enum.Parse(typeof(DigitalInputConfiguration), ACSCommAPI.Instance.DITHREE.Get().ResponseValueLong().ToString());
            DigIn4 = (DigitalInputConfiguration)Enum.Parse(typeof(DigitalInputConfiguration), ACSCommAPI.Instance.DIFOUR.Get().ResponseValueLong().ToString());
            DigIn7 = (DigitalInputConfiguration)Enum.Parse(typeof(DigitalInputConfiguration), ACSCommAPI.Instance.DISEVEN.Get().ResponseValueLong().ToString());
            DigIn8 = (DigitalInputConfiguration)Enum.Parse(typeof(DigitalInputConfiguration), ACSCommAPI.Instance.DIEIGHT.Get().ResponseValueLong().ToString());
            // This must come after inputs 7 and 8 are read, since it works from them. It must also
            // come before the IsModified reset, because the setter it calls can change those pins.
            GuessModeSelectConfiguration();
            DigOut4 = (DigitalOutputConfiguration)Enum.Parse(typeof(DigitalOutputConfiguration), ACSCommAPI.Instance.DOFOUR.Get().ResponseValueLong().ToString());
            IsModified = false;
        }

        /// <summary>
        /// ModeSel1 on input 7 with ModeSel0 on input 8 gives 16 moves, ModeSel1 on input 7 alone
        /// gives 8, and neither gives 4. ModeSel0 on input 7, ModeSel1 on input 8, or ModeSel0 on
        /// input 8 without ModeSel1 on input 7 throw ApplicationException.
        /// </summary>
        void GuessModeSelectConfiguration()
        {
            if (DigIn7 == DigitalInputConfiguration.ModeSel0)
                throw new ApplicationException(string.Format("Software error: Digital Input 7 is configured for Motion Select 4"));
            if (DigIn8 == DigitalInputConfiguration.ModeSel1)
                throw new ApplicationException(string.Format("Software error: Digital Input 8 is configured for Motion Select 3"));
            if (DigIn7 == DigitalInputConfiguration.ModeSel1)
            {
                if (DigIn8 == DigitalInputConfiguration.ModeSel0)
                    ModeSelectConfiguration = ModeSelectType.MS_16Moves;
                else
                    ModeSelectConfiguration = ModeSelectType.MS_08Moves;
            }
            else if (DigIn8 == DigitalInputConfiguration.ModeSel0)
                throw new ApplicationException(string.Format("Software error: Invalid digital input configuration read from drive: DigIn7={0}, DigIn8={1}", DigIn7, DigIn8));
            else
                ModeSelectConfiguration = ModeSelectType.MS_04Moves;
        }
    }
}
