using System;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// Picks a time of day; every change is handed to <see cref="ValueChanged"/> with the date of
    /// the value it started with.
    /// </summary>
    public class TimePickerView : ContentView
    {
        public TimePickerView(DateTime value, bool is24HourView)
        {
            var picker = new TimePicker { Time = value.TimeOfDay, Format = is24HourView ? "HH:mm" : "hh:mm tt" };
            picker.PropertyChanged += (_, e) =>
            {
                if (e.PropertyName == TimePicker.TimeProperty.PropertyName)
                {
                    ValueChanged?.Invoke(value.Date.Add(picker.Time));
                }
            };
            Content = picker;
        }

        public Action<DateTime> ValueChanged { get; set; }
    }

    /// <summary>
    /// Picks a date; every change is handed to <see cref="ValueChanged"/>.
    /// </summary>
    public class DatePickerView : ContentView
    {
        public DatePickerView(DateTime value)
        {
            var picker = new DatePicker { Date = value.Date };
            picker.DateSelected += (_, e) => ValueChanged?.Invoke(e.NewDate);
            Content = picker;
        }

        public Action<DateTime> ValueChanged { get; set; }
    }
}
