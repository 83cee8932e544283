/*
 * Keeps seven on or off flags, Monday first, and shows them both as single day properties and as
 * one bit mask in Value. Each day has its own tap command that flips its flag and reports the new
 * mask as text through ValueChanged; setting Value from outside changes the flags without
 * reporting.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// The seven weekdays, Monday first, each switched on or off by a tap.
    /// </summary>
    public class UiElementWeekdays : UiElement
    {
        /// <summary>
        /// Index 0 is Monday and index 6 is Sunday; this order matches DayProperties and the bit
        /// numbers of Value.
        /// </summary>
        private readonly bool[] _days = new bool[7];
        /// <summary>
        /// Maps a day index to the name of its property, so SetDay can notify just the day that
        /// changed.
        /// </summary>
        private static readonly string[] DayProperties = { nameof(IsMon), nameof(IsTue), nameof(IsWed), nameof(IsThu), nameof(IsFri), nameof(IsSat), nameof(IsSun) };

        public UiElementWeekdays()
        {
            TapCommands = new ICommand[7];
            for (int i = 0; i < 7; i++)
            {
                // Copies the loop counter, so each command keeps its own day; the lambda would
                // otherwise see the final counter value 7 and index past the array.
                int day = i;
                TapCommands[i] = new Command(() =>
                {
                    if (Enabled)
                    {
                        SetDay(day, !_days[day]);
                        // The mask is sent as a decimal string; for example Monday, Wednesday and
                        // Sunday on give 1 + 4 + 64 = 69, sent as "69".
                        ValueChanged?.Invoke(this, Value.ToString());
                    }
                });
            }
        }

        /// <summary>The short names of the days, Monday first.</summary>
        public string[] Labels { get; set; } = new string[7];

        public ICommand[] TapCommands { get; }

        /// <summary>The days as bits, Monday in bit 0.</summary>
        public int Value
        {
            get
            {
                int value = 0;
                for (int i = 0; i < 7; i++)
                {
                    // Day i sets bit i, so Friday alone gives 1 << 4 = 16.
                    if (_days[i]) value |= 1 << i;
                }
                return value;
            }
            set
            {
                for (int i = 0; i < 7; i++)
                {
                    // Only bits 0 to 6 are read, so higher bits of the value are ignored; for
                    // example 130 (bits 1 and 7) sets only Tuesday.
                    SetDay(i, (value & (1 << i)) != 0);
                }
            }
        }

        public bool IsMon => _days[0];
        public bool IsTue => _days[1];
        public bool IsWed => _days[2];
        public bool IsThu => _days[3];
        public bool IsFri => _days[4];
        public bool IsSat => _days[5];
        public bool IsSun => _days[6];

        private void SetDay(int day, bool on)
        {
            // Unchanged days raise no change notice, so setting Value to its current mask notifies
            // nothing.
            if (_days[day] != on)
            {
                _days[day] = on;
                SendPropertyChanged(DayProperties[day]);
            }
        }
    }
}
