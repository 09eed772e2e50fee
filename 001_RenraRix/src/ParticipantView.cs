/*
 * Builds the edit form for one participant: a bold heading formatted from ParticipantId, then
 * first-name and last-name entries in bordered frames, all bound by name to a ParticipantModel.
 * The last-name frame is added only when AppConstants.IsDirectorEventEdit is false at
 * construction, so each instance keeps the layout it was built with. Finishing the first-name
 * entry moves focus to the last-name entry.
 */
using System;
using Xamarin.Forms;
using RenraRix.Common;
using TinyOAuth1;

namespace RenraRix
{
    public class ParticipantView : ContentView
    {
        ParticipantModel context = null;
        StackLayout participantStackLayout;
        MyEntry firstName;
        MyEntry lastName;
        Frame firstNamefrm;
        Frame lastNamefrm;
        public ParticipantView()
        {

            {
                participantStackLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Start,
                    Spacing = 15,
                    Padding = 0
                };

            }

            // The return key shows Next here and Done on the last-name entry, matching the focus
            // hop wired at the end of the constructor.
            firstName = new MyEntry()
            {
                Placeholder = "First name",
                Style = CustomStyles.MyEntryStyle,
                Keyboard = Keyboard.Text,
                bgColor = Color.White,
                ReturnType = ReturnType.Next
            };

            lastName = new MyEntry()
            {
                Placeholder = "Last name",
                Style = CustomStyles.MyEntryStyle,
                Keyboard = Keyboard.Text,
                bgColor = Color.White,
                ReturnType =  ReturnType.Done
            };


            MyLabel participantLabel = new MyLabel()
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.Start,
                FontSize = CustomFonts.RALRINORFontSize16,
                Style = CustomStyles.RALRINORMediumLabelStyle,
                FontAttributes = FontAttributes.Bold
            };

            // The format string turns a ParticipantId of 3 into "Participant 3".
            participantLabel.SetBinding(Label.TextProperty, new Binding("ParticipantId", BindingMode.Default, null, null, "Participant {0}"));
            participantStackLayout.Children.Add(participantLabel);

            firstNamefrm = new Frame
            {
                Padding = 2,
                Content = firstName,
                CornerRadius = 5,
                BorderColor = Color.FromHex("#BCBCBC"),
                BackgroundColor = Color.White,
                HasShadow = false
            };

            participantStackLayout.Children.Add(firstNamefrm);

            lastNamefrm = new Frame
            {
                Padding = 2,
                Content = lastName,
                CornerRadius = 5,
                BorderColor = Color.FromHex("#BCBCBC"),
                BackgroundColor = Color.White,
                HasShadow = false
            };
            
            // The flag is read once here; when it is true, the last-name entry is still created
            // and bound but is never shown.
            if (!AppConstants.IsDirectorEventEdit)
            {
                participantStackLayout.Children.Add(lastNamefrm);
            }
            // These bindings use the default mode, which for Entry.Text is two-way, so edits flow
            // back into the model.
            firstName.SetBinding(Entry.TextProperty, nameof(ParticipantModel.FirstName), stringFormat: "{0}");

            lastName.SetBinding(Entry.TextProperty, nameof(ParticipantModel.LastName), stringFormat: "{0}");

            Content = participantStackLayout;

            // Pressing return on the first-name entry hands focus to the last-name entry.
            firstName.Completed += (sender, e) =>
           {
               lastName.Focus();
           };
            
        }

        protected override void OnBindingContextChanged()
        {
            SetupView();
            base.OnBindingContextChanged();
        }

        public void SetupView()
        {
            // Null when the context is not a ParticipantModel.
            context = this.BindingContext as ParticipantModel;
            if (context != null)
            {
            }
        }

        /// <summary>
        /// Performs the same focus move as the Completed lambda, written as a named handler.
        /// </summary>
        void FirstName_Completed(object sender, EventArgs e)
        {
            lastName.Focus();
        }
    }
}
