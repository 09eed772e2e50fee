/*
 * Builds one row of a statement list as a Xamarin.Forms cell that shows an activity name, a points
 * value, a detail line and a date, all bound by name to properties of the row's item. The labels
 * sit in a two-row grid, which is wrapped in a clipped frame, then a shadow frame, then a padded
 * stack layout that becomes the cell's view. Two labels share the points slot, and the item's
 * flags choose which colour is visible. A tap anywhere on the cell runs the item's RewardTapped
 * command.
 */
using System;
using Xamarin.Forms;

namespace RenraRix
{
	public class StatementViewCell : ViewCell
    {
        /// <summary>
        /// Each label is created once here; their text and visibility come only from the bindings
        /// set below, so the labels change when the item changes.
        /// </summary>
        private MyLabel lblHeader,
        lblRewardPoint,
        lblRewardGreenPoint,
        lblRewardDetail,
        lblRewardDateTime;
        private Grid gridStatementDetail;
        private TapGestureRecognizer tgrRewardDetail;
        public StatementViewCell()
        {
            lblHeader = new MyLabel(CustomStyles.MyHeaderLabelStyle)
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                FontSize = CustomFonts.H3,
                TextColor = CustomColors.IXVODEXLightBlackV2,
                MaxLines = 1
            };
            lblRewardPoint = new MyLabel(CustomStyles.MyHeaderLabelStyle)
            {
                TextColor = CustomColors.IXVODEXLightRed,
                HorizontalOptions = LayoutOptions.End,
                FontSize = CustomFonts.H3
            };
            lblRewardGreenPoint = new MyLabel(CustomStyles.MyHeaderLabelStyle)
            {
                TextColor = CustomColors.IXVODEXDarkGreen,
                HorizontalOptions = LayoutOptions.End,
                FontSize = CustomFonts.H3
            };

            lblRewardDetail = new MyLabel(CustomStyles.MyLabelStyle)
            {
                TextColor = CustomColors.IXVODEXLightGrayV21,
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1,
                FontFamily = "Nunito-Light",
            };
            lblRewardDateTime = new MyLabel(CustomStyles.MyLabelStyle)
            {
                TextColor = CustomColors.IXVODEXLightGrayV21,
                FontFamily = "Nunito-Light",
                HorizontalOptions = LayoutOptions.End,
                LineBreakMode = LineBreakMode.TailTruncation,
            };
            // The star columns split the width 2.3 : 0.5 : 1. For example, 330 units left after
            // padding and spacing gives about 200, 43 and 87.
            gridStatementDetail = new Grid()
            {
                Padding = Device.RuntimePlatform == "Android"
                    ? new Thickness(20, 10, 20, 10)
                    : new Thickness(20, 15, 20, 15),
                RowSpacing = 5,
                ColumnSpacing = 5,
                ColumnDefinitions = {
                    new ColumnDefinition {Width = new GridLength(2.3,GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(0.5,GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
                },
                RowDefinitions = { new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                                   new RowDefinition {Height = new GridLength(1, GridUnitType.Auto) }
                                 },
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = CustomColors.IXVODEXLightSkinColorV2

            };

            tgrRewardDetail = new TapGestureRecognizer();
            tgrRewardDetail.Tapped += TgrRewardDetail_Tapped;


            // Children.Add takes the column first, then the row. Both point labels go in the same
            // cell, column 2 of row 0, so they overlap.
            gridStatementDetail.Children.Add(lblHeader, 0, 0);
            gridStatementDetail.Children.Add(lblRewardPoint, 2, 0);
            gridStatementDetail.Children.Add(lblRewardGreenPoint, 2, 0);
            gridStatementDetail.Children.Add(lblRewardDetail, 0, 1);
            gridStatementDetail.Children.Add(lblRewardDateTime, 1, 1);
            // The header spans columns 0 and 1, so it can reach the point column. The date starts
            // in column 1 and spans to column 2, leaving column 0 of row 1 to the detail text.
            Grid.SetColumnSpan(lblHeader, 2);
            Grid.SetColumnSpan(lblRewardDateTime, 2);
            // The command is resolved by name on the row's item, so an item without a RewardTapped
            // command leaves the tap with no command to run.
            tgrRewardDetail.SetBinding(TapGestureRecognizer.CommandProperty, "RewardTapped");

            lblHeader.SetBinding(Label.TextProperty, new Binding("ActivityName"));
            // The red and green labels bind the same UserPoints text. Only their colour and their
            // visibility flag differ, so if both ShowRedPoint and ShowGreenPoint are true the two
            // labels draw over each other.
            lblRewardPoint.SetBinding(Label.TextProperty, new Binding("UserPoints"));
            lblRewardGreenPoint.SetBinding(Label.TextProperty, new Binding("UserPoints"));
            lblRewardPoint.SetBinding(View.IsVisibleProperty, new Binding("ShowRedPoint"));
            lblRewardGreenPoint.SetBinding(View.IsVisibleProperty, new Binding("ShowGreenPoint"));
            lblRewardDetail.SetBinding(Label.TextProperty, new Binding("Label"));
            lblRewardDateTime.SetBinding(Label.TextProperty, new Binding("DateInCultureInfo"));

            // This inner frame clips the grid's background to its rounded corners inside the outer
            // shadow frame.
            var myFrame = new CustomFrame()
            {
                BackgroundColor = Color.Transparent,
                Padding = 0,
                HasBorder = false,
                Radius = 7,
                CornerRadius = 0,
                IsClippedToBounds = true,
                HasShadow = false,
                BorderColor = Color.Transparent,
                Content = gridStatementDetail
            };
            var myShadowFrame = new CustomShadowFrame()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = Device.RuntimePlatform == "Android" ? 2 : 0,
                Padding = 0,
                CornerRadius = 10,
                BackgroundColor = Color.White,
                IsClippedToBounds = true,
                HasShadow = false,
                ElevationSize = 5,
                ShowSmallBorder = true,
                ShowBorderColor = false,
                cornerRadius = 7,
                ShadowRadius = 6,
                ShadowOpacity = 0.3f,
                Content = myFrame
            };
            var layoutCell = new StackLayout()
            {
                Padding = 0,
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            layoutCell.Children.Add(myShadowFrame);

            // The cell's outer spacing comes from this margin. Android gets smaller vertical gaps
            // than other platforms.
            layoutCell.Margin = Device.RuntimePlatform == "Android"
                ? new Thickness(15, 2.5, 15, 2.5)
                : new Thickness(15, 10, 15, 5);
            View = layoutCell;

            // This must come after View is assigned on the line above, because base.View is that
            // same layout. Attaching the recognizer to the root makes the whole cell the tap
            // target, not only one label.
            base.View.GestureRecognizers.Add(tgrRewardDetail);
        }

        
        private void TgrRewardDetail_Tapped(object sender, EventArgs e)
        {
        }
    }
}
