/*
 * Shows a multi-select dropdown field: a framed label and arrow that open a
 * CustomMultiItemListPickerView as a popup on the current page. ItemSource loads the entries and
 * sets the starting label and selection. When the popup reports an updated selection, the picker
 * stores the chosen Values and list and raises its own events. It then rewrites the label as a
 * placeholder, a count or a list of names, depending on the mode flags set by the constructor.
 * Popup close and search events are passed on to the picker's own handlers.
 */
using System;
using System.Collections.Generic;
using RenraRix.Helpers;
using System.Linq;
using RenraRix.ViewModels;
using RenraRix.ViewModels.Pickers;
using RenraRix.Views;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace RenraRix
{
	public class CustomMultiItemListPicker : ContentView
	{
		/// <summary>
		/// Raised with a null item on every selection update, before MultiItemSelected, so
		/// subscribers learn only that something changed.
		/// </summary>
		public EventHandler<ListData> ItemSelected;
		/// <summary>
		/// Receives the Value strings of every entry selected in the popup.
		/// </summary>
		public EventHandler<List<string>> MultiItemSelected;
		public EventHandler<string> ItemSearched;
		public EventHandler<bool> PopupClosed;

		/// <summary>
		/// Set from the popup's update handler, so a binding on SelectItems sees each new selection
		/// list.
		/// </summary>
		public static readonly BindableProperty SelectItemsProperty =
		    BindableProperty.Create("SelectItems", typeof(List<MultiSelectList>), typeof(CustomMultiItemListPicker), null, BindingMode.OneWay, null, OnSelectedItemChanged);

		/// <summary>
		/// Set only by SetItemValue, and reset to null by ItemSource.
		/// </summary>
		public MultiSelectList SelectedItem
		{
			get;
			set;
		}

		public List<MultiSelectList> SelectItems
		{
			get { return (List<MultiSelectList>)GetValue(SelectItemsProperty); }
			set { SetValue(SelectItemsProperty, value); }
		}

		/// <summary>
		/// The list last passed to ItemSource. ClearSelection changes these same entries.
		/// </summary>
		public List<MultiSelectList> Items { get; set; }

		public MyLabel PickerLabel;
		public string Title { get; set; }
		/// <summary>
		/// Appended straight after the count with no space, so it needs its own leading space: for
		/// example, 5 with " players selected" shows "5 players selected".
		/// </summary>
		public string PlayesSelected { get; set; }
		public string SelectPlyaers { get; set; }
		/// <summary>
		/// Set when the titled constructor gets allowMultiSelect false. It turns the label into an
		/// "N unit Selected" count.
		/// </summary>
		private bool ShowGeneralMessage { get; set; }
		private string MessageText { get; set; }
		private bool showSelectedValue { get; set; }
		private bool SearchWithSelectedMember { get; set; }

		public CustomMultiItemListPickerView MyPicker;
		public MyImage drpImg;
		public Grid InnerCell;
		/// <summary>
		/// Values of the selected entries, recomputed by ItemSource and by each popup update.
		/// </summary>
		public List<string> SelectedMemebers;
		/// <summary>
		/// When true, an empty selection leaves the label blank instead of showing Title.
		/// </summary>
		private bool showTitleBlank = false;
		public Frame Innerfrm;

		/// <summary>
		/// Opens the popup. It does nothing when the field is disabled, and it closes any popup
		/// already open before showing MyPicker. Every failure is swallowed.
		/// </summary>
		public void ForceFoucas()
		{
			try
			{
				if (IsEnabled)
				{
					try
					{
						// temp is null if MainPage is not a NavigationPage or its current page
						// isn't ICustomContentPage; the fallback branches below handle those cases.
						var temp = (Application.Current.MainPage as NavigationPage)?.CurrentPage as ICustomContentPage;

						// Preferred path: the current page of a NavigationPage that implements
						// ICustomContentPage.
						if (temp != null)
						{
							temp.ClosePopup();
							temp.ShowPopup(MyPicker,0,0,true);
						}
						else
						{
							// This compares the exact type. For any other MainPage, MainPage
							// itself is cast to CustomContentPage.
							if (Application.Current.MainPage.GetType() == typeof(NavigationPage))
							{
								((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
								((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(MyPicker, 0, 0, true);
							}
							else
							{
								((CustomContentPage)(Application.Current.MainPage)).ClosePopup();
								((CustomContentPage)(Application.Current.MainPage)).ShowPopup(MyPicker, 0, 0, true);
							}
						}

					}
					catch (Exception)
					{
					}
				}
			}
			catch (Exception)
			{
			}
		}

		public void ChildrenClear()
		{
			MyPicker.ChildrenClear();
		}

		public CustomMultiItemListPicker()
		{
			HorizontalOptions = LayoutOptions.FillAndExpand;

			// The field: the summary label and the arrow in a framed grid; a tap on it opens the
			// popup list.
			PickerLabel = new MyLabel { Style = CustomStyles.MyPickerLabelStyle, LineBreakMode = LineBreakMode.TailTruncation, TextColor = Color.Black };
			// The arrow takes the theme colour, or CustomBlueHex as the fallback.
			drpImg = new MyImage { TintColor = CustomColors.GetColorFromString(Helpers.Settings.AppThemeColor1, CustomColors.CustomBlueHex), Source = CustomImages.drpBlueArrowImageSource };
			InnerCell = new Grid { Style = CustomStyles.MyPickerDropdownLabelGridStyle };
			InnerCell.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			// The arrow gets a fixed 10-unit column, and the label takes the rest and truncates at
			// the tail.
			InnerCell.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) });
			InnerCell.Children.Add(PickerLabel, 0, 0);
			InnerCell.Children.Add(drpImg, 1, 0);
			Innerfrm = new Frame { HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.CenterAndExpand, CornerRadius = 7, HasShadow = false, Padding = 10, IsClippedToBounds = true, BackgroundColor = CustomColors.CustomScreenBackGroundColorHex, Content = InnerCell };
			// One recognizer is shared by the label, the arrow and the frame, so a tap anywhere on
			// the field opens the popup.
			var tapClick = new TapGestureRecognizer();
			tapClick.Tapped += (sender, e) => ForceFoucas();
			PickerLabel.GestureRecognizers.Add(tapClick);
			drpImg.GestureRecognizers.Add(tapClick);
			Innerfrm.GestureRecognizers.Add(tapClick);
			MyPicker = new CustomMultiItemListPickerView();
			Content = Innerfrm;

			// This runs before the titled constructor's body, while Title is still null. The label
			// shows the title only once that body sets it.
			ItemSource(new List<MultiSelectList>());

			// The popup's close request runs the same close-then-show sequence as a tap on the
			// field.
			MyPicker.ClosePopupTapped += (sender, e) =>
			{
				ForceFoucas();
			};

			// Handles each selection change reported by the popup: it stores the Values and list,
			// raises the events, then rebuilds the label.
			MyPicker.MultiSelectListUpdated += (sender, players) =>
			{
				try
				{
					if (ItemSelected != null)
					{
						try
						{
							// This has its own catch, so a failing ItemSelected handler does not
							// stop MultiItemSelected or the label update.
							ItemSelected.Invoke(this, null);
						}
						catch (Exception)
						{
						}
					}
					SelectedMemebers = players.Select(m => m.Value).ToList();
					SelectItems = players;
					if (MultiItemSelected != null)
						MultiItemSelected.Invoke(this, SelectedMemebers);

					// Reset to null so the name loop below can tell when it is adding the first
					// name.
					PickerLabel.Text = null;
					///  Shows a General Message
					if (players.Count == 0)
					{
						// With nothing selected, the label goes back to Title, or to blank when
						// showTitleBlank is set.
						if (showTitleBlank)
						{
							PickerLabel.Text = string.Empty;
						}
						else
						{
							PickerLabel.Text = Title;
						}
					}
					else if (ShowGeneralMessage)
					{
						PickerLabel.Text = players.Count.ToString() + " " + MessageText + " Selected";

					}
					else if (showSelectedValue)
					{
						// Lists every selected title, however many there are.
						PickerLabel.Text = string.Join(", ", players.Select(m => m.Title).ToList());
					}
					//  Shows the specif Selected Value (Eg: Jum, Jack etc)
					else
					{
						// The default mode lists names only up to three: Jim and Jack show "Jim,
						// Jack", while four entries show "4" followed by PlayesSelected.
						if (players.Count < 4)
						{
							foreach (var item in players)
							{
								if (PickerLabel.Text == null)
								{
									PickerLabel.Text = item.Title;
								}
								else
								{
									PickerLabel.Text = PickerLabel.Text + ", " + item.Title;
								}
							}
						}
						else
						{
							PickerLabel.Text = players.Count.ToString() + PlayesSelected;
						}
					}
				}
				catch (Exception)
				{
				}
			};

			MyPicker.PopupClosed += (sender, e) =>
			{
				try
				{
					if (PopupClosed != null)
					{
						// Passed on with true every time the popup reports that it has closed.
						PopupClosed.Invoke(this, true);
					}
				}
				catch (Exception)
				{
				}
			};

			MyPicker.ItemSearched += (sender, e) =>
			{
				try
				{
					if (ItemSearched != null)
					{
						// Passes the popup's search text on unchanged.
						ItemSearched.Invoke(this, e);
					}
				}
				catch (Exception)
				{
				}
			};
		}

		/// <summary>
		/// title is the placeholder and the popup's title; unit names what a count of selected
		/// entries shows (e.g. "3 Item(s) Selected"), which pickers that are not member pickers
		/// (allowMultiSelect false) show instead of the names; _noBGColor leaves the field without
		/// a fill; showTitleWithSelectedMember lists every selected name.
		/// </summary>
		public CustomMultiItemListPicker(string title, bool allowMultiSelect, bool _noBGColor, string unit, bool allowMultiSelectWithTick = false, bool makeGreen = false, bool isFixture = false, bool showTitleWithSelectedMember = false, bool isSkipClear = false, bool isActivity = false, bool isCheckedEnbale = false, bool isMobilePhone = false, bool isTeam = false) : this()
		{
			Title = title;
			MessageText = unit;
			ShowGeneralMessage = !allowMultiSelect;
			showSelectedValue = showTitleWithSelectedMember;
			PickerLabel.Text = title;
			// Keeps the popup's title in step with the field's placeholder.
			MyPicker.TitleLable.Text = title;
			if (_noBGColor)
			{
				// Leaves the field without a fill; by default it uses the screen background
				// colour.
				Innerfrm.BackgroundColor = Color.Transparent;
			}
		}

		/// <summary>
		/// The same picker, for the callers that name the seventh and eighth flags isCaptain and
		/// isOfficial.
		/// </summary>
		public CustomMultiItemListPicker(string title, bool allowMultiSelect, bool _noBGColor, string unit, bool allowMultiSelectWithTick, bool makeGreen, bool isCaptain, bool isOfficial, bool isSkipClear, bool isActivity, bool enableAll, bool isTeam) : this(title, allowMultiSelect, _noBGColor, unit)
		{
		}

		/// <summary>
		/// Lets SetItemValue show an entry's empty or null Title instead of falling back to Title.
		/// </summary>
		public bool AllowEmpty { get; set; }


		/// <summary>
		/// Sets a single SelectedItem and the label text only. SelectedMemebers and the popup list
		/// are left unchanged.
		/// </summary>
		public void SetItemValue(MultiSelectList data)
		{
			SelectedItem = data;

			// Label order: the entry's own Title, then the empty Title when AllowEmpty is set,
			// then blank when showTitleBlank is set, then the picker's Title.
			if (data != null)
			{
				if (!string.IsNullOrEmpty(data.Title))
				{
					PickerLabel.Text = data.Title;
				}
				else if (AllowEmpty)
				{
					PickerLabel.Text = data.Title;
				}
				else if(showTitleBlank)
				{
					PickerLabel.Text = string.Empty;
				}
				else
				{
					PickerLabel.Text = Title;
				}
			}
			else
			{
				if (showTitleBlank)
				{
					PickerLabel.Text = string.Empty;
				}
				else
				{
					PickerLabel.Text = Title;
				}
			}
		}

		/// <summary>
		/// Restyles the field as an admin-coloured button with white text and a white arrow.
		/// </summary>
		public void ChnageForButton()
		{
			PickerLabel.BackgroundColor = CustomColors.CustomAdminButtonBGColorHex;
			InnerCell.BackgroundColor = CustomColors.CustomAdminButtonBGColorHex;
			PickerLabel.TextColor = Color.White;
			drpImg.Source = CustomImages.drpWhiteArrowImageSource;
		}

		private static void OnSelectedItemChanged(BindableObject bindable, object oldValue, object newValue)
		{
			try
			{
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Replaces the entry list and pushes it to the popup, clears SelectedItem, and rebuilds
		/// SelectedMemebers from the entries' IsSelected flags. A null or empty list gives an empty
		/// SelectedMemebers.
		/// </summary>
		public void ItemSource(List<MultiSelectList> datalist)
		{
			try
			{
				Items = datalist;
				MyPicker.SetItemSource(datalist);
				SelectedItem = null;
				SelectedMemebers = datalist.IsNotNullAndEmpty() ? datalist.Where(x => x.IsSelected).Select(y => y.Value).ToList() : new List<string>();
				if (SelectedMemebers.IsNullOrEmpty())
				{
					SelectedMemebers = new List<string>();
				}

				// The label starts as the placeholder and is replaced below only when some entry
				// is selected and a summary mode is on. In the default mode, entries that start
				// out selected still show Title.
				if (showTitleBlank)
				{
					PickerLabel.Text = string.Empty;
				}
				else
				{
					PickerLabel.Text = Title;
				}

				///  Shows a General Message
				if (ShowGeneralMessage)
				{
					var count = datalist.ToList().Where(x => x.IsSelected).ToList().Count();
					if (count != 0)
					{
						// For example, two selected entries with unit "Item(s)" give "2 Item(s)
						// Selected".
						PickerLabel.Text = count.ToString() + " " + MessageText + " Selected";
					}
				}
				///  Shows the specif Selected Value (Eg: Jum, Jack etc)
				else if (showSelectedValue)
				{
					var count = datalist.ToList().Where(x => x.IsSelected).ToList().Count();
					if (count != 0)
					{
						PickerLabel.Text = string.Join(", ", datalist.ToList().Where(x => x.IsSelected).Select(m => m.Title).ToList());
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// The arrow is tinted only when bgThemeColor is non-empty, but the popup receives both
		/// colours as given. Errors are passed to ExceptionHelper.
		/// </summary>
		public void ApplyTheme(string bgThemeColor, string textColor)
		{
			try
			{
				if (bgThemeColor.IsNotNullOrEmpty())
				{
					drpImg.TintColor = Color.FromHex(bgThemeColor);
				}
				MyPicker.ApplyTheme(bgThemeColor, textColor);
			}
			catch (Exception ex)
			{
				ExceptionHelper.CommanException(ex);
			}
		}

		/// <summary>
		/// Overwrites any selection summary on the label with the new title, and retitles the popup
		/// too.
		/// </summary>
		public void UpdateTitle(string title)
		{
			try
			{
				Title = title;
				PickerLabel.Text = title;
				MyPicker.TitleLable.Text = title;
			}
			catch (Exception ex)
			{
				ExceptionHelper.CommanException(ex);
			}
		}

		/// <summary>
		/// Changes only the label text. Title stays as it was, so the next empty selection shows
		/// Title again.
		/// </summary>
		public void UpdatePlaceholder(string placeholder)
		{
			try
			{
				PickerLabel.Text = placeholder;
			}
			catch (Exception ex)
			{
				ExceptionHelper.CommanException(ex);
			}
		}

		/// <summary>
		/// Deselects every entry in Items and pushes the list back to the popup. It leaves the
		/// label as it is and raises no events. If Items is null, the exception goes to
		/// ExceptionHelper.
		/// </summary>
		public void ClearSelection()
		{
			try
			{
				SelectedMemebers = new List<string>();

				// The lambda returns true for each entry, so All visits every entry and is used
				// only for its side effects.
				Items.All(arg =>
				{
					arg.IsSelected = false;
					arg.SelectedImageName = null;
					return true;
				});
				MyPicker.SetItemSource(Items);
			}
			catch (Exception e)
			{
				ExceptionHelper.CommanException(e);
			}
		}
	}
}
