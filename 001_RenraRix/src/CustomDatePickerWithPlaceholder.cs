/*
 * Extends the platform date picker with a nullable date that keeps its time of day. When the user
 * picks a day, the DateSelected handler rebuilds Date from that day plus the hours, minutes and
 * seconds held in NullableDate, then copies the result back into NullableDate. When NullableDate
 * is set from a binding, its change callback copies it into Date unless only the time changed. The
 * two properties feed each other through that handler and that callback.
 */
using System;
using System.Windows.Input;

namespace RenraRix
{
    public class CustomDatePickerWithPlaceholder : Xamarin.Forms.DatePicker
    {
        /// <summary>
        /// Bindable command read and written through DateChosenCommand; it starts null and binds
        /// two-way by default.
        /// </summary>
        public static Xamarin.Forms.BindableProperty SelectedDateChangedProperty = Xamarin.Forms.BindableProperty.Create(
            propertyName: "SelectedDateChangedProperty",
            returnType: typeof(ICommand),
            declaringType: typeof(Xamarin.Forms.DatePicker),
            defaultValue: null, defaultBindingMode: Xamarin.Forms.BindingMode.TwoWay);

        public const string NullableDatePropertyName = nameof(NullableDate);

        public const string NullTextPropertyName = nameof(NullText);

        /// <summary>
        /// Defaults to null and binds one-way; every change of value runs the DateChanged callback
        /// below.
        /// </summary>
        public static readonly Xamarin.Forms.BindableProperty NullableDateProperty =
            Xamarin.Forms.BindableProperty.Create<CustomDatePickerWithPlaceholder, DateTime?>(i => i.NullableDate,
                null, Xamarin.Forms.BindingMode.OneWay, null, DateChanged);

        public static readonly Xamarin.Forms.BindableProperty NullTextProperty =
            Xamarin.Forms.BindableProperty.Create(NullTextPropertyName, typeof(string),
                typeof(CustomDatePickerWithPlaceholder));

        /// <summary>
        /// Starts false and binds two-way by default; nothing in this class reads it.
        /// </summary>
        public static readonly Xamarin.Forms.BindableProperty IsCustomFocusedProperty =
        Xamarin.Forms.BindableProperty.Create(
            propertyName: "IsCustomFocused",
            returnType: typeof(bool),
            declaringType: typeof(CustomDatePickerWithPlaceholder),
            defaultValue: false,
                    defaultBindingMode: Xamarin.Forms.BindingMode.TwoWay);

        public CustomDatePickerWithPlaceholder()
        {
            DateSelected += CustomDatePicker_DateSelected;
        }

        public ICommand DateChosenCommand
        {
            get => (ICommand)GetValue(SelectedDateChangedProperty);
            set => SetValue(SelectedDateChangedProperty, value);
        }

        /// <summary>
        /// Passes the raw event args to the bound command, and does nothing while no command is
        /// bound.
        /// </summary>
        void DatePicker_DateSelected(object sender, Xamarin.Forms.DateChangedEventArgs e)
        {
            if (DateChosenCommand != null)
                DateChosenCommand.Execute(e);
        }

        void CustomDatePicker_DateSelected(object sender, Xamarin.Forms.DateChangedEventArgs e)
        {
            // Keeps the time of day from NullableDate, so if it holds 14:30:05 a newly picked day
            // becomes that day at 14:30:05; with no NullableDate the time is midnight.
            this.Date = new DateTime(e.NewDate.Year, e.NewDate.Month,
          e.NewDate.Day, this.NullableDate!=null?this.NullableDate.Value.Hour:0, this.NullableDate!=null? this.NullableDate.Value.Minute:0, this.NullableDate!=null? this.NullableDate.Value.Second:0);
            this.NullableDate = Date;
        }

        static void DateChanged(Xamarin.Forms.BindableObject obj, DateTime? oldValue, DateTime? newValue)
        {
            if (obj is CustomDatePickerWithPlaceholder self)
            {
                // A null new value is ignored, so clearing NullableDate leaves Date as it was.
                if (newValue != null)
                {
                    if (oldValue != null)
                    {
                        // Both values round-trip through string and parse in the current culture,
                        // and only the calendar day is compared, so a change of time alone returns
                        // here without touching Date.
                        if (DateTime.Parse(oldValue.ToString()).Date == DateTime.Parse(newValue.ToString()).Date)
                        {
                            return;
                        }
                    }

                    self.Date = newValue.Value;
                    self.NullableDate = newValue;
                }
            }
        }

        public DateTime? NullableDate
        {
            get => (DateTime?)GetValue(NullableDateProperty);
            set => SetValue(NullableDateProperty, value);
        }

        public string NullText
        {
            get => (string)GetValue(NullTextProperty);
            set => SetValue(NullTextProperty, value);
        }

        public bool IsCustomFocused
        {
            get => (bool)GetValue(IsCustomFocusedProperty);
            set => SetValue(IsCustomFocusedProperty, value);
        }
    }
}
