/*
 * Lets the user choose recipients from a supplied member list, enter a subject and body, and send
 * the message through MessageServices. The constructor builds the layout once and wires the
 * buttons, while OnAppearing refills the recipient picker every time the page shows. On send, the
 * form values are copied into the shared SendMessageInput and validated. Only a "Success" result
 * from validation leads to the network call, which runs under a loading popup. A successful send
 * pops the navigation stack and shows a toast; otherwise an error or a warning alert is shown.
 */
using System;
using System.Collections.Generic;
using System.Transactions;

using Xamarin.Forms;

using DLToolkit.Forms.Controls;

using RenraRix.Common;
using RenraRix.Helpers;




namespace RenraRix
{
  public class TeamMessageView : ViewModels.CustomContentPage
  {
    /// <summary>
    /// Shown by SaveButton_Clicked for the length of the awaited send; while it is up,
    /// OnBackButtonPressed blocks back navigation.
    /// </summary>
    private RenraRix.ViewModels.PopupLayoutModel.LoadingView ProgressLoadingView = new ViewModels.PopupLayoutModel.LoadingView("Loading");
    MyEntry SubjectEntry = new MyEntry
    {
      Placeholder = CustomStrings.MessageView_Subject_Placeholder,
      Style = CustomStyles.MyEntryStyle
    };

    /// <summary>
    /// The editor starts with the placeholder string as real text, so SaveButton_Clicked has to
    /// treat that exact text as an empty body.
    /// </summary>
    MyEditor MessageBodyEntry = new MyEditor
    {
      Style = CustomStyles.MyEditorStyle,
      Text = CustomStrings.MessageView_Message_Placeholder,
      Placeholder = CustomStrings.MessageView_Message_Placeholder
    };


    HeaderView MyHeader = new HeaderView(MyHeaderType.AfterLoginWithBack, "");
    /// <summary>
    /// SaveButton_Clicked reads the chosen recipients from its SelectedMemebers list, both for the
    /// request and for the recipient count in the toast.
    /// </summary>
    CustomMultiItemListPicker PlayerPicker = new CustomMultiItemListPicker("Select Members", true, false, "Item(s)", false, false, false, false, false, true, false, false, false);

    FooterView MyFooter = new FooterView();
    HeaderWithLableView HeaderView = new HeaderWithLableView();
    
    #region Passed In Parameters
    /// <summary>
    /// Supplied by the caller; SaveButton_Clicked writes subject, body and nameList into this same
    /// object before validating it.
    /// </summary>
    SendMessageInput MessageInput { get; set; }
    /// <summary>
    /// Raw member list; LoadPlayers filters it down to active members with an id before filling the
    /// picker.
    /// </summary>
    List<MemberListItem> PaymentRequestMembers { get; set; }
    #endregion

    #region Constructor
    public TeamMessageView(SendMessageInput _MessageInput, List<MemberListItem> _PaymentRequestMembers)
    {
      PaymentRequestMembers = _PaymentRequestMembers;
      MessageInput = _MessageInput;
      // Every selection overwrites PlayesSelected with the same fixed suffix, whatever was picked.
      PlayerPicker.ItemSelected += (sender, e) =>
      {
        PlayerPicker.PlayesSelected = " members selected";
      };

      HeaderView.HeaderlblText.Text = Settings.CurrentCommunityName + " - " + CustomStrings.MessageView_SendMessage_Label;
      #region Page Layout

      var SubjectLabel = new Grid
      {
        ColumnDefinitions =
        {
          new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star) },
          new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
        },
        ColumnSpacing = 0,
        RowSpacing = 0,
        BackgroundColor = CustomColors.CustomScreenBackGroundColorHex,
        Padding = new Thickness(10, 0, 10, 0),
        HeightRequest = 40,
        Children =
        {
          {
            new MyLabel
            {
              Text = CustomStrings.MessageView_Message_Header,
              Style = CustomStyles.MyHeaderLabelStyle,
            }, 0, 0
          },
        }
      };

