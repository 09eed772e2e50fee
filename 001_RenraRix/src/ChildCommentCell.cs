/*
 * Builds the display for a single reply comment: a bordered box with the comment body above a row
 * that holds the poster's icon, name and short date. An image from CustomImages is overlaid at a
 * fixed offset above the box. Tapping the icon-and-name area calls MemberDetailSubView.LoadDetail
 * with the poster's user id. All values are read once from the NewsComment passed to the
 * constructor, so later changes to CommentDetails do not update the built view.
 */
using System;
using Xamarin.Forms;
using RenraRix.Common;

namespace RenraRix
{
    public class ChildCommentCell : ContentView
    {
        public NewsComment CommentDetails { get; set; }
        /// <summary>
        /// Reads PostedByName, PostedByUserId, DatePosted and Body from the comment, so the
        /// argument must not be null.
        /// </summary>
        public ChildCommentCell(NewsComment _CommentDetails)
        {
            CommentDetails = _CommentDetails;
            MyLabelWithUnderLine postedByText = new MyLabelWithUnderLine { Text = CommentDetails.PostedByName, Style = CustomStyles.LabelAndNextIconCellLabelStyle };
            // Two columns: a fixed 20-unit column for the icon and a star column that takes the
            // rest of the width for the name.
            Grid leftStack = new Grid
            {
                ColumnDefinitions =
                {
                new ColumnDefinition { Width = new GridLength(20, GridUnitType.Absolute)},
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)}

                },


                ColumnSpacing = 5,
                RowSpacing = 0,
                Padding = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // The recognizer is on the whole grid, so a tap on the icon or on the name both fire
            // it. LoadDetail gets the poster's id and null for its other two arguments.
            TapGestureRecognizer postCommentTGR = new TapGestureRecognizer();
            postCommentTGR.Tapped += (object sender, EventArgs e) => {
                new MemberDetailSubView().LoadDetail(CommentDetails.PostedByUserId, null, null);
            };
            leftStack.GestureRecognizers.Add(postCommentTGR);


            Image memberImage = new Image { Source = "user-news-feed.png" };
            leftStack.Children.Add(memberImage, 0, 0);
            leftStack.Children.Add(postedByText, 1, 0);
            // The "dd MMM" format gives a two-digit day and an abbreviated month name, with no
            // year. The month name depends on the current culture.
            MyLabel timeText = new MyLabel {Text = CommentDetails.DatePosted.ToString("dd MMM"),
                Style = CustomStyles.MyLabelTimeForCommentsStyle,HorizontalOptions = LayoutOptions.End};

            // The 7:3 star split gives the name area 70% and the date 30% of the width. At a width
            // of 300 that is 210 and 90, with no spacing between them.
            Grid timeStack = new Grid
            {
                ColumnDefinitions =
                {
                        
                        new ColumnDefinition { Width = new GridLength(7, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) }
                     },

                ColumnSpacing = 0,
                RowSpacing = 0,
                Padding = 0,

            };

            timeStack.Children.Add(leftStack, 0, 0);
            timeStack.Children.Add(timeText, 1, 0);

            MyHyperLinkLabel commentLabel = new MyHyperLinkLabel { Text = CommentDetails.Body,Style = CustomStyles.LabelAndNextIconCellLabelStyle, TextColor = CustomColors.CustomBlackHex };



            // The outer stack's light gray background shows through its 2-unit padding, which
            // draws a thin border around the inner stack. The inner stack uses the screen
            // background color.
            ContentView commentFrame = new ContentView
            {
                Content = new StackLayout
                {
                    Children =
                    {

                        new StackLayout
                        {
                            Children =
                            {
                                commentLabel,
                                timeStack
                            },
                            Spacing = 10,
                            Padding = 10,
                            BackgroundColor = CustomColors.CustomScreenBackGroundColorHex,
                        }
                    },
                    BackgroundColor = CustomColors.CustomLightGrayBackgroundHex,
                    Padding = 2
                },
                Padding = new Thickness(15, 0, 10, 0),
            };

            


           Image triangleImage = new Image { Source = CustomImages.NewsUpImageSource };
            RelativeLayout relStack = new RelativeLayout
            {
                Padding = new Thickness(0, 10, 0, 10),
            };

            

            // Only the x constraint is given for the frame, which sits at the layout's left edge.
            relStack.Children.Add(
            commentFrame,
            xConstraint: Constraint.RelativeToParent((p) => { return 0; }));

            // The image is added after the frame, so it draws on top of it. It is fixed at x 28
            // and y -18, which places it above the frame's top edge, 18 units above the layout
            // origin.
            relStack.Children.Add(
                triangleImage,
                xConstraint: Constraint.RelativeToParent((p) => { return 28; }),
                yConstraint: Constraint.RelativeToParent((p) => { return -18; }));



            StackLayout stackLayout = new StackLayout
            {
                Children =
                {
                    relStack

                },
                Spacing = 0,
                Padding = new Thickness(0, 10, 0, 10)
            };
            Content = stackLayout;

        }
    }
}
