/*
 * Builds one tappable list row for an arrangement: the arranger's name and the date, each beside a
 * brown icon, in an outer grid split 2:1. The constructor picks one of two sets of styles. Tapping
 * anywhere on the row opens the info page for that arrangement's id.
 */
using System;
using EntityCommon = RenraRix.Common;
using Xamarin.Forms;

namespace RenraRix
{
	public class JustPlayCellView : ContentView
	{
		EntityCommon.JustPlayArrangement JustPlayDetail;
		string MyMemberId { get; set; }

		/// <summary>
		/// ColumnWidth is the fixed icon-column width in both inner grids. _JustPlayDetail and its
		/// Arranger must be non-null, because Arranger.Name is read below.
		/// </summary>
		public JustPlayCellView(EntityCommon.JustPlayArrangement _JustPlayDetail, string _MyMemberId, bool IsMyActivityPage = false, int ColumnWidth = 25)
		{
			JustPlayDetail = new EntityCommon.JustPlayArrangement();
			JustPlayDetail = _JustPlayDetail;
			MyMemberId = _MyMemberId;

			var NameGrid = new Grid()
			{
				ColumnDefinitions = {
						new ColumnDefinition{ Width = new GridLength(ColumnWidth, GridUnitType.Absolute) },
						new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
					}
			};
			var NameLabel = new MyLabel { Style = CustomStyles.listLabelAndNextIconCellLabelStyle, Text = JustPlayDetail.Arranger.Name };
			NameGrid.Children.Add(new Image { Source = CustomImages.UserBrownIconImageSource }, 0, 0);
			NameGrid.Children.Add(NameLabel, 1, 0);

			var DateGrid = new Grid()
			{
				ColumnDefinitions = {
						new ColumnDefinition{ Width = new GridLength(ColumnWidth, GridUnitType.Absolute) },
						new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
					}
			};
			DateGrid.Children.Add(new Image { Source = CustomImages.CalenderBrownIconImageSource }, 0, 0);
			var DateLabel = new MyLabel { Style = CustomStyles.listLabelAndNextIconCellLabelStyle };
			// Date is read through .Value, so a missing date throws. The exception is swallowed
			// and the label is left empty. With the "dd MMM" format, the fifth of March shows as
			// "05 Mar" in the current culture.
			try
			{
				DateLabel.Text = JustPlayDetail.Date.Value.ToString("dd MMM");
			}
			catch (Exception)
			{
			}
			DateGrid.Children.Add(DateLabel, 1, 0);

			// Star widths 2 and 1 give the name two thirds of the row and the date one third; for
			// example, 300 units become 200 and 100.
			var g = new Grid()
			{
				ColumnDefinitions = {
						new ColumnDefinition{ Width = new GridLength(2, GridUnitType.Star) },
						new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
					}
			};
			g.Children.Add(NameGrid, 0, 0);
			g.Children.Add(DateGrid, 1, 0);
			// The recognizer sits on the outer grid, so a tap on either half triggers navigation.
			var InfoBtnTGR = new TapGestureRecognizer();
			InfoBtnTGR.Tapped += InfoBtnTGR_Tapped;
			g.GestureRecognizers.Add(InfoBtnTGR);
			// This branch replaces the label styles set above; the other branch styles the grids
			// instead.
			if (IsMyActivityPage)
			{
				NameLabel.Style = CustomStyles.MyActivitiesMyLabelStyle;
				DateLabel.Style = CustomStyles.MyActivitiesMyLabelStyle;
				g.Padding = new Thickness(10, 5, 10, 5);
				g.RowSpacing = 0;
				g.ColumnSpacing = 0;
				g.BackgroundColor = Color.White;
			}
			else
			{
				NameGrid.Style = CustomStyles.MyGridWithIconStyle;
				DateGrid.Style = CustomStyles.MyGridWithIconStyle;
				g.Style = CustomStyles.AllActivityGroupPlayCellGridStyle;
			}
			Content = g;
		}

		void InfoBtnTGR_Tapped(object sender, EventArgs e)
		{
			// PushAsync is not awaited, so the handler returns before the page transition
			// finishes.
			Navigation.PushAsync(new JustPlayInfo(JustPlayDetail.JustPlayId));
		}
	}
}
