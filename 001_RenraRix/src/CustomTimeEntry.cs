/*
 * Builds a four-part time input from hour, minute, second and two-digit fraction entries,
 * separated by colon labels in a one-row grid inside a rounded frame. Each field's TextChanged
 * handler caps its leading digit and moves focus forward once the field holds two characters. A
 * third typed character is pushed into the next field, and focus moves back when a field is
 * emptied. Because the handlers assign Text on their own field and on neighbouring fields, one
 * keystroke can cascade through several handlers. GetTime and GetTimeInTimeSpan read the fields
 * with zero padding, SetTime fills them from a colon-separated string, and ResetTime clears them.
 */
namespace RenraRix
{
    using System;
    using System.Linq;
    using Xamarin.Forms;

    public class CustomTimeEntry : ContentView
    {
        /// <summary>
        /// The four entries are read by GetTime and GetTimeInTimeSpan and written by the handlers,
        /// SetTime and ResetTime; hourEntry is the only one reachable from outside.
        /// </summary>
        public MyEntry hourEntry;
        private MyEntry minuteEntry;
        private MyEntry secondEntry;
        private MyEntry miliSecondEntry;

        private MyLabel hourSepLabel;
        private MyLabel minuteSepLabel;
        private MyLabel secondSepLabel;

        /// <summary>
        /// isFromLeaderboard switches the grid from proportional to fixed column widths; the
        /// controls go into the same columns in both cases.
        /// </summary>
        public CustomTimeEntry(bool isFromLeaderboard = false)
        {
            hourEntry = new MyEntry
            {
                Style = CustomStyles.TimeMyEntryStyle,
                bgColor = CustomColors.CustomScreenBackGroundColorHex,
                Placeholder = "HH",
                SetLeftPadding = false,
            };

            minuteEntry = new MyEntry
            {
                Style = CustomStyles.TimeMyEntryStyle,
                bgColor = CustomColors.CustomScreenBackGroundColorHex,
                Placeholder = "MM",
                SetLeftPadding = false,
            };
            secondEntry = new MyEntry
            {
                Style = CustomStyles.TimeMyEntryStyle,
                bgColor = CustomColors.CustomScreenBackGroundColorHex,
                Placeholder = "SS",
                SetLeftPadding = false,
            };
            miliSecondEntry = new MyEntry
            {
                Style = CustomStyles.TimeMyEntryStyle,
                bgColor = CustomColors.CustomScreenBackGroundColorHex,
                Placeholder = "MS",
                SetLeftPadding = false,
            };

            hourSepLabel = new MyLabel
            {
                Style = CustomStyles.CustomTimePickerEntryStyle,
                Text = ":"
            };
            minuteSepLabel = new MyLabel
            {
                Style = CustomStyles.CustomTimePickerEntryStyle,
                Text = ":"
            };
            secondSepLabel = new MyLabel
            {
                Style = CustomStyles.CustomTimePickerEntryStyle,
                Text = ":"
            };


            Grid mainGrid = new Grid()
            {
                RowDefinitions = { new RowDefinition { Height = new GridLength(1, GridUnitType.Star) } },
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                ColumnSpacing = 5,
                Padding = 0,
                BackgroundColor = CustomColors.CustomScreenBackGroundColorHex,
            };

            // Fixed layout: 30 units for each entry column and 20 for each separator, 180 in
            // total, so the columns do not grow with the container.
            if (isFromLeaderboard)
            {
                mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
                mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });

                mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
                mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });

                mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
                mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });

                mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
            }
            else
            {
                // Proportional layout: the three Auto columns take the width of their ':' labels,
                // and the four entry columns split the remaining width equally.
                mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            }

            // Entries sit in even columns 0, 2, 4 and 6 and separators in odd columns 1, 3 and 5,
            // matching the seven column definitions above.
            mainGrid.Children.Add(hourEntry, 0, 0);
            mainGrid.Children.Add(hourSepLabel, 1, 0);
            mainGrid.Children.Add(minuteEntry, 2, 0);
            mainGrid.Children.Add(minuteSepLabel, 3, 0);
            mainGrid.Children.Add(secondEntry, 4, 0);
            mainGrid.Children.Add(secondSepLabel, 5, 0);
            mainGrid.Children.Add(miliSecondEntry, 6, 0);

            // From here on, every Text assignment runs these validators, including the ones made
            // by SetTime, ResetTime and the handlers themselves.
            hourEntry.TextChanged += Hour_TextChanged;
            minuteEntry.TextChanged += Minute_TextChanged;
            secondEntry.TextChanged += Second_TextChanged;
            miliSecondEntry.TextChanged += MiliSecond_TextChanged;

            Frame mainframe = new Frame()
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                CornerRadius = 7,
                BackgroundColor = CustomColors.CustomScreenBackGroundColorHex,
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(8, 0),
                Content = mainGrid,
            };

            Content = mainframe;
        }

        /// <summary>
        /// Validates the hour by length. One digit above 2 becomes "0". Two digits up to 23 advance
        /// focus to minutes, and a larger two-digit value loses its last digit. A third character
        /// moves into the minute field. Any exception, such as Convert.ToInt32 on a non-digit, is
        /// swallowed and the text stays as typed.
        /// </summary>
        private void Hour_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                string text = hourEntry.Text;
                if (MethodExtensions.IsNullOrEmpty(text))
                {
                    // The hour text is set to empty only when minutes are empty too; that
                    // assignment fires this handler again, which returns here.
                    if (MethodExtensions.IsNullOrEmpty(minuteEntry.Text))
                    {
                        hourEntry.Text = string.Empty;
                    }
                    return;
                }
                // n is the last character as a digit; only the one-character case checks it.
                int n = Convert.ToInt32(text.Substring(text.Length - 1, 1));
                switch (text.Length)
                {
                    case 1:
                        // The first hour digit may be 0 to 2, so typing 7 gives "0"; that reruns
                        // this handler, which finds 0 valid.
                        if (n > 2)
                        {
                            hourEntry.Text = "0";
                        }
                        break;
                    case 2:
                        // For example, "19" passes and advances focus, while "25" is cut back to
                        // "2" so the second digit can be typed again.
                        if (Convert.ToInt32(text.Substring(0, 2)) <= 23)
                        {
                            minuteEntry.Focus();
                            // The cursor goes to the end so that further typing appends to the
                            // existing digits instead of inserting before them.
                            if (minuteEntry.Text.Length > 0)
                            {
                                minuteEntry.CursorPosition = minuteEntry.Text.Length;
                            }
                        }
                        else
                        {
                            hourEntry.Text = text.Substring(0, 1);
                        }
                        break;
                    // For example, "124" keeps "12" and overwrites the minute field with "4"; that
                    // assignment runs Minute_TextChanged, where 4 passes the first-digit check.
                    case 3:
                        hourEntry.Text = text.Substring(0, 2);
                        minuteEntry.Text = text.Substring(2, 1);
                        minuteEntry.Focus();
                        if (minuteEntry.Text.Length > 0)
                        {
                            minuteEntry.CursorPosition = minuteEntry.Text.Length;
                        }
                        break;
                }
            }
            catch(Exception ex)
            {

            }
        }

        /// <summary>
        /// Follows the hour pattern with a first-digit limit of 5, which keeps typed minutes within
        /// 00 to 59. An emptied field hands focus back to the hour field unless the seconds field
        /// still holds text.
        /// </summary>
        private void Minute_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                string text = minuteEntry.Text;
                if (MethodExtensions.IsNullOrEmpty(text))
                {
                    if (MethodExtensions.IsNullOrEmpty(secondEntry.Text))
                    {
                        hourEntry.Focus();
                        if (hourEntry.Text.Length > 0)
                        {
                            hourEntry.CursorPosition = hourEntry.Text.Length;
                        }
                    }

                    return;
                }
                int n = Convert.ToInt32(text.Substring(text.Length - 1, 1));
                switch (text.Length)
                {
                    case 1:
                        if (n > 5)
                        {
                            minuteEntry.Text = "0";
                        }
                        break;
                    // There is no range check here because the first digit was already capped at 5
                    // as it was typed, so two typed digits are at most 59.
                    case 2:
                        secondEntry.Focus();
                        if (secondEntry.Text.Length > 0)
                        {
                            secondEntry.CursorPosition = secondEntry.Text.Length;
                        }
                        break;
                    case 3:
                        minuteEntry.Text = text.Substring(0, 2);
                        secondEntry.Text = text.Substring(2, 1);
                        secondEntry.Focus();
                        if (secondEntry.Text.Length > 0)
                        {
                            secondEntry.CursorPosition = secondEntry.Text.Length;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Applies the minute rules one field to the right. The first digit is capped at 5, two
        /// digits advance focus to the fraction field and a third character moves there. An emptied
        /// field returns focus to minutes unless the fraction field has text.
        /// </summary>
        private void Second_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                string text = secondEntry.Text;

                if (MethodExtensions.IsNullOrEmpty(text))
                {
                    if (MethodExtensions.IsNullOrEmpty(miliSecondEntry.Text))
                    {
                        minuteEntry.Focus();
                        if (minuteEntry.Text.Length > 0)
                        {
                            minuteEntry.CursorPosition = minuteEntry.Text.Length;
                        }
                    }
                    return;
                }

                int n = Convert.ToInt32(text.Substring(text.Length - 1, 1));

                switch (text.Length)
                {
                    case 1:
                        if (n > 5)
                        {
                            secondEntry.Text = "0";
                        }
                        break;
                    case 2:
                        miliSecondEntry.Focus();
                        if (miliSecondEntry.Text.Length > 0)
                        {
                            miliSecondEntry.CursorPosition = miliSecondEntry.Text.Length;
                        }
                        break;
                    case 3:
                        secondEntry.Text = text.Substring(0, 2);
                        miliSecondEntry.Text = text.Substring(2, 1);
                        miliSecondEntry.Focus();
                        if (miliSecondEntry.Text.Length > 0)
                        {
                            miliSecondEntry.CursorPosition = miliSecondEntry.Text.Length;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// This is the last field, so a third character has nowhere to go: "123" is cut to "12" and
        /// the 3 is dropped. Emptying the field always returns focus to seconds, and no digit limit
        /// applies.
        /// </summary>
        private void MiliSecond_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                string text = miliSecondEntry.Text;

                if (MethodExtensions.IsNullOrEmpty(text))
                {
                    secondEntry.Focus();
                    if (secondEntry.Text.Length > 0)
                    {
                        secondEntry.CursorPosition = secondEntry.Text.Length;
                    }

                    return;
                }

                if (text.Length == 3)
                {
                    miliSecondEntry.Text = text.Substring(0, 2);
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Assembles "HH:MM:SS:FF". Empty parts become "00", one-character hour, minute and second
        /// values get a leading zero, and a one-character fraction gets a trailing zero because it
        /// is the tenths digit. For example, hour "7", empty minutes, seconds "3" and fraction "5"
        /// give "07:00:03:50". Two-character values are copied unparsed.
        /// </summary>
        public string GetTime()
        {
            try
            {
                string finalString = string.Empty;

                if (MethodExtensions.IsNullOrEmpty(hourEntry.Text))
                {
                    finalString = "00";
                }
                else
                {
                    if (hourEntry.Text.Length == 1)
                        finalString = "0" + hourEntry.Text;
                    else
                        finalString = hourEntry.Text;

                }

                finalString += ":";

                if (MethodExtensions.IsNullOrEmpty(minuteEntry.Text))
                {
                    finalString += "00";
                }
                else
                {
                    if (minuteEntry.Text.Length == 1)
                        finalString = finalString + "0" + minuteEntry.Text;
                    else
                        finalString += minuteEntry.Text;
                }

                finalString += ":";

                if (MethodExtensions.IsNullOrEmpty(secondEntry.Text))
                {
                    finalString += "00";
                }
                else
                {
                    if (secondEntry.Text.Length == 1)
                        finalString = finalString + "0" + secondEntry.Text;
                    else
                        finalString += secondEntry.Text;
                }

                finalString += ":";

                if (MethodExtensions.IsNullOrEmpty(miliSecondEntry.Text))
                {
                    finalString += "00";
                }
                else
                {
                    if (miliSecondEntry.Text.Length == 1)
                        finalString = finalString + miliSecondEntry.Text + "0";
                    else
                        finalString += miliSecondEntry.Text;
                }

                // A result containing "x" is replaced by the all-zero string, the same value the
                // catch returns.
                if (finalString.Contains("x"))
                {
                    return "00:00:00:00";
                }

                return finalString;
            }
            catch (Exception)
            {
                return "00:00:00:00";
            }
        }

        /// <summary>
        /// Pads the parts by the same rules as GetTime, then parses them; for example, "1", "30",
        /// "5" and "5" give 1 h 30 min 5 s and 500 ms. Hours above 23 are not rejected, because
        /// TimeSpan folds them into days. Non-numeric text makes Convert.ToInt32 throw, and the
        /// catch returns zero.
        /// </summary>
        public TimeSpan GetTimeInTimeSpan()
        {
            try
            {
                TimeSpan timeSpan = TimeSpan.Zero;

                string hourString = string.Empty;
                string minuteString = string.Empty;
                string secondString = string.Empty;
                string miliSecondString = string.Empty;

                if (MethodExtensions.IsNullOrEmpty(hourEntry.Text))
                {
                    hourString = "00";
                }
                else
                {
                    if (hourEntry.Text.Length == 1)
                        hourString = "0" + hourEntry.Text;
                    else
                        hourString = hourEntry.Text;
                }

                if (MethodExtensions.IsNullOrEmpty(minuteEntry.Text))
                {
                    minuteString += "00";
                }
                else
                {
                    if (minuteEntry.Text.Length == 1)
                        minuteString = minuteString + "0" + minuteEntry.Text;
                    else
                        minuteString += minuteEntry.Text;
                }

                if (MethodExtensions.IsNullOrEmpty(secondEntry.Text))
                {
                    secondString += "00";
                }
                else
                {
                    if (secondEntry.Text.Length == 1)
                        secondString = secondString + "0" + secondEntry.Text;
                    else
                        secondString += secondEntry.Text;
                }

                if (MethodExtensions.IsNullOrEmpty(miliSecondEntry.Text))
                {
                    miliSecondString += "00";
                }
                else
                {
                    if (miliSecondEntry.Text.Length == 1)
                        miliSecondString = miliSecondString + miliSecondEntry.Text + "0";
                    else
                        miliSecondString += miliSecondEntry.Text;
                }

                if (!string.IsNullOrEmpty(hourString) && !string.IsNullOrEmpty(minuteString) && !string.IsNullOrEmpty(secondString) && !string.IsNullOrEmpty(miliSecondString))
                {
                    // The last TimeSpan argument is milliseconds, so the two-digit hundredths
                    // value is scaled by ten: "30" gives 300 ms.
                    timeSpan = new TimeSpan(0, Convert.ToInt32(hourString), Convert.ToInt32(minuteString), Convert.ToInt32(secondString), Convert.ToInt32(miliSecondString) * 10);//milliSeconds only adds milliseconds
                    return timeSpan;
                }

                return timeSpan;
            }
            catch (Exception)
            {
                return new TimeSpan(0, 0, 0, 0);
            }
        }

        /// <summary>
        /// Splits on ':' and assigns the parts in order; fewer than four parts leave the later
        /// fields unchanged rather than cleared, and parts beyond the fourth are ignored. Each
        /// assignment runs its handler, so values are reshaped as if typed: "27:10" first sets hour
        /// to "27", which is cut to "2", and focus may move along the way.
        /// </summary>
        public void SetTime(string _time)
        {
            try
            {
                if (MethodExtensions.IsNullOrEmpty(_time))
                {
                    return;
                }

                string[] times = _time.Split(':');

                if (times.Any())
                {
                    hourEntry.Text = times[0];

                }

                if (times.Count() >= 2)
                {
                    minuteEntry.Text = times[1];

                }

                if (times.Count() >= 3)
                {
                    secondEntry.Text = times[2];

                }

                if (times.Count() >= 4)
                {
                    miliSecondEntry.Text = times[3];

                }


            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Clears the fields from hour to fraction, and each assignment runs its handler. While
        /// later fields still hold text, the earlier handlers skip their back-focus steps. If the
        /// fraction field held text, clearing it last requests focus for the now-empty seconds
        /// field.
        /// </summary>
        public void ResetTime()
        {
            try
            {
                hourEntry.Text = string.Empty;
                minuteEntry.Text = string.Empty;
                secondEntry.Text = string.Empty;
                miliSecondEntry.Text = string.Empty;
            }
            catch (Exception ex)
            {

            }
        }

    }
}
