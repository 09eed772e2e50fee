/*
 * Shows an invite page for a group, with a fixed header and footer around a scrolling area. That
 * area holds a title, the activity name, a share-link view and, for some sessions, a button to
 * choose participants from existing members. The constructor stores the group id, the member input
 * and the manager model. The button's click handler later hands them, with IsfromTeam, to a new
 * GroupMembers page pushed onto the main navigation stack. IsfromTeam is read only at click time,
 * so a caller may set it after construction.
 */
using System;
using System.Collections.Generic;
using RenraRix.Common;
using RenraRix.Common.Models.GroupPlay;
using RenraRix.Helpers;
using Xamarin.Forms;
using RenraRix.ViewModels.PopupLayoutModel;

namespace RenraRix
{
	public class InviteGroupMembers : ViewModels.CustomContentPage
	{
        StackLayout Buttonlayout = new StackLayout()
        {
            Padding = 10,
            Spacing = 5,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            BackgroundColor = Color.White
        };
        Grid HeaderNameGrid = new Grid()
        {
            ColumnDefinitions =
                    {
                      new ColumnDefinition {Width = new GridLength(1,GridUnitType.Star)},
                      new ColumnDefinition {Width = new GridLength(5,GridUnitType.Absolute)}
                    },
            ColumnSpacing = 0,
            RowSpacing = 0,
            Padding = new Thickness(10, 0, 10, 0),
            HeightRequest = 35,
            BackgroundColor = CustomColors.CustomScreenBackGroundColorHex
        };
        BoxView GroupNameIconView = new BoxView()
        {
            Style = CustomStyles.FormsTitleNameBlueIconViewStyle

        };
        MyLabel GroupNameLabel = new MyLabel()
        {
            Style = CustomStyles.MyHeaderLabelStyle
        };
        string GroupId { get; set; }
        MyButton btnEditParticipants = new MyButton() { Text = "All Participants", Style = CustomStyles.ShareButtonStyle, BorderRadius = 3 };

        private LoadingView ProgressLoadingView = new LoadingView("Loading");

        HeaderView MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");
        ShareLinkView ShareView;
        HeaderWithLableView HeaderView = new HeaderWithLableView();
        FooterView MyFooter = new FooterView();

        AddMembersInGroupInput addMembersInGroupInput = new AddMembersInGroupInput();
        DisplayGroupPlayManagerView model = new DisplayGroupPlayManagerView();

        public bool IsfromTeam { get; set; } = false;
        /// <summary>
        /// AddMemberType and GpType default to their type's default value, and the other optional
        /// arguments default to null.
        /// </summary>
        public InviteGroupMembers(string _GroupId, bool _isAdmin, bool isfromgroup, string URL, string _ActivityName = null, AddMemberType addMemberType = new AddMemberType(), string groupPlayManagerId = null, GpType gpType = new GpType(), string groupPlayId = null, string groupPlayDate = null, AddMembersInGroupInput addMembersInGroupInput = null, DisplayGroupPlayManagerView model = null)
		{

            btnEditParticipants.Clicked += btnEditParticipants_Clicked;
            // These replace the field initializers, so a null argument leaves the field null and
            // GroupMembers later receives null.
            this.addMembersInGroupInput = addMembersInGroupInput;
            this.model = model;
            HeaderView.HeaderlblText.Text = Settings.CurrentCommunityName + " - Invite members";

            GroupId = _GroupId;

            if (_isAdmin)
                btnEditParticipants.Text = "Select participants from your existing members";

            GroupNameLabel.Text = _ActivityName;
            // With no member input, the share view receives default(SessionType).
            ShareView = new ShareLinkView(addMemberType, groupPlayManagerId, gpType, groupPlayId, groupPlayDate, addMembersInGroupInput?.SessionType ?? default(SessionType));
            ShareView.setupControl(URL, false, null,_ActivityName);
            HeaderNameGrid.Children.Add(GroupNameLabel, 0, 0);

            // The participants button is added when IsNotNull() is false for the input, when the
            // input is bookable, or when its session type is not Coaching, Clinic or Event. For
            // example, a non-bookable Clinic hides the button and a bookable Clinic shows it.
            if (!addMembersInGroupInput.IsNotNull() || addMembersInGroupInput.Bookable || (addMembersInGroupInput.SessionType != SessionType.Coaching && addMembersInGroupInput.SessionType != SessionType.Clinic && addMembersInGroupInput.SessionType != SessionType.Event))
            {
                Buttonlayout.Children.Add(btnEditParticipants);
            }

            // Only the middle section scrolls, because the header and footer are placed outside
            // the scroll view below.
            ScrollView scrollView = new ScrollView()
            {
                Content = new StackLayout()
                {
                    Children = { HeaderView, HeaderNameGrid, ShareView, Buttonlayout },
                    Spacing = 0,
                    BackgroundColor = Color.Transparent
                }
            };

            ContentView contentView = new ContentView()
            {
                Content = scrollView,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };

            PageContent = new StackLayout()
            {
                Children = { MyHeader, contentView, MyFooter },
                Spacing = 0,
                BackgroundColor = Color.White
            };
            UpdateContent();
            Content.SizeChanged += (sender, e) => { };
        }
        protected override void OnAppearing()
		{
			base.OnAppearing();
		}
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Forces a full garbage collection each time the page leaves view.
            GC.Collect();
        }
        public void btnEditParticipants_Clicked(object sender, EventArgs e)
        {
            // Any exception thrown while building or pushing the page is caught and discarded with
            // no message shown.
            try
            {
                // Without a group id no page is opened, and ErrorMessage is called with null
                // arguments instead.
                if (GroupId != null)
                {
                    GroupMembers groupMembers = new GroupMembers(GroupId, true, false, addMembersInGroupInput, model)
                    {
                        IsfromTeam = IsfromTeam
                    };
                    // PushAsync is not awaited, so the handler returns while navigation is still
                    // under way.
                    Application.Current.MainPage.Navigation.PushAsync(groupMembers);
                }
                else
                {
                    MethodExtensions.ErrorMessage(null, null);
                }
            }
            catch (Exception ex)
            {

            }
        }

    }
}
