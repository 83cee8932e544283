/*
 * A horizontal progress bar made of one BoxView anchored at the start of the view. The bar's width
 * is the view's width times a progress fraction clamped to 0–1. Both Progress changes and new size
 * allocations recompute that width.
 */
using System;
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    public class CustomProgressBar : ContentView
    {
        public static readonly BindableProperty ProgressProperty = BindableProperty.Create("Progress", typeof(double), typeof(CustomProgressBar), default(double), propertyChanged: OnProgressChanged);

        private BoxView bar;
        /// <summary>
        /// Holds the clamped fraction; the bindable property keeps the raw value, but the getter
        /// reads this field.
        /// </summary>
        private double progress;

        public double Progress
        {
            get { return progress; }
            // The setter goes through the bindable property, which clamps the value and resizes
            // the bar.
            set { SetValue(ProgressProperty, value); }
        }

        private static void OnProgressChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            ((CustomProgressBar)bindable).OnProgressChanged((double)oldvalue, (double)newvalue);
        }

        protected virtual void OnProgressChanged(double oldValue, double newValue)
        {

            progress = newValue;
            // Example: setting Progress to 1.5 stores 1, so a 200-wide view gets a 200-wide bar.
            if (progress > 1)
                progress = 1;
            if (progress < 0)
                progress = 0;
            // Before layout Width can still be -1, which gives a meaningless request;
            // OnSizeAllocated recomputes the width once a real size exists.
            bar.WidthRequest = this.Width * progress;
            
        }

        public Color BarColor
        {
            get { return this.bar.BackgroundColor; }
            set { this.bar.BackgroundColor = value; }
        }

        public CustomProgressBar()
        {
            this.Padding = 0;
            bar = new BoxView() { BackgroundColor = ZalvarenColors.Blue, HorizontalOptions = LayoutOptions.Start };
            this.Content = bar;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Reapplies the stored fraction to the new width and makes the bar fill the full
            // height.
            bar.WidthRequest = this.Width * progress;
            bar.HeightRequest = this.Height;
        }
    }
}
