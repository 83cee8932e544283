/*
 * Sets up the Android keyboard and input rules for a custom Forms entry, reading its numeric,
 * password and keypad flags once per new element. Plain numeric entry also gets a filter that
 * removes every typed or pasted character outside a small allowed set.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ZALVAREN.EddDtmSuite.APP.CustomRenderer;
using Android.Text;
using System;
using Java.Lang;
using System.Text;

namespace JalvaVio.App.Droid.ZalvarenRenderer
{
    public class VvoEntry : EntryRenderer
    {
        public VvoEntry() : base(null)
        {
        }

        public VvoEntry(Android.Content.Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            // Entries that are not the custom type keep the base renderer's settings.
            var xfControl = e.NewElement as ZALVAREN.EddDtmSuite.APP.CustomRenderer.VvoEntry;
            if (xfControl != null)
            {
                if (xfControl.IsNumericInput)
                {
                    // The password flag takes priority over the keypad flag, and only the
                    // remaining numeric case installs the filter; the 24 text size applies to all
                    // three numeric modes.
                    if (xfControl.IsPassword)
                    {
                        Control.InputType = InputTypes.ClassNumber | InputTypes.NumberVariationPassword;
                    }
                    else if (xfControl.UseNumberKeyPad)
                    {
                        Control.InputType = InputTypes.ClassPhone;
                    }
                    else
                    {
                        Control.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagSigned | InputTypes.NumberFlagDecimal;
                        // SetFilters replaces the whole filter array, so any filters already set
                        // on the control are dropped.
                        Control.SetFilters(new IInputFilter[] { new NumericInputFilter() });
                    }
                    Control.TextSize = 24;
                }
                else
                {
                    // Text input is set first so the password variation can be added with a
                    // bitwise OR.
                    Control.InputType = InputTypes.ClassText;
                    if (xfControl.IsPassword)
                    {
                        Control.InputType = Control.InputType | InputTypes.TextVariationPassword;
                    }
                }

                Control.SetSelectAllOnFocus(true);
            }
        }

        class NumericInputFilter : Java.Lang.Object, IInputFilter
        {
            private static readonly string allowed = "0123456789,.-";

            /// <summary>
            /// Returning null accepts source[start, end) unchanged; any returned sequence replaces
            /// it. For example, pasting "1a2" returns "12".
            /// </summary>
            public ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart,
                int dend)
            {
                if (source == null)
                    return null;

                var length = source.Length();
                // An empty source, as in a deletion, is accepted as is.
                if (length == 0)
                    return null;

                try
                {
                    var keepOriginal = true;
                    var sb = new System.Text.StringBuilder(end - start);

                    for (var i = start; i < end; i++)
                    {
                        var c = source.CharAt(i);

                        if (allowed.Contains(c))
                        {
                            sb.Append(c);
                        }
                        else
                        {
                            keepOriginal = false;
                        }
                    }
                    // keepOriginal remains true only when every character is allowed, which avoids
                    // allocating a replacement.
                    if (keepOriginal)
                    {
                        return null;
                    }
                    // Spanned input gets its spans copied onto the filtered text, while plain
                    // input returns a Java string.
                    if (source is ISpanned s)
                    {
                        var sp = new SpannableString(sb.ToString());
                        TextUtils.CopySpansFrom(s, start, sb.Length, null, sp, 0);
                        return sp;
                    }
                    return new Java.Lang.String(sb.ToString());
                }
                catch (System.Exception)
                {
                    return null;
                }
            }
        }
    }
}
