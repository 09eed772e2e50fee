using System;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Keeps IsValid up to date with whether the attached entry holds an e-mail address of the form
    /// name@domain.tld; an empty entry is not valid.
    /// </summary>
    public class EmailValidatorBehavior : Behavior<Entry>
    {
        const string EmailPattern = @"^[^@\s]+@[^@\s]+\.[^@\s]+$";

        public bool IsValid { get; private set; }

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            IsValid = Check(bindable.Text);
            bindable.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(bindable);
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            IsValid = Check(e.NewTextValue);
        }

        static bool Check(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return false;
            }
            return Regex.IsMatch(text.Trim(), EmailPattern, RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
        }
    }
}
