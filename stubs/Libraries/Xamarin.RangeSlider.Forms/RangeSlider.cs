// Stand-in for Xamarin.RangeSlider.Forms' RangeSlider: a two-thumb slider view whose value changes raise its events.
using System;

namespace Xamarin.RangeSlider.Forms
{
    public class RangeSlider : Xamarin.Forms.View
    {
        public static readonly Xamarin.Forms.BindableProperty MinimumValueProperty = Xamarin.Forms.BindableProperty.Create(nameof(MinimumValue), typeof(float), typeof(RangeSlider), 0f);
        public static readonly Xamarin.Forms.BindableProperty MaximumValueProperty = Xamarin.Forms.BindableProperty.Create(nameof(MaximumValue), typeof(float), typeof(RangeSlider), 0f);
        public static readonly Xamarin.Forms.BindableProperty LowerValueProperty = Xamarin.Forms.BindableProperty.Create(nameof(LowerValue), typeof(float), typeof(RangeSlider), 0f, propertyChanged: (b, o, n) => ((RangeSlider)b).LowerValueChanged?.Invoke(b, EventArgs.Empty));
        public static readonly Xamarin.Forms.BindableProperty UpperValueProperty = Xamarin.Forms.BindableProperty.Create(nameof(UpperValue), typeof(float), typeof(RangeSlider), 0f, propertyChanged: (b, o, n) => ((RangeSlider)b).UpperValueChanged?.Invoke(b, EventArgs.Empty));
        public static readonly Xamarin.Forms.BindableProperty StepValueProperty = Xamarin.Forms.BindableProperty.Create(nameof(StepValue), typeof(float), typeof(RangeSlider), 0f);

        public event EventHandler LowerValueChanged;
        public event EventHandler UpperValueChanged;

        public float MinimumValue
        {
            get => (float)GetValue(MinimumValueProperty);
            set => SetValue(MinimumValueProperty, value);
        }

        public float MaximumValue
        {
            get => (float)GetValue(MaximumValueProperty);
            set => SetValue(MaximumValueProperty, value);
        }

        public float LowerValue
        {
            get => (float)GetValue(LowerValueProperty);
            set => SetValue(LowerValueProperty, value);
        }

        public float UpperValue
        {
            get => (float)GetValue(UpperValueProperty);
            set => SetValue(UpperValueProperty, value);
        }

        public float StepValue
        {
            get => (float)GetValue(StepValueProperty);
            set => SetValue(StepValueProperty, value);
        }
    }
}