      var SubjectInput = new Grid
      {
        ColumnDefinitions =
        {
          new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
          new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) },
        },
        ColumnSpacing = 0,
        RowSpacing = 0,
        Padding = new Thickness(10, 10, 0, 10),
        Children =
        {
          SubjectEntry,
        }
      };

      var MessageInputGrid = new Grid
      {
        ColumnDefinitions =
        {
          new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
          new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) },
        },
        ColumnSpacing = 0,
        RowSpacing = 0,
        Padding = new Thickness(10, 10, 0, 0),
      };

      var MessageBodyInput = new Grid
      {
        ColumnDefinitions =
        {
          new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
          new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) },
        },
        ColumnSpacing = 0,
        RowSpacing = 0,
        Padding = new Thickness(10, 0, 0, 0),
        Children =
        {
          MessageBodyEntry,
        }
      };

      // The picker goes in cell (0,0); the stack order below places it between the header label
      // and the subject entry.
      MessageInputGrid.Children.Add(PlayerPicker, 0, 0);


      var MessageSendButton = new MyButton
      {
        Style = CustomStyles.SaveButtonStyle,
        Text = CustomStrings.MessageView_Send_Button,
      };
      MessageSendButton.Clicked += SaveButton_Clicked;

      var MessageCancelButton = new MyButton
      {
        Style = CustomStyles.CancelButtonStyle,
        Text = CustomStrings.MessageView_Cancel_Button,
      };
      MessageCancelButton.Clicked += CancelButton_Clicked;

      var GridMessageButtons = new Grid
      {
        ColumnDefinitions =
        {
          new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
          new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
        },
        ColumnSpacing = 10,
        RowSpacing = 0,
        Padding = new Thickness(10,10,10,10),
        Children =
        {
          { MessageSendButton, 0, 0 },
          { MessageCancelButton, 1, 0 },
        }
      };

      var FooterInput = new Grid
      {
        ColumnDefinitions =
        {
          new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
        },
        ColumnSpacing = 0,
        RowSpacing = 0,
        Children =
        {
          GridMessageButtons,
        }
      };

      ScrollView PageScrollView = new ScrollView
      {
        Content = new StackLayout
        {
          Children =
          {
            HeaderView,
            SubjectLabel,
            MessageInputGrid,
            SubjectInput,
            MessageBodyInput,
            FooterInput,
          },
          Spacing = 0,
        }
      };
      // Focusing the body scrolls the subject entry to the top of the view. The try only covers
      // exceptions thrown while the scroll is being started, because the returned task is not
      // awaited.
      MessageBodyEntry.Focused += (object sender, FocusEventArgs e) => {
        try {
          PageScrollView.ScrollToAsync(SubjectEntry, ScrollToPosition.Start, true);
        } catch (Exception) {
        }
      };

      ContentView OverlayContentView = new ContentView
      {
        Content = PageScrollView,
        VerticalOptions = LayoutOptions.FillAndExpand,
        HorizontalOptions = LayoutOptions.FillAndExpand,
      };


      PageContent = new StackLayout
      {
        Children =
        {
          MyHeader,
          OverlayContentView
        },
        Spacing = 0,
        BackgroundColor = Color.White,
      };

      UpdateContent();

      #endregion
    }
    #endregion
    #region Overide Page Events
    protected override void OnAppearing()
    {
      base.OnAppearing();
      // Runs on every appearance, so the picker's source list is rebuilt from
      // PaymentRequestMembers each time.
      LoadPlayers();
    }

    protected override void OnDisappearing()
    {
      base.OnDisappearing();
      GC.Collect();
    }

    void CancelButton_Clicked(object sender, EventArgs e)
    {
      Navigation.PopAsync();
    }


    public async void SaveButton_Clicked(object sender, EventArgs e)
    {
      MessageInput.subject = SubjectEntry.Text;
      // If the editor still holds the placeholder text, the body is sent as empty. For example, an
      // untouched editor gives body = "".
      if (MessageBodyEntry.Text == CustomStrings.MessageView_Message_Placeholder) { MessageInput.body = string.Empty; }
      else { MessageInput.body = MessageBodyEntry.Text; }
      MessageInput.nameList = PlayerPicker.SelectedMemebers;

      // Returns "Success" when the input passes; any other string is a message and is shown as-is
      // in the warning alert.
      string validMessageInput = MessageInputUtility.CheckValidMessageInput(MessageInput);

      if (validMessageInput == "Success")
      {
        // This local shadows the property of the same name, so the page's input has to be reached
        // through this.MessageInput.
        MessageInputObj MessageInput = new MessageInputObj();
        MessageInput.MessageInput = this.MessageInput;
        string Result = string.Empty;
        var MessageService = new MessageServices();

        ShowPopup(ProgressLoadingView, true);

        Result = await MessageService.SendMessage(MessageInput);

        ClosePopup();

        // Only the exact string "Success" counts as sent; any other result is passed to
        // ErrorMessage as the error text.
        if (Result == "Success")
        {
          string Message;

          // With 3 selected members this gives "Your message has been sent to 3 recipients"; with
          // 1 it gives "Your message was sent".
          if (PlayerPicker.SelectedMemebers.Count > 1) { Message = "Your message has been sent to " + PlayerPicker.SelectedMemebers.Count.ToString() + " recipients"; }
          else { Message = "Your message was sent"; }

          // The page is popped first and the toast shown after, so the toast appears over the
          // previous page.
          await Application.Current.MainPage.Navigation.PopAsync();
          DependencyService.Get<IToastNotification>().ShowMessage(Message, false);
        }
        else
        {
          await MethodExtensions.ErrorMessage(null, Result);
        }
      }
      else
      {
        await DisplayAlert("Warning", validMessageInput, "Cancel");
      }
    }

    protected override bool OnBackButtonPressed()
    {
      // Returning true consumes the back press, so the page cannot be left while the loading popup
      // is active.
      return PopupIsActive || base.OnBackButtonPressed();
    }
    #endregion

    public void LoadPlayers()
    {
      var MemberList = new List<MultiSelectList>();

      // Always the first entry, with the same text for its title and its value.
      var firstSelectAll = new MultiSelectList
      {
        Title = "Select All",
        Value = "Select All"
      };
      MemberList.Add(firstSelectAll);

      if (PaymentRequestMembers.Count > 0)
      {
        foreach (var item in PaymentRequestMembers)
        {
          // Skips members that have no id or are not Active. For example, 5 members with one
          // inactive and one without an id produce 3 entries after "Select All".
          if (!string.IsNullOrEmpty(item.MemberId) && item.State == MemberState.Active)
          {
            var roleSelect = new MultiSelectList
            {
              Title = item.Name,
              Value = item.MemberId
            };
            MemberList.Add(roleSelect);
          }
        }
      }


      // Replaces the picker's items with the freshly built list, "Select All" included.
      PlayerPicker.ItemSource(MemberList);
    }
  }
}
