/*
 * Renders the Forms TimePickerView and DatePickerView as native Android TimePicker and DatePicker
 * widgets and writes user changes back to the Forms elements. Each renderer builds its native
 * control only once, while Control is still null. It seeds the control from the element's current
 * value and registers itself as the change listener.
 */
using System;
using Android.Content;
using Android.Widget;
using ZALVAREN.EddDtmSuite.APP.CustomRenderer;
using Xamarin.Forms.Platform.Android;
using TimePicker = Android.Widget.TimePicker;

namespace JalvaVio.App.Droid.ZalvarenRenderer
{
    public class TimePickerViewRenderer : ViewRenderer<TimePickerView, TimePicker>, TimePicker.IOnTimeChangedListener
    {
        /// <summary>
        /// Kept from the first OnElementChanged. Later element changes do not update it, because
        /// the control is built only once.
        /// </summary>
        private TimePickerView _xfelement;

        public TimePickerViewRenderer() : base(null)
        {
        }

        public TimePickerViewRenderer(Context context) : base(context)
        {
        }

        public void OnTimeChanged(TimePicker view, int hourOfDay, int minute)
        {
            if (_xfelement != null)
            {
                // Keeps the date part of Time and rebuilds the time of day from midnight. For
                // hourOfDay 15 and minute 30 the result is the same day at 15:30, with any seconds
                // dropped.
                _xfelement.Time = _xfelement.Time.Date.AddHours(hourOfDay).AddMinutes(minute);
            }
        }

        protected override void OnElementChanged(ElementChangedEventArgs<TimePickerView> e)
        {
            base.OnElementChanged(e);

            if (Control == null)
            {
                _xfelement = e.NewElement;
                var timePicker = new TimePicker(Context);
                if (_xfelement != null)
                {
                    // SetIs24HourView takes a Java Boolean object, so the bool is wrapped in one.
                    timePicker.SetIs24HourView(new Java.Lang.Boolean(_xfelement.Is24HourView));
                }

                if (_xfelement != null)
                {
                    // The native picker takes the hour as 0-23 in 12-hour mode too, so 15 shows as 3 PM.
                    int hourOfDay = _xfelement.Time.Hour;
                    timePicker.Hour = hourOfDay;
                }

                timePicker.Minute = e.NewElement.Time.Minute;

                // The listener is registered after Hour and Minute are set, so these starting
                // values are not sent back to the element.
                timePicker.SetOnTimeChangedListener(this);
                SetNativeControl(timePicker);
            }
        }
    }

    public class DatePickerViewRenderer : ViewRenderer<DatePickerView, DatePicker>, DatePicker.IOnDateChangedListener
    {
        private DatePickerView _xfelement;

        public DatePickerViewRenderer() : base(null)
        {
        }

        public DatePickerViewRenderer(Context context) : base(context)
        {
        }

        public void OnDateChanged(DatePicker view, int year, int monthOfYear, int dayOfMonth)
        {
            if (_xfelement != null)
            {
                // The element's Date comes from the picker's DateTime, not from the year, month
                // and day passed to this callback.
                _xfelement.Date = view.DateTime;
            }
        }

        protected override void OnElementChanged(ElementChangedEventArgs<DatePickerView> e)
        {
            base.OnElementChanged(e);

            if (Control == null)
            {
                _xfelement = e.NewElement;
                var datePicker = new DatePicker(Context);
                // Init registers this renderer as the date-changed listener, and DateTime is then
                // set from the element's Date as well.
                datePicker.Init(e.NewElement.Date.Year, e.NewElement.Date.Month, e.NewElement.Date.Day, this);
                datePicker.DateTime = e.NewElement.Date;

                SetNativeControl(datePicker);
            }
        }
    }
}
