/*
 * A Xamarin.Forms view that holds a radio button's checked state, label text and text styling as
 * bindable properties, so XAML, styles and bindings can set them. It declares no layout or content
 * of its own. Each wrapper property reads and writes its value through GetValue and SetValue.
 * Checked also raises CheckedChanged when it is set from code.
 */
using System;
using System.Linq.Expressions;
using RenraRix.Common;
using Xamarin.Forms;

namespace RenraRix.Controls
{
    public class CustomRadioButton : View
    {
        /// <summary>
        /// Defaults to false. The TwoWay default mode means a binding that names no mode also
        /// writes changes back to its source.
        /// </summary>
        public static readonly BindableProperty CheckedProperty =
            BindableProperty.Create<CustomRadioButton, bool>((Expression<Func<CustomRadioButton, bool>>)(p => p.Checked), false, BindingMode.TwoWay, (BindableProperty.ValidateValueDelegate<bool>)null, (BindableProperty.BindingPropertyChangedDelegate<bool>)null, (BindableProperty.BindingPropertyChangingDelegate<bool>)null, (BindableProperty.CoerceValueDelegate<bool>)null, (BindableProperty.CreateDefaultValueDelegate<CustomRadioButton, bool>)null);
        /// <summary>
        /// Defaults to an empty string rather than null, so reading Text on a new instance gives ""
        /// until a value is set.
        /// </summary>
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create<CustomRadioButton, string>((Expression<Func<CustomRadioButton, string>>)(p => p.Text), string.Empty, BindingMode.TwoWay, (BindableProperty.ValidateValueDelegate<string>)null, (BindableProperty.BindingPropertyChangedDelegate<string>)null, (BindableProperty.BindingPropertyChangingDelegate<string>)null, (BindableProperty.CoerceValueDelegate<string>)null, (BindableProperty.CreateDefaultValueDelegate<CustomRadioButton, string>)null);
        /// <summary>
        /// Defaults to black. Like the other properties here, it binds TwoWay unless the binding
        /// says otherwise.
        /// </summary>
        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create<CustomRadioButton, Color>((Expression<Func<CustomRadioButton, Color>>)(p => p.TextColor), Color.Black, BindingMode.TwoWay, (BindableProperty.ValidateValueDelegate<Color>)null, (BindableProperty.BindingPropertyChangedDelegate<Color>)null, (BindableProperty.BindingPropertyChangingDelegate<Color>)null, (BindableProperty.CoerceValueDelegate<Color>)null, (BindableProperty.CreateDefaultValueDelegate<CustomRadioButton, Color>)null);
        public static readonly BindableProperty FontSizeProperty =
            BindableProperty.Create<CheckBox, double>((Expression<Func<CheckBox, double>>)(w => w.FontSize), -1.0, BindingMode.TwoWay, (BindableProperty.ValidateValueDelegate<double>)null, (BindableProperty.BindingPropertyChangedDelegate<double>)null, (BindableProperty.BindingPropertyChangingDelegate<double>)null, (BindableProperty.CoerceValueDelegate<double>)null, (BindableProperty.CreateDefaultValueDelegate<CheckBox, double>)null);
        public static readonly BindableProperty FontNameProperty =
            BindableProperty.Create<CheckBox, string>((Expression<Func<CheckBox, string>>)(x => x.FontName), string.Empty, BindingMode.TwoWay, (BindableProperty.ValidateValueDelegate<string>)null, (BindableProperty.BindingPropertyChangedDelegate<string>)null, (BindableProperty.BindingPropertyChangingDelegate<string>)null, (BindableProperty.CoerceValueDelegate<string>)null, (BindableProperty.CreateDefaultValueDelegate<CheckBox, string>)null);

        /// <summary>
        /// This is a public delegate field, not an event. Assigning it with = replaces every
        /// earlier handler, and any caller can invoke it directly.
        /// </summary>
        public EventHandler<EventArgs<bool>> CheckedChanged;

        public bool Checked
        {
            get
            {
                return (bool)this.GetValue(CustomRadioButton.CheckedProperty);
            }
            set
            {
                // Only this setter raises CheckedChanged. Bindings and direct SetValue calls on
                // CheckedProperty skip it, so those changes reach no handler. The handler also
                // runs when the new value equals the current one.
                this.SetValue(CustomRadioButton.CheckedProperty, value);
                // The delegate is copied to a local first. A handler cleared between the null
                // check and the call then cannot cause a null reference.
                EventHandler<EventArgs<bool>> checkedChanged = this.CheckedChanged;
                if (checkedChanged == null)
                    return;
                checkedChanged.Invoke(this, value);
            }
        }

        public string Text
        {
            get
            {
                return (string)this.GetValue(CustomRadioButton.TextProperty);
            }
            set
            {
                this.SetValue(CustomRadioButton.TextProperty, value);
            }
        }

        public Color TextColor
        {
            get
            {
                return (Color)this.GetValue(CustomRadioButton.TextColorProperty);
            }
            set
            {
                this.SetValue(CustomRadioButton.TextColorProperty, value);
            }
        }

        public double FontSize
        {
            get
            {
                return (double)this.GetValue(CustomRadioButton.FontSizeProperty);
            }
            set
            {
                this.SetValue(CustomRadioButton.FontSizeProperty, value);
            }
        }

        public string FontName
        {
            get
            {
                return (string)this.GetValue(CustomRadioButton.FontNameProperty);
            }
            set
            {
                this.SetValue(CustomRadioButton.FontNameProperty, value);
            }
        }

        /// <summary>
        /// A plain CLR property, not bindable. It cannot be bound or styled and raises no change
        /// notification.
        /// </summary>
        public int Id { get; set; }
    }
}
