/*
 * Shows a row of numbered divisions seven at a time, with a previous arrow and a next arrow on
 * either side, and lets the user pick one. The caller sets the total with UpdateDivisionView(int),
 * which works out the page count and redraws the row. Every later redraw goes through the
 * parameterless UpdateDivisionView, which clears all seven slots through EmptyView and refills
 * them from SelectedPageNo, SelectedDivisionNo and DivisionCount. Tapping an arrow moves one page,
 * selects the nearest division on the new page and raises PageChanged. Tapping a numbered slot
 * selects that number and raises DivisionChanged. The tap handlers, the drawing code and the arrow
 * IsEnabled flags all share these fields, so the counting setup must run before the view is used.
 */
using System;
using Xamarin.Forms;

namespace RenraRix {
	public class DivisionsView : ContentView {
		/// <summary>
		/// One-based page index; page p holds divisions 1+(p-1)*7 through p*7.
		/// UpdateDivisionView(int) turns a value of 0 into 1.
		/// </summary>
		public int SelectedPageNo { get; set; }
		/// <summary>
		/// One-based number of the highlighted division. Nothing forces it onto SelectedPageNo, so
		/// if it lies on another page no slot is highlighted.
		/// </summary>
		public int SelectedDivisionNo { get; set; }
		/// <summary>
		/// Set from DivisionCount as ceil(DivisionCount / 7); for example, 20 divisions give 3
		/// pages and 0 divisions give 0.
		/// </summary>
		public int PageCount { get; set; }
		/// <summary>
		/// Raised after an arrow tap, with the arrow Image as sender; the int argument is the newly
		/// selected division number, not the page number.
		/// </summary>
		public event EventHandler<int> PageChanged;
		/// <summary>
		/// Raised after a tap on a filled slot, with that slot's label as sender and the tapped
		/// division number as argument.
		/// </summary>
		public event EventHandler<int> DivisionChanged;
		public bool ShowSelectedBackground = false;
		/// <summary>
		/// Hex colour strings passed to Color.FromHex when a slot is drawn; a null or empty string
		/// skips that step and leaves the property as it was.
		/// </summary>
		public string SelectedBackgroundColor;
		public string SelectedTextColor;
		public string UnselectedTextColor;
		/// <summary>
		/// Total number of divisions. Only UpdateDivisionView(int) sets it, and slots whose number
		/// exceeds it stay blank.
		/// </summary>
		private int DivisionCount;
		/// <summary>
		/// The seven slot labels, left to right in grid columns 1 to 7; each Text is either empty
		/// or the division number the slot shows.
		/// </summary>
		private readonly MyLabel FirstLabel;
		private readonly MyLabel SecondLabel;
		private readonly MyLabel ThirdLabel;
		private readonly MyLabel ForthLabel;
		private readonly MyLabel FifthLabel;
		private readonly MyLabel SixthLabel;
		private readonly MyLabel SeventhLabel;
		/// <summary>
		/// The arrow images sit in columns 0 and 8; the tap handlers read their IsEnabled flag to
		/// decide whether paging is allowed.
		/// </summary>
		private readonly Image nextimage;
		private readonly StackLayout nextimageStackLayout;
		private readonly Image previmage;
		private readonly StackLayout previmageStackLayout;
		/// <summary>
		/// Each slot label is wrapped in its own layout, which carries the tap recognizer and the
		/// selected background, so the whole cell responds and highlights, not just the text.
		/// </summary>
		private readonly StackLayout FirstStackLayout;
		private readonly StackLayout SecondStackLayout;
		private readonly StackLayout ThirdStackLayout;
		private readonly StackLayout ForthStackLayout;
		private readonly StackLayout FifthStackLayout;
		private readonly StackLayout SixthStackLayout;
		private readonly StackLayout SeventhStackLayout;

