/*
 * Builds the display state and actions for one competition card, in one of two modes chosen once
 * in the constructor. In the "my entries" mode it shows a team's name, a membership badge and an
 * optional payment badge. In the browse mode it shows the competition's name, an Enter/Closed
 * badge, a formatted price and a start date. Three commands act on the card: they open the team
 * hub, load the competition's teams for entry, or request a payment gateway. Each command shows a
 * loading popup, awaits a service call, closes the popup and pushes a page, using the ids captured
 * by the constructor together with the user's settings.
 */
using RenraRix.Common;
using RenraRix.Helpers.Extensions;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace RenraRix.Views.Activities.Events.SubView
{
    public partial class CompetitionSubViewModel : BindableBase
    {
        #region Backing Fields       

        string _name;
        string _appliedStatus;
        string _startDate;
        string _entryDeadline;
        Color _entryDeadlineTextColor;
        string _paymentBadge;
        string _competitionBadge;
        Color _competitionBadgeTextColor;
        Color _competitionBadgebackgroundColor;
        Color _paymentBadgebackgroundColor;
        string _backgroundImage;
        FormattedString _price;

        /// <summary>
        /// Set only by the constructor, and decides which of the two badge areas
        /// ShowCompetitionBadge and ShowMyEntriesBadge expose.
        /// </summary>
        bool _isMyEntries;
        string _teamId;
        /// <summary>
        /// Gate read by TeamDetailAsync; when false the team command does nothing.
        /// </summary>
        bool _canOpenTeam;

        /// <summary>
        /// Filled only when a payment badge is built, and sent by PaymentAsync as the document to
        /// pay.
        /// </summary>
        string paymentDocumentId;
        /// <summary>
        /// Filled only in browse mode, and sent by EnterAsync as the inner id of its request.
        /// </summary>
        string competitionId;
        /// <summary>
        /// Kept only so EnterAsync can pass it on to the eligibility page.
        /// </summary>
        string eventName;

        #endregion

        #region Commands

        public DelegateCommand TeamDetailCommand { get; }
        public DelegateCommand EnterCommand { get; }
        public DelegateCommand<string> PaymentCommand { get; }

        #endregion

        /// <summary>
        /// Sets the same defaults as the main constructor but creates no commands, so the three
        /// command properties stay null on instances built this way.
        /// </summary>
        public CompetitionSubViewModel()
        {
            _name = string.Empty;
            _appliedStatus = string.Empty;
            _startDate = string.Empty;
            _entryDeadline = string.Empty;
            _entryDeadlineTextColor = Color.White;
            _paymentBadge = string.Empty;
            _competitionBadgebackgroundColor = CustomColors.DarkGreenColor;
            _paymentBadgebackgroundColor = CustomColors.DarkGreenColor;
            _competitionBadge = string.Empty;
            _competitionBadgeTextColor = Color.White;
            // Default card background served from the server; it is replaced only when a non-empty
            // team or competition image is supplied.
            _backgroundImage = $"{ServiceHelper.ServerUrl}/img/default-background.jpg";
            // The string is converted implicitly to a FormattedString, so Price starts as empty
            // text rather than null.
            _price = string.Empty;
            _teamId = string.Empty;
            paymentDocumentId = string.Empty;
            competitionId = string.Empty;
            eventName = string.Empty;
        }

        /// <summary>
        /// isMyEntries picks the branch. The team, teamImage, showPayBadges, EntryType and
        /// canOpenTeam arguments are read only in the my-entries branch, and comp is read only in
        /// the browse branch.
        /// </summary>
        public CompetitionSubViewModel(CompetitionForMobile comp, string eventName, bool isMyEntries = false, DashTeamItem team = null, bool showPayBadges = false, string teamImage = "", CompetitionEntryType? EntryType = null, bool canOpenTeam = false)
        {
            _name = string.Empty;
            _appliedStatus = string.Empty;
            _startDate = string.Empty;
            _entryDeadline = string.Empty;
            _entryDeadlineTextColor = Color.White;
            _paymentBadge = string.Empty;
            _competitionBadgebackgroundColor = CustomColors.DarkGreenColor;
            _paymentBadgebackgroundColor = CustomColors.DarkGreenColor;
            _competitionBadge = string.Empty;
            _competitionBadgeTextColor = Color.White;
            _backgroundImage = $"{ServiceHelper.ServerUrl}/img/default-background.jpg";
            _price = string.Empty;
            _teamId = string.Empty;
            paymentDocumentId = string.Empty;
            competitionId = string.Empty;
            this.eventName = eventName;

            // The command runs each async lambda without awaiting it, so every target method
            // catches its own exceptions and hands them to ExceptionHelper.CommanException.
            TeamDetailCommand = new DelegateCommand(async () => await TeamDetailAsync());
            EnterCommand = new DelegateCommand(async () => await EnterAsync());
            PaymentCommand = new DelegateCommand<string>(async (arg) => await PaymentAsync(arg));

            if (isMyEntries)
            {
                _isMyEntries = true;
                _teamId = team.Id;
                _canOpenTeam = canOpenTeam;
                // An empty team image keeps the default server background.
                if (teamImage.IsNotNullAndEmpty())
                {
                    CompBackgroundImage = teamImage;
                }
                if (team.IsNotNull())
                {
                    Name = team.Name;                
                    // Badge priority is captain, then squad membership, then applied. A team
                    // matching none of these keeps an empty badge and the dark green default
                    // colour. Only Captain (orange) and Applied (blue) change the badge colour.
                    if (team.IsCaptain)
                    {
                        CompetitionBadge = "Captain";
                        CompetitionBadgeBackgroundColor = CustomColors.WarningOrangeColor;
                    }
                    else if (team.InSquad)
                    {
                        // Within the squad the order is guaranteed, non-guaranteed, late entry
                        // ("Stage 2"). Only when none of those holds does the entry type choose
                        // between "Entered" for Gold and "In Squad".
                        if (team.InGuaranteed)
                        {
                            CompetitionBadge= "Guaranteed";
                        }
                        else if (team.InNonGuaranteed)
                        {
                            CompetitionBadge = "Non - Guaranteed";
                        }
                        else if (team.InLateEntry)
                        {
                            CompetitionBadge = "Stage 2";
                        }
                        else
                        {
                            if (EntryType.IsNotNull() && EntryType == CompetitionEntryType.Gold)
                            {
                                CompetitionBadge = "Entered";
                            }
                            else
                            {
                                CompetitionBadge = "In Squad";
                            }
                        }                  
                    }
                    else if (team.Applied)
                    {
                        CompetitionBadge = "Applied";
                        CompetitionBadgeBackgroundColor = CustomColors.AppliedBlueColor;
                    }

                    // A payment badge needs a payment document, the showPayBadges flag, and a team
                    // that is not merely applied, non-guaranteed or late entry. Its text is the
                    // enum name, the same names PaymentAsync compares its argument against.
                    if (team.PaymentDocument.IsNotNull() && showPayBadges && !team.Applied && !team.InNonGuaranteed && !team.InLateEntry)
                    {                        
                        paymentDocumentId = team.PaymentDocument.Id;
                        PaymentBadge = team.PaymentDocument.PaymentStatus.ToString();
                        // Unpaid and Overdue get red and Paid gets green. Any other status keeps
                        // the dark green default.
                        if (team.PaymentDocument.PaymentStatus == CompetitionPaymentStatus.Unpaid || team.PaymentDocument.PaymentStatus == CompetitionPaymentStatus.Overdue)
                        {
                            PaymentBadgeBackgroundColor = CustomColors.UnPaidChargeRedColor;
                        }
                        else if (team.PaymentDocument.PaymentStatus == CompetitionPaymentStatus.Paid)
                        {
                            PaymentBadgeBackgroundColor = CustomColors.PaidChargeGreenColor;
                        }
                    }
                }
            }
            else
            {
                Name = comp?.Name;
                competitionId = comp?.Id;
                if (comp.Image.IsNotNullAndEmpty())
                {
                    CompBackgroundImage = comp.Image;
                }
                
                // Early entry needs both an early deadline and an early price, with now before
                // that deadline. Late entry needs both a late deadline and a team join deadline,
                // with now after the join deadline but before the late one. Both use device local
                // time through the IsBefore/IsAfter extensions.
                bool isEarlyEntry = false;
                bool isLateEntry = false;

                if (comp.EarlyEntryDeadline.HasValue)
                {
                    if (comp.EarlyEntryPrice.HasValue)
                    {
                        if (DateTime.Now.IsBefore(comp.EarlyEntryDeadline.Value))
                        {
                            isEarlyEntry = true;
                        }
                    }
                }

                if (comp.LateEntryDeadline.HasValue)
                {
                    if (comp.TeamJoinDeadline.HasValue)
                    {
                        if (DateTime.Now.IsBefore(comp.LateEntryDeadline.Value))
                        {
                            if (DateTime.Now.IsAfter(comp.TeamJoinDeadline.Value))
                            {
                                isLateEntry = true;
                            }
                        }
                    }
                }

                // A closed competition shows red text on a transparent background instead of the
                // dark green badge.
                if (comp.CanJoin)
                {
                    CompetitionBadge = "Enter";
                }
                else
                {
                    CompetitionBadge = "Closed";
                    CompetitionBadgeBackgroundColor = Color.Transparent;
                    CompetitionBadgeTextColor = Color.Red;
                }

                // Price priority is early entry, then late entry, then standard price, then
                // "Free". Late entry without a positive late price shows "Free" even when a
                // standard price exists.
                FormattedString formattedString = new FormattedString();

                if (isEarlyEntry)
                {
                    // The early price is interpolated directly rather than formatted with the
                    // en-GB currency pattern. An early price of 20 shows as "£20 " while the other
                    // prices show as "£30.00 ".
                    var earlyPriceSpan = new Span
                    {
                        Text = $"£{comp.EarlyEntryPrice.Value} "
                    };
                    earlyPriceSpan.TextColor = Color.White;
                    earlyPriceSpan.FontSize = CustomFonts.H1;
                    earlyPriceSpan.FontFamily = "Nunito-Bold";
                    formattedString.Spans.Add(earlyPriceSpan);

                    // For example, an early price of 20 and an entry price of 30 give a large
                    // white "£20 " followed by a smaller red struck-through "£30.00 ". A missing
                    // or zero entry price adds no second span.
                    if (comp.EntryPrice.IsNotNull() && comp.EntryPrice > 0)
                    {
                        var entryPriceSpan = new Span
                        {
                            Text = $"{comp.EntryPrice.Value.ToString("C", CultureInfo.CreateSpecificCulture("en-gb"))} "
                        };
                        entryPriceSpan.TextColor = CustomColors.LightRedColorHex;
                        entryPriceSpan.FontSize = CustomFonts.H4;
                        entryPriceSpan.FontFamily = "Nunito-Bold";
                        entryPriceSpan.TextDecorations = TextDecorations.Strikethrough;
                        formattedString.Spans.Add(entryPriceSpan);
                    }
                }
                else if(isLateEntry)
                {
                    if (comp.LateEntryPrice.IsNotNull() && comp.LateEntryPrice > 0)
                    {
                        var latePriceSpan = new Span
                        {
                            Text = $"{comp.LateEntryPrice.Value.ToString("C", CultureInfo.CreateSpecificCulture("en-gb"))} "
                        };
                        latePriceSpan.TextColor = Color.White;
                        latePriceSpan.FontSize = CustomFonts.H1;
                        latePriceSpan.FontFamily = "Nunito-Bold";
                        formattedString.Spans.Add(latePriceSpan);
                    }
                    else
                    {
                        var freePriceSpan = new Span
                        {
                            Text = $"Free"
                        };
                        freePriceSpan.TextColor = Color.White;
                        freePriceSpan.FontSize = CustomFonts.H1;
                        freePriceSpan.FontFamily = "Nunito-Bold";
                        formattedString.Spans.Add(freePriceSpan);
                    }
                }
                else if (comp.EntryPrice.IsNotNull() && comp.EntryPrice > 0)
                {
                    var priceSpan = new Span
                    {
                        Text = $"{comp.EntryPrice.Value.ToString("C", CultureInfo.CreateSpecificCulture("en-gb"))} "
                    };
                    priceSpan.TextColor = Color.White;
                    priceSpan.FontSize = CustomFonts.H1;
                    priceSpan.FontFamily = "Nunito-Bold";
                    formattedString.Spans.Add(priceSpan);
                }
                else
                {
                    var freePriceSpan = new Span
                    {
                        Text = $"Free"
                    };
                    freePriceSpan.TextColor = Color.White;
                    freePriceSpan.FontSize = CustomFonts.H1;
                    freePriceSpan.FontFamily = "Nunito-Bold";
                    formattedString.Spans.Add(freePriceSpan);
                }

                Price = formattedString;

                if (comp.CompetitionDate.IsNotNull())
                {
                    // Gives day name, two-digit day, short month name and year. A time of exactly
                    // midnight is treated as "no time given" and is left off.
                    StartDate = comp.CompetitionDate.Value.ToString("ddd dd MMM yyyy");

                    if (comp.CompetitionDate.Value.TimeOfDay != DateTime.MinValue.TimeOfDay)
                    {
                        // The escaped colon keeps a literal ':' instead of the culture's time
                        // separator, so the text reads like "... at 14:30".
                        StartDate += " at " + comp.CompetitionDate.Value.ToString("HH\\:mm");
                    }                    
                }

                if (comp.EntryDeadline.IsNotNullAndEmpty())
                {
                    // Shown as supplied text. Left empty, ShowEntryDeadline stays false.
                    EntryDeadline = comp.EntryDeadline;
                }              
            }
        }

        #region Command Functions

        /// <summary>
        /// Builds a single-team filter from the stored team id, the current community id with its
        /// collection name stripped, and the user name, then fetches the team with fixture dates
        /// and opens TeamHubPage.
        /// </summary>
        async Task TeamDetailAsync()
        {
            try
            {

                if (!_canOpenTeam)
                {
                    return;
                }

                FilterTeamListInputForSingleTeam filter = new FilterTeamListInputForSingleTeam();
                filter.TeamId = _teamId;
                filter.Id = Helpers.Settings.CurrentCommunityId.StripCollectionName();
                filter.Username = Helpers.Settings.UserName;

                // The popup casts assume the main page is a NavigationPage whose current page is a
                // CustomContentPage. Any other shape throws and ends in the catch block.
                var loadingView = new LoadingView("Loading");
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(loadingView);

                var teamDetailView = await TeamServices.GetTeamDetailWithFixtureDates(filter);

                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();

                // A null result returns silently with no error message, unlike EnterAsync.
                if (teamDetailView.IsNull())
                {
                    return;
                }

                await Application.Current.MainPage.Navigation.PushAsync(new TeamHubPage(teamDetailView));

            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Loads the competition's teams within the current community and opens the category
        /// eligibility page with counts of eligible and ineligible categories.
        /// </summary>
        async Task EnterAsync()
        {
            try
            {
                BaseCommunityInput input = new BaseCommunityInput();
                input.Id = Helpers.Settings.CurrentCommunityId.StripCollectionName();
                input.Username = Helpers.Settings.UserName;
                input.InnerId = competitionId;

                var loadingView = new LoadingView("Loading");
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(loadingView);

                var competitionView = await EventsServices.GetCompetitionTeams(input);

                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();

                if (competitionView.IsNotNull())
                {
                    // Each count is raised to at least 1 before being passed on. For example, 0
                    // eligible and 3 ineligible categories are passed as 1 and 3.
                    int eligibleCategoryCount = competitionView.TeamsInCommunity.DashCategories.Where(x => x.Eligible == true).ToList().Count;
                    int ineligibleCategoryCount = competitionView.TeamsInCommunity.DashCategories.Where(x => x.Eligible == false).ToList().Count;

                    await Application.Current.MainPage.Navigation.PushAsync(new EventCategoryEligibilityPage(competitionView, eventName, eligibleCategoryCount > 0 ? eligibleCategoryCount : 1, ineligibleCategoryCount > 0 ? ineligibleCategoryCount : 1));
                    return;
                }

                // Reached only when the service returned null, so the user sees the generic error
                // message.
                await MethodExtensions.ErrorMessage();
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Acts only when the argument is the name "Unpaid" or "Overdue"; any other value,
        /// including "Paid" or null, does nothing.
        /// </summary>
        async Task PaymentAsync(string status)
        {
            try
            {
                if (status == CompetitionPaymentStatus.Unpaid.ToString() || 
                    status == CompetitionPaymentStatus.Overdue.ToString())
                {
                    // The parse result is not checked. The surrounding condition already limits
                    // status to the two enum names, so it yields the matching value.
                    Enum.TryParse(status, out CompetitionPaymentStatus paymentStatus);
                    CompetitionPaymentPaygateInput input = new CompetitionPaymentPaygateInput();
                    // Uses the community id without collection, where the other commands strip the
                    // collection name from CurrentCommunityId themselves.
                    input.CommunityId = Helpers.Settings.CurrentCommunityIdWithoutCollection;
                    input.Username = Helpers.Settings.UserName;
                    input.PaymentStatus = paymentStatus;
                    input.PaymentDocumentId = paymentDocumentId;

                    var loadingView = new LoadingView("Loading");
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(loadingView);

                    var paygateResult = await EventsServices.GetCompetitionPaymentPaygate(input);

                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();

                    // A non-empty ResultMessage is treated as failure even when a result object
                    // came back, and that message is shown to the user. A null result shows the
                    // default error.
                    if (paygateResult.IsNull() || paygateResult.ResultMessage.IsNotNullAndEmpty())
                    {
                        await MethodExtensions.ErrorMessage(errorMsg: paygateResult?.ResultMessage);
                        return;
                    }
                    // The requested status is stamped onto the paygate view before navigating, so
                    // the payment page knows whether it is settling an unpaid or an overdue
                    // charge.
                    paygateResult.CompPaygateView.CompetitionPaymentStatusApp = paymentStatus;
                    await Application.Current.MainPage.Navigation.PushAsync(new EventPaymentPage(paygateResult.CompPaygateView, null, null));
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        #endregion

        #region Observable Properties

        /// <summary>
        /// Each setter goes through SetProperty, which raises a change notification only when the
        /// new value differs from the stored one.
        /// </summary>
        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }
        public string StartDate
        {
            get => _startDate;
            set => SetProperty(ref _startDate, value);
        }

        public string EntryDeadline
        {
            get => _entryDeadline;
            set => SetProperty(ref _entryDeadline, value);
        }

        public Color EntryDeadlineTextColor
        {
            get => _entryDeadlineTextColor;
            set => SetProperty(ref _entryDeadlineTextColor, value);
        }

        public string PaymentBadge
        {
            get => _paymentBadge;
            set => SetProperty(ref _paymentBadge, value);
        }
        public string CompetitionBadge
        {
            get => _competitionBadge;
            set => SetProperty(ref _competitionBadge, value);
        }
        public Color CompetitionBadgeTextColor
        {
            get => _competitionBadgeTextColor;
            set => SetProperty(ref _competitionBadgeTextColor, value);
        }
        public string AppliedStatus
        {
            get => _appliedStatus;
            set => SetProperty(ref _appliedStatus, value);
        }

        public FormattedString Price
        {
            get => _price;
            set => SetProperty(ref _price, value);
        }
        public string CompBackgroundImage
        {
            get => _backgroundImage;
            set => SetProperty(ref _backgroundImage, value);
        }

        public Color CompetitionBadgeBackgroundColor
        {
            get => _competitionBadgebackgroundColor;
            set => SetProperty(ref _competitionBadgebackgroundColor, value);
        }

        public Color PaymentBadgeBackgroundColor
        {
            get => _paymentBadgebackgroundColor;
            set => SetProperty(ref _paymentBadgebackgroundColor, value);
        }

        /// <summary>
        /// This and the other Show properties are computed on each read and raise no notification
        /// of their own. They reflect later changes to PaymentBadge, StartDate or EntryDeadline
        /// only when a binding reads them again.
        /// </summary>
        public bool ShowPaymentBadge => PaymentBadge.IsNotNullAndEmpty();

        /// <summary>
        /// Depends only on the constructor's mode, so it is true for every browse-mode card and
        /// false for every my-entries card.
        /// </summary>
        public bool ShowCompetitionBadge => !_isMyEntries;

        public bool ShowMyEntriesBadge => _isMyEntries;

        public bool ShowStartDate => StartDate.IsNotNullAndEmpty();

        public bool ShowEntryDeadline => EntryDeadline.IsNotNullAndEmpty();

        #endregion
    }
}
