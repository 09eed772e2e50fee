/*
 * Builds the payment page's whole visual tree in code: a title, a form with recipient, amount,
 * card and description sections, and a confirm button. These sit in a grid inside a scroll view
 * between a header and a footer, and a popup layout holding all of it becomes the page content.
 * Entries and the editor bind by path to a new MakePaymentPageViewModel, and the button binds to
 * its SendRequestCommand. These bindings resolve once that view model is made the BindingContext
 * near the end. Key controls are kept in fields and registered by name in the page's name scope,
 * reusing any scope already attached.
 */
using RenraRix.Controls;
using RenraRix.ViewModels.EntryRenderers;
using RenraRix.ViewModels.Payments;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace RenraRix.Views.PaymentFlow
{
    public partial class MakePaymentPage : ContentPage, ICustomContentPage
    {
        /// <summary>
        /// Each of these fields is set only by InitializeComponent, which also registers it under
        /// its own field name.
        /// </summary>
        private SynorexPopupLayout _PopUpLayout;
        private ScrollView mainScrollview;
        private Grid mainGrid;
        private StackLayout SelectRecipientsStk;
        private Label SelectRecipientsLbl;
        private Frame frmSelectRecipients;
        private StackLayout EnterAmtsStk;
        private Label EnterAmtLbl;
        private PaymentEntry EnterAmtTxt;
        private Frame CardDetailFrame;
        private PaymentEntry cardDetailsTxt;
        private PaymentEntry expiryDateTxt;
        private PaymentEntry CCVCodeTxt;
        private StackLayout DescriptionStk;
        private Label DescriptionLbl;
        private Frame frmDescription;
        private Button ConfirmPaymentButton;

        private void InitializeComponent()
        {
            var viewModel = new MakePaymentPageViewModel();
            var lightGrey = new Color(0.95686274766922, 0.95686274766922, 0.95686274766922, 1d);

            var titleLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontFamily = GetResource<string>("MyHeaderLabelStyle"),
                FontSize = GetResource<double>("Title3FontSize"),
                HorizontalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                Text = "Make a Payment",
                TextColor = Color.Black
            };
            var titleStack = new StackLayout
            {
                Padding = new Thickness(15d),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Fill
            };
            Grid.SetRow(titleStack, 0);
            titleStack.Children.Add(titleLabel);

            SelectRecipientsLbl = CreateHeadingLabel("Select Recipient");
            var selectRecipientsLabelStack = new StackLayout();
            selectRecipientsLabelStack.Children.Add(SelectRecipientsLbl);

            frmSelectRecipients = new Frame
            {
                Margin = new Thickness(0d),
                Padding = new Thickness(0d),
                BackgroundColor = lightGrey,
                CornerRadius = 0f,
                HasShadow = false,
                HeightRequest = 50d,
                IsClippedToBounds = true
            };
            var selectRecipientsFieldStack = CreateFieldStack();
            selectRecipientsFieldStack.Children.Add(frmSelectRecipients);
            selectRecipientsFieldStack.Children.Add(CreateUnderline());

            SelectRecipientsStk = CreateSectionStack();
            SelectRecipientsStk.Children.Add(selectRecipientsLabelStack);
            SelectRecipientsStk.Children.Add(selectRecipientsFieldStack);

            EnterAmtLbl = CreateHeadingLabel("Enter Amount");
            var amountLabelStack = new StackLayout();
            amountLabelStack.Children.Add(EnterAmtLbl);

            var currencyLabel = new Label
            {
                Padding = new Thickness(2d, 0d, 0d, 0d),
                BackgroundColor = lightGrey,
                FontAttributes = FontAttributes.Bold,
                FontFamily = GetResource<string>("DefaultFontFamily"),
                FontSize = GetResource<double>("Title3FontSize"),
                HeightRequest = 50d,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                LineBreakMode = LineBreakMode.WordWrap,
                Text = "£",
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                WidthRequest = 12d
            };

            EnterAmtTxt = new PaymentEntry
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Keyboard = Keyboard.Numeric,
                Placeholder = "Enter Amount",
                Style = GetResource<Style>("EntryStyle"),
                VerticalOptions = LayoutOptions.FillAndExpand,
                WidthRequest = 150d
            };
            EnterAmtTxt.SetValue(PaymentEntry.ReturnTypeProperty, RenraRix.Helpers.Enums.KeyboardReturnType.Next);
            EnterAmtTxt.SetBinding(Entry.TextProperty, "Amount");

            var amountInputStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Horizontal,
                Spacing = 0d
            };
            amountInputStack.Children.Add(currencyLabel);
            amountInputStack.Children.Add(EnterAmtTxt);

            var amountFieldStack = CreateFieldStack();
            amountFieldStack.Children.Add(amountInputStack);
            amountFieldStack.Children.Add(new BoxView
            {
                BackgroundColor = Color.Black,
                HeightRequest = 2d,
                HorizontalOptions = LayoutOptions.Start,
                MinimumWidthRequest = 150d,
                VerticalOptions = LayoutOptions.Fill,
                WidthRequest = 162d
            });

            EnterAmtsStk = CreateSectionStack();
            EnterAmtsStk.Children.Add(amountLabelStack);
            EnterAmtsStk.Children.Add(amountFieldStack);

            var cardDetailsLabel = CreateHeadingLabel("Card Details");
            cardDetailsLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
            cardDetailsLabel.VerticalTextAlignment = TextAlignment.Center;

            var stripeImage = new Image
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Source = "poweredbystripe",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 150d
            };

            var cardHeaderStack = new StackLayout { Orientation = StackOrientation.Horizontal };
            cardHeaderStack.Children.Add(cardDetailsLabel);
            cardHeaderStack.Children.Add(stripeImage);

            cardDetailsTxt = CreateCardEntry("16-Digit Card Number", "CardNo", 16);
            var cardNumberStack = CreateFieldStack();
            cardNumberStack.Children.Add(cardDetailsTxt);
            cardNumberStack.Children.Add(CreateUnderline());

            expiryDateTxt = CreateCardEntry("Expiry Month", "ExpirationMonth", 2);
            var expiryMonthStack = CreateFieldStack();
            Grid.SetRow(expiryMonthStack, 0);
            Grid.SetColumn(expiryMonthStack, 0);
            expiryMonthStack.Children.Add(expiryDateTxt);
            expiryMonthStack.Children.Add(CreateUnderline());

            var expiryYearEntry = CreateCardEntry("Expiry Year", "ExpirationYear", 2);
            var expiryYearStack = CreateFieldStack();
            Grid.SetRow(expiryYearStack, 0);
            Grid.SetColumn(expiryYearStack, 1);
            expiryYearStack.Children.Add(expiryYearEntry);
            expiryYearStack.Children.Add(CreateUnderline());

            CCVCodeTxt = CreateCardEntry("CVV Code", "CvcNo", 3);
            var cvvStack = CreateFieldStack();
            Grid.SetRow(cvvStack, 0);
            Grid.SetColumn(cvvStack, 2);
            cvvStack.Children.Add(CCVCodeTxt);
            cvvStack.Children.Add(CreateUnderline());

            var expiryGrid = new Grid { ColumnSpacing = 15d };
            expiryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            expiryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            expiryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            expiryGrid.Children.Add(expiryMonthStack);
            expiryGrid.Children.Add(expiryYearStack);
            expiryGrid.Children.Add(cvvStack);

            var cardDetailsStack = new StackLayout
            {
                Padding = new Thickness(20d),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 20d,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            cardDetailsStack.Children.Add(cardHeaderStack);
            cardDetailsStack.Children.Add(cardNumberStack);
            cardDetailsStack.Children.Add(expiryGrid);

            CardDetailFrame = new Frame
            {
                Padding = new Thickness(0d),
                BackgroundColor = lightGrey,
                CornerRadius = 10f,
                HasShadow = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = cardDetailsStack
            };

            DescriptionLbl = CreateHeadingLabel("Description");
            var descriptionLabelStack = new StackLayout();
            descriptionLabelStack.Children.Add(DescriptionLbl);

            var descriptionEditor = new MyEditor
            {
                HeightRequest = 130d,
                MinimumHeightRequest = 130d
            };
            descriptionEditor.SetBinding(Editor.TextProperty, "Description");

            frmDescription = new Frame
            {
                Margin = new Thickness(0d),
                Padding = new Thickness(0d),
                BackgroundColor = lightGrey,
                CornerRadius = 0f,
                HasShadow = false,
                IsClippedToBounds = true,
                Content = descriptionEditor
            };

            var descriptionFieldStack = CreateFieldStack();
            descriptionFieldStack.Children.Add(frmDescription);
            descriptionFieldStack.Children.Add(CreateUnderline());

            DescriptionStk = CreateSectionStack();
            DescriptionStk.Children.Add(descriptionLabelStack);
            DescriptionStk.Children.Add(descriptionFieldStack);

            var formStack = new StackLayout
            {
                Padding = new Thickness(15d, 10d, 15d, 0d),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 20d,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(formStack, 1);
            formStack.Children.Add(SelectRecipientsStk);
            formStack.Children.Add(EnterAmtsStk);
            formStack.Children.Add(CardDetailFrame);
            formStack.Children.Add(DescriptionStk);

            ConfirmPaymentButton = new Button
            {
                Padding = new Thickness(40d, 10d, 40d, 10d),
                BackgroundColor = new Color(0.48627451062202454, 0.7176470756530762, 0.3450980484485626, 1d),
                CornerRadius = 5,
                FontFamily = GetResource<string>("DefaultFontFamily"),
                FontSize = GetResource<double>("CalloutFontSize"),
                HorizontalOptions = LayoutOptions.Center,
                IsEnabled = true,
                MinimumWidthRequest = 280d,
                Text = "Confirm Payment",
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            ConfirmPaymentButton.SetBinding(Button.CommandProperty, "SendRequestCommand");

            var buttonStack = new StackLayout
            {
                Padding = new Thickness(0d, 15d, 0d, 10d),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Fill
            };
            Grid.SetRow(buttonStack, 2);
            buttonStack.Children.Add(ConfirmPaymentButton);

            mainGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.Children.Add(titleStack);
            mainGrid.Children.Add(formStack);
            mainGrid.Children.Add(buttonStack);

            mainScrollview = new ScrollView { Content = mainGrid };
            Grid.SetRow(mainScrollview, 1);

            var headerView = new HeaderView();
            Grid.SetRow(headerView, 0);

            var footerView = new FooterView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            Grid.SetRow(footerView, 2);

            var pageGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            pageGrid.Children.Add(headerView);
            pageGrid.Children.Add(mainScrollview);
            pageGrid.Children.Add(footerView);

            _PopUpLayout = new SynorexPopupLayout();
            _PopUpLayout.SetValue(SynorexPopupLayout.ContentProperty, pageGrid);

            INameScope nameScope = NameScope.GetNameScope(this);

            if (nameScope is null)
                nameScope = new NameScope();

            NameScope.SetNameScope(this, nameScope);

            RegisterName(nameScope, "_PopUpLayout", _PopUpLayout);
            RegisterName(nameScope, "mainScrollview", mainScrollview);
            RegisterName(nameScope, "mainGrid", mainGrid);
            RegisterName(nameScope, "SelectRecipientsStk", SelectRecipientsStk);
            RegisterName(nameScope, "SelectRecipientsLbl", SelectRecipientsLbl);
            RegisterName(nameScope, "frmSelectRecipients", frmSelectRecipients);
            RegisterName(nameScope, "EnterAmtsStk", EnterAmtsStk);
            RegisterName(nameScope, "EnterAmtLbl", EnterAmtLbl);
            RegisterName(nameScope, "EnterAmtTxt", EnterAmtTxt);
            RegisterName(nameScope, "CardDetailFrame", CardDetailFrame);
            RegisterName(nameScope, "cardDetailsTxt", cardDetailsTxt);
            RegisterName(nameScope, "expiryDateTxt", expiryDateTxt);
            RegisterName(nameScope, "CCVCodeTxt", CCVCodeTxt);
            RegisterName(nameScope, "DescriptionStk", DescriptionStk);
            RegisterName(nameScope, "DescriptionLbl", DescriptionLbl);
            RegisterName(nameScope, "frmDescription", frmDescription);
            RegisterName(nameScope, "ConfirmPaymentButton", ConfirmPaymentButton);

            SetValue(NotchHelper.NotchedPaddingProperty, new Thickness(0d, 30d, 0d, 40d));
            BackgroundColor = Color.White;
            NavigationPage.SetHasNavigationBar(this, false);
            BindingContext = viewModel;
            Content = _PopUpLayout;
        }

        /// <summary>
        /// Registers the element under the name and also uses the name as its StyleId, unless the
        /// element already has a StyleId, which is then kept.
        /// </summary>
        private static void RegisterName(INameScope nameScope, string name, Element element)
        {
            nameScope.RegisterName(name, element);

            if (element.StyleId == null)
                element.StyleId = name;
        }

        private static T GetResource<T>(string key)
        {
            // Needs Application.Current set, so the page can only be built after the app's
            // resources are loaded. As a StaticResource in XAML, an OnPlatform value gives this
            // platform's value; a value of another type (a Style as a font name) leaves the default.
            var value = Application.Current.Resources[key];
            return value is OnPlatform<T> onPlatform ? (T)onPlatform : value is T typed ? typed : default(T);
        }

        private static Label CreateHeadingLabel(string text)
        {
            return new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontFamily = GetResource<string>("DefaultFontFamily"),
                FontSize = GetResource<double>("Title3FontSize"),
                LineBreakMode = LineBreakMode.WordWrap,
                Text = text,
                TextColor = Color.Black
            };
        }

        private static StackLayout CreateSectionStack()
        {
            return new StackLayout
            {
                Padding = new Thickness(0d),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 8d,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
        }

        private static StackLayout CreateFieldStack()
        {
            return new StackLayout
            {
                Margin = new Thickness(0d),
                Padding = new Thickness(0d),
                Spacing = 0d
            };
        }

        /// <summary>
        /// Returns a black bar 2 units high that fills the width of its stack and serves as a
        /// field's underline. The amount field uses its own fixed-width bar instead.
        /// </summary>
        private static BoxView CreateUnderline()
        {
            return new BoxView
            {
                BackgroundColor = Color.Black,
                HeightRequest = 2d,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
        }

        /// <summary>
        /// Builds a numeric card field bound to bindingPath and capped at maxLength characters: 16
        /// for the card number, 2 each for expiry month and year, and 3 for the CVV.
        /// </summary>
        private static PaymentEntry CreateCardEntry(string placeholder, string bindingPath, int maxLength)
        {
            var entry = new PaymentEntry
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Keyboard = Keyboard.Numeric,
                Placeholder = placeholder,
                Style = GetResource<Style>("EntryWithWhiteBgStyle"),
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            entry.SetValue(PaymentEntry.ReturnTypeProperty, RenraRix.Helpers.Enums.KeyboardReturnType.Next);
            entry.SetBinding(Entry.TextProperty, bindingPath);
            entry.SetValue(PaymentEntry.MaxLengthProperty, maxLength);
            return entry;
        }
    }
}