		/// <summary>
		/// Builds the nine-column row and wires up all the taps; nothing is numbered until
		/// UpdateDivisionView(int) is called. viewBackgroundColor is a hex string for the row
		/// background.
		/// </summary>
		public DivisionsView(string viewBackgroundColor = null) {
			FirstLabel = new MyLabel { Style = CustomStyles.DivisionMyLabelStyle };
			SecondLabel = new MyLabel { Style = CustomStyles.DivisionMyLabelStyle };
			ThirdLabel = new MyLabel { Style = CustomStyles.DivisionMyLabelStyle };
			ForthLabel = new MyLabel { Style = CustomStyles.DivisionMyLabelStyle };
			FifthLabel = new MyLabel { Style = CustomStyles.DivisionMyLabelStyle };
			SixthLabel = new MyLabel { Style = CustomStyles.DivisionMyLabelStyle };
			SeventhLabel = new MyLabel { Style = CustomStyles.DivisionMyLabelStyle };

			nextimage = new Image { Source = CustomImages.RightNextImageSource, Style = CustomStyles.CalenderNextPrevIconViewStyle };
			nextimageStackLayout = new StackLayout { Padding = 0, Spacing = 0, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
			previmage = new Image { Source = CustomImages.LeftPrevImageSource, Style = CustomStyles.CalenderNextPrevIconViewStyle };
			previmageStackLayout = new StackLayout { Padding = 0, Spacing = 0, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };

			FirstStackLayout = new StackLayout { Padding = 0, Spacing = 0, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
			SecondStackLayout = new StackLayout { Padding = 0, Spacing = 0, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
			ThirdStackLayout = new StackLayout { Padding = 0, Spacing = 0, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
			ForthStackLayout = new StackLayout { Padding = 0, Spacing = 0, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
			FifthStackLayout = new StackLayout { Padding = 0, Spacing = 0, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
			SixthStackLayout = new StackLayout { Padding = 0, Spacing = 0, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
			SeventhStackLayout = new StackLayout { Padding = 0, Spacing = 0, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };

			// A null or empty argument falls back to the light gray hex, so Color.FromHex below
			// always gets a value.
			if (viewBackgroundColor.IsNullOrEmpty()) {
				viewBackgroundColor = CustomColors.CustomLightGrayBackgroundHex.ToString();
			}

			// Nine equal star columns hold the previous arrow, seven slots and the next arrow; a
			// fixed height of 50 keeps the row from collapsing while slots are blank.
			var mainGrid = new Grid {
				ColumnDefinitions = {
				new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
				new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
				new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
				new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
				new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
				new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
				new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
				new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
				new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
				},
				BackgroundColor = Color.FromHex(viewBackgroundColor),
				HeightRequest = 50,
				MinimumHeightRequest = 50,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				RowSpacing = 0,
				ColumnSpacing = 5
			};

			var previmageTapGesture = new TapGestureRecognizer();
			previmageTapGesture.Tapped += (sender, e) => {
				// The gesture sits on the surrounding layout, so this flag check is what stops
				// paging before the first page; UpdateDivisionView enables the flag only when
				// SelectedPageNo > 1.
				if (previmage.IsEnabled) {
					SelectedPageNo--;
					// Going back selects the last division of the new page; for example, moving
					// from page 3 to page 2 gives 14. The clamp covers reaching page 0.
					SelectedDivisionNo = (SelectedPageNo) * 7;
					if (SelectedDivisionNo < 1) {
						SelectedDivisionNo = 1;
					}
					UpdateDivisionView();
					// The redraw happens before the event, so handlers see the new page already
					// shown.
					PageChanged?.Invoke(previmage, SelectedDivisionNo);
				}
			};

			var nextimageTapGesture = new TapGestureRecognizer();
			nextimageTapGesture.Tapped += (sender, e) => {
				// This flag is enabled only when SelectedPageNo < PageCount, so the tap cannot
				// move past the last page.
				if (nextimage.IsEnabled) {
					SelectedPageNo++;
					// Going forward selects the first division of the new page; for example, page
					// 2 gives 1+1*7 = 8. The clamp keeps it within DivisionCount.
					SelectedDivisionNo = (1 + (SelectedPageNo - 1) * 7);
					if (SelectedDivisionNo > DivisionCount) {
						SelectedDivisionNo = DivisionCount;
					}
					UpdateDivisionView();
					PageChanged?.Invoke(nextimage, SelectedDivisionNo);
				}
			};

			var firstlabelTapGesture = new TapGestureRecognizer();
			firstlabelTapGesture.Tapped += (sender, e) => {
				// Blank slots past the end have empty text and ignore taps. The text is always a
				// number written by UpdateDivisionView, so the conversion below turns it back into
				// that number.
				if (!string.IsNullOrEmpty(FirstLabel.Text)) {
					SelectedDivisionNo = Convert.ToInt32(FirstLabel.Text);
					UpdateDivisionView();
					DivisionChanged?.Invoke(FirstLabel, SelectedDivisionNo);
				}
			};
			var secondlabelTapGesture = new TapGestureRecognizer();
			secondlabelTapGesture.Tapped += (sender, e) => {
				if (!string.IsNullOrEmpty(SecondLabel.Text)) {
					SelectedDivisionNo = Convert.ToInt32(SecondLabel.Text);
					UpdateDivisionView();
					DivisionChanged?.Invoke(SecondLabel, SelectedDivisionNo);
				}
			};
			var thirdlabelTapGesture = new TapGestureRecognizer();
			thirdlabelTapGesture.Tapped += (sender, e) => {
				if (!string.IsNullOrEmpty(ThirdLabel.Text)) {
					SelectedDivisionNo = Convert.ToInt32(ThirdLabel.Text);
					UpdateDivisionView();
					DivisionChanged?.Invoke(ThirdLabel, SelectedDivisionNo);
				}
			};
			var forthlabelTapGesture = new TapGestureRecognizer();
			forthlabelTapGesture.Tapped += (sender, e) => {
				if (!string.IsNullOrEmpty(ForthLabel.Text)) {
					SelectedDivisionNo = Convert.ToInt32(ForthLabel.Text);
					UpdateDivisionView();
					DivisionChanged?.Invoke(ForthLabel, SelectedDivisionNo);
				}
			};
			var fithlabelTapGesture = new TapGestureRecognizer();
			fithlabelTapGesture.Tapped += (sender, e) => {
				if (!string.IsNullOrEmpty(FifthLabel.Text)) {
					SelectedDivisionNo = Convert.ToInt32(FifthLabel.Text);
					UpdateDivisionView();
					DivisionChanged?.Invoke(FifthLabel, SelectedDivisionNo);
				}
			};
			var sixthlabelTapGesture = new TapGestureRecognizer();
			sixthlabelTapGesture.Tapped += (sender, e) => {
				if (!string.IsNullOrEmpty(SixthLabel.Text)) {
					SelectedDivisionNo = Convert.ToInt32(SixthLabel.Text);
					UpdateDivisionView();
					DivisionChanged?.Invoke(SixthLabel, SelectedDivisionNo);
				}
			};
			var seventhlabelTapGesture = new TapGestureRecognizer();
			seventhlabelTapGesture.Tapped += (sender, e) => {
				if (!string.IsNullOrEmpty(SeventhLabel.Text)) {
					SelectedDivisionNo = Convert.ToInt32(SeventhLabel.Text);
					UpdateDivisionView();
					DivisionChanged?.Invoke(SeventhLabel, SelectedDivisionNo);
				}
			};

			// The recognizers go on the layouts rather than on the images and labels, so the full
			// grid cell is the tap target.
			previmageStackLayout.GestureRecognizers.Add(previmageTapGesture);
			nextimageStackLayout.GestureRecognizers.Add(nextimageTapGesture);

			FirstStackLayout.GestureRecognizers.Add(firstlabelTapGesture);
			SecondStackLayout.GestureRecognizers.Add(secondlabelTapGesture);
			ThirdStackLayout.GestureRecognizers.Add(thirdlabelTapGesture);
			ForthStackLayout.GestureRecognizers.Add(forthlabelTapGesture);
			FifthStackLayout.GestureRecognizers.Add(fithlabelTapGesture);
			SixthStackLayout.GestureRecognizers.Add(sixthlabelTapGesture);
			SeventhStackLayout.GestureRecognizers.Add(seventhlabelTapGesture);

			nextimageStackLayout.Children.Add(nextimage);
			previmageStackLayout.Children.Add(previmage);

			// Grid.Children.Add(view, column, row) puts the arrows in the outer columns; the slots
			// go in columns 1 to 7 below.
			mainGrid.Children.Add(previmageStackLayout, 0, 0);
			mainGrid.Children.Add(nextimageStackLayout, 8, 0);

			FirstStackLayout.Children.Add(FirstLabel);
			SecondStackLayout.Children.Add(SecondLabel);
			ThirdStackLayout.Children.Add(ThirdLabel);
			ForthStackLayout.Children.Add(ForthLabel);
			FifthStackLayout.Children.Add(FifthLabel);
			SixthStackLayout.Children.Add(SixthLabel);
			SeventhStackLayout.Children.Add(SeventhLabel);

			mainGrid.Children.Add(FirstStackLayout, 1, 0);
			mainGrid.Children.Add(SecondStackLayout, 2, 0);
			mainGrid.Children.Add(ThirdStackLayout, 3, 0);
			mainGrid.Children.Add(ForthStackLayout, 4, 0);
			mainGrid.Children.Add(FifthStackLayout, 5, 0);
			mainGrid.Children.Add(SixthStackLayout, 6, 0);
			mainGrid.Children.Add(SeventhStackLayout, 7, 0);

			// The grid is wrapped in a ContentView with zero padding, which becomes this view's
			// content.
			var grid = new ContentView { Content = mainGrid, Padding = 0 };
			Content = grid;
		}

		/// <summary>
		/// Entry point for setting or changing the division total. A page or division number of
		/// zero is treated as unset and becomes 1; then PageCount is recalculated and the row is
		/// redrawn. Call this before the first tap, since DivisionCount and PageCount start at 0.
		/// </summary>
		public void UpdateDivisionView(int _divisionsCount) {
			DivisionCount = _divisionsCount;
			if (SelectedPageNo == 0) {
				SelectedPageNo = 1;
			}
			if (SelectedDivisionNo == 0) {
				SelectedDivisionNo = 1;
			}

			// Converting to double keeps the fraction, so Math.Ceiling rounds a partial page up:
			// 15 divisions give 15/7 = 2.14, which becomes 3 pages.
			PageCount = (int)Math.Ceiling(Convert.ToDouble(DivisionCount) / 7);

			UpdateDivisionView();
		}

		/// <summary>
		/// Redraws the current page from the shared fields without changing them; the tap handlers
		/// call it after they update the selection.
		/// </summary>
		public void UpdateDivisionView() {
			// Starting from a blank row means every slot, background and arrow state below is set
			// afresh for this page; only label TextColor values set earlier carry over.
			EmptyView();
			// EmptyView disabled both arrows; each is enabled again only if there is a page in
			// that direction.
			if (SelectedPageNo > 1) {
				previmage.IsEnabled = true;
			}
			if (SelectedPageNo < PageCount) {
				nextimage.IsEnabled = true;
			}

			// Number for the first slot on this page; for example, page 3 starts at 1+2*7 = 15.
			// Each following slot adds one.
			var divisionCounter = ((1 + (SelectedPageNo - 1) * 7));
			// Slots past DivisionCount stay blank, so the last page may be partly empty; for
			// example, 20 divisions leave slots 7 of page 3 onward (21) blank, showing 15 to 20.
			if (divisionCounter <= DivisionCount) {
				FirstLabel.Text = divisionCounter.ToString();
				// The selected slot gets the blue style and, when set, the selected background and
				// text colours; other filled slots get only the unselected text colour.
				if (divisionCounter == SelectedDivisionNo) {
					FirstLabel.Style = CustomStyles.MyBlueLabelStyle;
					if (SelectedBackgroundColor.IsNotNullOrEmpty()) {
						FirstStackLayout.BackgroundColor = Color.FromHex(SelectedBackgroundColor);
					}
					if (SelectedTextColor.IsNotNullOrEmpty()) {
						FirstLabel.TextColor = Color.FromHex(SelectedTextColor);
					}
				}
				else {
					if (UnselectedTextColor.IsNotNullOrEmpty()) {
						FirstLabel.TextColor = Color.FromHex(UnselectedTextColor);
					}
				}
			}

			// Same steps for the second slot; the remaining five repeat them with the counter one
			// higher each time.
			divisionCounter++;
			if (divisionCounter <= DivisionCount) {
				SecondLabel.Text = divisionCounter.ToString();
				if (divisionCounter == SelectedDivisionNo) {
					SecondLabel.Style = CustomStyles.MyBlueLabelStyle;
					if (SelectedBackgroundColor.IsNotNullOrEmpty()) {
						SecondStackLayout.BackgroundColor = Color.FromHex(SelectedBackgroundColor);
					}
					if (SelectedTextColor.IsNotNullOrEmpty()) {
						SecondLabel.TextColor = Color.FromHex(SelectedTextColor);
					}
				}
				else {
					if (UnselectedTextColor.IsNotNullOrEmpty()) {
						SecondLabel.TextColor = Color.FromHex(UnselectedTextColor);
					}
				}
			}

			divisionCounter++;
			if (divisionCounter <= DivisionCount) {
				ThirdLabel.Text = divisionCounter.ToString();
				if (divisionCounter == SelectedDivisionNo) {
					ThirdLabel.Style = CustomStyles.MyBlueLabelStyle;
					if (SelectedBackgroundColor.IsNotNullOrEmpty()) {
						ThirdStackLayout.BackgroundColor = Color.FromHex(SelectedBackgroundColor);
					}
					if (SelectedTextColor.IsNotNullOrEmpty()) {
						ThirdLabel.TextColor = Color.FromHex(SelectedTextColor);
					}
				}
				else {
					if (UnselectedTextColor.IsNotNullOrEmpty()) {
						ThirdLabel.TextColor = Color.FromHex(UnselectedTextColor);
					}
				}
			}

			divisionCounter++;
			if (divisionCounter <= DivisionCount) {
				ForthLabel.Text = divisionCounter.ToString();
				if (divisionCounter == SelectedDivisionNo) {
					ForthLabel.Style = CustomStyles.MyBlueLabelStyle;
					if (SelectedBackgroundColor.IsNotNullOrEmpty()) {
						ForthStackLayout.BackgroundColor = Color.FromHex(SelectedBackgroundColor);
					}
					if (SelectedTextColor.IsNotNullOrEmpty()) {
						ForthLabel.TextColor = Color.FromHex(SelectedTextColor);
					}
				}
				else {
					if (UnselectedTextColor.IsNotNullOrEmpty()) {
						ForthLabel.TextColor = Color.FromHex(UnselectedTextColor);
					}
				}
			}

			divisionCounter++;
			if (divisionCounter <= DivisionCount) {
				FifthLabel.Text = divisionCounter.ToString();
				if (divisionCounter == SelectedDivisionNo) {
					FifthLabel.Style = CustomStyles.MyBlueLabelStyle;
					if (SelectedBackgroundColor.IsNotNullOrEmpty()) {
						FifthStackLayout.BackgroundColor = Color.FromHex(SelectedBackgroundColor);
					}
					if (SelectedTextColor.IsNotNullOrEmpty()) {
						FifthLabel.TextColor = Color.FromHex(SelectedTextColor);
					}
				}
				else {
					if (UnselectedTextColor.IsNotNullOrEmpty()) {
						FifthLabel.TextColor = Color.FromHex(UnselectedTextColor);
					}
				}
			}

			divisionCounter++;
			if (divisionCounter <= DivisionCount) {
				SixthLabel.Text = divisionCounter.ToString();
				if (divisionCounter == SelectedDivisionNo) {
					SixthLabel.Style = CustomStyles.MyBlueLabelStyle;
					if (SelectedBackgroundColor.IsNotNullOrEmpty()) {
						SixthStackLayout.BackgroundColor = Color.FromHex(SelectedBackgroundColor);
					}
					if (SelectedTextColor.IsNotNullOrEmpty()) {
						SixthLabel.TextColor = Color.FromHex(SelectedTextColor);
					}
				}
				else {
					if (UnselectedTextColor.IsNotNullOrEmpty()) {
						SixthLabel.TextColor = Color.FromHex(UnselectedTextColor);
					}
				}
			}

			divisionCounter++;
			// The seventh slot holds the page's last number, p*7; for example, 21 on page 3.
			if (divisionCounter <= DivisionCount) {
				SeventhLabel.Text = divisionCounter.ToString();
				if (divisionCounter == SelectedDivisionNo) {
					SeventhLabel.Style = CustomStyles.MyBlueLabelStyle;
					if (SelectedBackgroundColor.IsNotNullOrEmpty()) {
						SeventhStackLayout.BackgroundColor = Color.FromHex(SelectedBackgroundColor);
					}
					if (SelectedTextColor.IsNotNullOrEmpty()) {
						SeventhLabel.TextColor = Color.FromHex(SelectedTextColor);
					}
				}
				else {
					if (UnselectedTextColor.IsNotNullOrEmpty()) {
						SeventhLabel.TextColor = Color.FromHex(UnselectedTextColor);
					}
				}
			}
		}

		/// <summary>
		/// Blanks all seven slots, resets their style and background, and disables both arrows.
		/// Labels keep any TextColor set earlier.
		/// </summary>
		private void EmptyView() {
			nextimage.IsEnabled = false;
			previmage.IsEnabled = false;
			FirstStackLayout.BackgroundColor = Color.Transparent;
			FirstLabel.Text = "";
			FirstLabel.Style = CustomStyles.DivisionMyLabelStyle;
			SecondStackLayout.BackgroundColor = Color.Transparent;
			SecondLabel.Text = "";
			SecondLabel.Style = CustomStyles.DivisionMyLabelStyle;
			ThirdStackLayout.BackgroundColor = Color.Transparent;
			ThirdLabel.Text = "";
			ThirdLabel.Style = CustomStyles.DivisionMyLabelStyle;
			ForthStackLayout.BackgroundColor = Color.Transparent;
			ForthLabel.Text = "";
			ForthLabel.Style = CustomStyles.DivisionMyLabelStyle;
			FifthStackLayout.BackgroundColor = Color.Transparent;
			FifthLabel.Text = "";
			FifthLabel.Style = CustomStyles.DivisionMyLabelStyle;
			SixthStackLayout.BackgroundColor = Color.Transparent;
			SixthLabel.Text = "";
			SixthLabel.Style = CustomStyles.DivisionMyLabelStyle;
			SeventhStackLayout.BackgroundColor = Color.Transparent;
			SeventhLabel.Text = "";
			SeventhLabel.Style = CustomStyles.DivisionMyLabelStyle;
		}

		/// <summary>
		/// Removes the highlight from every slot but keeps the numbers, the arrow states and
		/// SelectedDivisionNo, so the next UpdateDivisionView highlights the selection again if it
		/// is on the shown page.
		/// </summary>
		public void MakeAllUnSelected() {
			FirstStackLayout.BackgroundColor = Color.Transparent;
			FirstLabel.Style = CustomStyles.DivisionMyLabelStyle;
			SecondStackLayout.BackgroundColor = Color.Transparent;
			SecondLabel.Style = CustomStyles.DivisionMyLabelStyle;
			ThirdStackLayout.BackgroundColor = Color.Transparent;
			ThirdLabel.Style = CustomStyles.DivisionMyLabelStyle;
			ForthStackLayout.BackgroundColor = Color.Transparent;
			ForthLabel.Style = CustomStyles.DivisionMyLabelStyle;
			FifthStackLayout.BackgroundColor = Color.Transparent;
			FifthLabel.Style = CustomStyles.DivisionMyLabelStyle;
			SixthStackLayout.BackgroundColor = Color.Transparent;
			SixthLabel.Style = CustomStyles.DivisionMyLabelStyle;
			SeventhStackLayout.BackgroundColor = Color.Transparent;
			SeventhLabel.Style = CustomStyles.DivisionMyLabelStyle;
		}
	}
}
