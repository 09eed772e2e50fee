/*
 * Hosts a payment transaction screen whose bound view model receives the transaction once, on the
 * page's first appearance, through a navigation parameter set the page builds itself. The
 * constructor keeps the transaction and sizes the main grid from saved content dimensions. The
 * page also serves as a popup host: every show request goes through the popup layout, optionally
 * fades the underlying content, and does nothing while a popup is already open. The close methods
 * restore full opacity before dismissing. After UpdateContent installs the layout as page content,
 * size changes re-lay any open popup over the whole content area.
 */
using System;
using RenraRix.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Prism.Navigation;
using NavigationMode = Prism.Navigation.NavigationMode;
using RenraRix.Navigation;
using Xamarin.Essentials;
using RenraRix.Helpers;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Sharpnado.Presentation.Forms;
using Lottie.Forms;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using FFImageLoading.Forms;
using RenraRix.Common.Models.Payments;
using RenraRix.ViewModels.Payments;

namespace RenraRix.Views.PaymentFlow
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PaymentTransactionPage : ContentPage,ICustomContentPage
	{
		Transaction Transaction;
		public PaymentTransactionPage(Transaction Transaction)
		{
			InitializeComponent();
			this.Transaction = Transaction;
			// Only ContentWidth is checked for emptiness; ContentHeight is converted as is. With a
			// content height of 800 and header plus footer of 110, the grid height would be 690.
			if (RenraRix.Helpers.Settings.ContentWidth.IsNotNullAndEmpty())
			{
				try
				{
					mainGrid.WidthRequest = Convert.ToDouble(RenraRix.Helpers.Settings.ContentWidth);
					mainGrid.HeightRequest = Convert.ToDouble(RenraRix.Helpers.Settings.ContentHeight) - CustomStyles.FooterGridHeight - CustomStyles.HeaderGridHight;
				}
				catch (Exception ex)
				{
					ExceptionHelper.CommanException(ex);
				}
			}
		}

		bool _popupisactive;
		bool _firstNavigation = true;
		PaymentTransactionPageViewModel ViewModel => BindingContext as PaymentTransactionPageViewModel;
		protected override void OnAppearing()
		{
			base.OnAppearing();
			// The flag stops later appearances, such as returning to this page, from re-running
			// the view model's setup. BindingContext must already be a
			// PaymentTransactionPageViewModel here.
			if (_firstNavigation)
			{
				_firstNavigation = false;
				SynorexNavigationParameters Param = new SynorexNavigationParameters(NavigationMode.New);
				Param.Add("Transaction", Transaction);
				ViewModel.OnNavigatedTo(Param);
			}
		}
		View PageContent => _PopUpLayout.Content;
		/// <summary>
		/// The getter reads the layout's own state; the setter only writes the private field, which
		/// the getter does not read.
		/// </summary>
		public bool PopupIsActive
		{
			get => _PopUpLayout.IsPopupActive;

			set => _popupisactive = value;
		}
		/// <summary>
		/// Replaces the page content with the popup layout and subscribes to its resizes.
		/// </summary>
		public void UpdateContent()
		{
			Content = _PopUpLayout;
			Content.SizeChanged += Content_SizeChanged;
		}
		public void ShowPopup(View PopUp, bool IsBackgroundFade)
		{
			if (!_PopUpLayout.IsPopupActive)
			{
				if (IsBackgroundFade)
					_PopUpLayout.Content.FadeTo(0.5, 250, Easing.BounceIn);
				_PopUpLayout.ShowPopup(PopUp);
			}
		}
		public void ShowPopup(View popupView, View presenter, PopupLayout.PopupLocation location, float paddingX = 0, float paddingY = 0, bool IsBackgroundFade = false)
		{
			if (!_PopUpLayout.IsPopupActive)
			{
				if (IsBackgroundFade)
				{
					_PopUpLayout.Content.FadeTo(0.5, 250, Easing.BounceIn);
				}
				_PopUpLayout.ShowPopup(popupView, presenter, location, paddingX, paddingY);
			}
		}
		public void ShowPopup(View PopUp, double x, double y, bool IsBackgroundFade)
		{
			if (!_PopUpLayout.IsPopupActive)
			{
				if (IsBackgroundFade)
					_PopUpLayout.Content.FadeTo(0.5, 250, Easing.BounceIn);
				// The popup is constrained to the full current content size, anchored at the given
				// x and y.
				_PopUpLayout.ShowPopup(PopUp, Constraint.Constant(x), Constraint.Constant(y), Constraint.Constant(PageContent.Width), Constraint.Constant(PageContent.Height));
			}
		}
		/// <summary>
		/// Any positive value dims the content to 0.1 instead of the 0.5 the boolean overloads use.
		/// </summary>
		public void ShowPopup(View PopUp, double x, double y, int doublefade)
		{
			if (!_PopUpLayout.IsPopupActive)
			{
				if (doublefade > 0)
					_PopUpLayout.Content.FadeTo(0.1, 250, Easing.BounceIn);

				_PopUpLayout.ShowPopup(PopUp, Constraint.Constant(x), Constraint.Constant(y), Constraint.Constant(PageContent.Width), Constraint.Constant(PageContent.Height));
			}
		}
		public void ShowPopup(View PopUp, double x, double y, bool IsBackgroundFade, Easing easing)
		{
			if (!_PopUpLayout.IsPopupActive)
			{
				if (IsBackgroundFade)
					_PopUpLayout.Content.FadeTo(0.5, 250, easing);
				_PopUpLayout.ShowPopup(PopUp, Constraint.Constant(x), Constraint.Constant(y), Constraint.Constant(PageContent.Width), Constraint.Constant(PageContent.Height));
			}
		}
		/// <summary>
		/// Fading back to 1 undoes whichever dimming the show call applied.
		/// </summary>
		public void ClosePopup(Easing easing)
		{
			if (_PopUpLayout.IsPopupActive)
			{
				_PopUpLayout.Content.FadeTo(1, 250, easing);
				_PopUpLayout.DismissPopup();
			}
		}
		public void ClosePopup()
		{
			if (_PopUpLayout.IsPopupActive)
			{
				_PopUpLayout.Content.FadeTo(1, 250, Easing.BounceOut);
				_PopUpLayout.DismissPopup();
			}
		}
		/// <summary>
		/// Copies the shared community's id, name, slug and image URLs into the current ones. It
		/// clears ShareCommunityId so the next call does nothing until a new share is stored.
		/// </summary>
		public void SetSharedCommunity()
		{
			if (!string.IsNullOrEmpty(RenraRix.Helpers.Settings.ShareCommunityId))
			{
				RenraRix.Helpers.Settings.CurrentCommunityId = RenraRix.Helpers.Settings.ShareCommunityId;
				RenraRix.Helpers.Settings.CurrentCommunityName = RenraRix.Helpers.Settings.ShareCommunityName;
				RenraRix.Helpers.Settings.CurrentCommunitySlug = RenraRix.Helpers.Settings.ShareCommunitySlug;
				RenraRix.Helpers.Settings.ShareCommunityId = null;
				RenraRix.Helpers.Settings.CurrentCommunityBigBannerImageUrl = RenraRix.Helpers.Settings.SharedCommunityBigBannerImageUrl;
				RenraRix.Helpers.Settings.CurrentCommunityBigAvtarImageUrl = RenraRix.Helpers.Settings.SharedCommunityBigAvtarImageUrl;
				RenraRix.Helpers.Settings.CurrentCommunitySmallBannerImageUrl = RenraRix.Helpers.Settings.SharedCommunitySmallBannerImageUrl;
				RenraRix.Helpers.Settings.CurrentCommunitySmallAvtarImageUrl = RenraRix.Helpers.Settings.SharedCommunitySmallAvtarImageUrl;
			}
		}

		public void ShowSubscriptionUpgradeView()
		{
			try
			{
				// Passing 2 selects the int overload, so the upgrade view opens at the origin with
				// the deeper 0.1 dimming. Exceptions are ignored.
				ShowPopup(UpgradeSubscriptionView, 0, 0, 2);
			}
			catch
			{
			}
		}

		UpgradeSubscriptionPoppUpView UpgradeSubscriptionView = new UpgradeSubscriptionPoppUpView();

		void Content_SizeChanged(object sender, EventArgs e)
		{
			try
			{
				if (PopupIsActive)
				{
					// Re-shows the popup already on screen, at the origin, sized to the resized
					// content.
					_PopUpLayout.ShowPopup(_PopUpLayout.popup, Constraint.Constant(0), Constraint.Constant(0), Constraint.Constant(PageContent.Width), Constraint.Constant(PageContent.Height));
				}
			}
			catch (Exception)
			{

			}
		}

        public ContentView ChallengeInfoViewInstance()
        {
			// Always returns null.
			return null;
        }
	}
}
