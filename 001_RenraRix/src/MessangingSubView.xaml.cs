/*
 * Renders one chat comment as a header line, "Posted by" followed by the poster's name and the
 * posting date, above a coloured frame holding the comment body with an arrow image on top. The
 * constructor builds the whole layout once from the ChatComment it receives. The name label has a
 * tap recognizer whose handler does nothing.
 */
using System;
using RenraRix.Common;
using RenraRix.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenraRix
{
    public class MessangingSubView : ContentView
    {
        ChatComment item { get; set; }

        public MessangingSubView(ChatComment commentItem)
        {
            item = commentItem;
            var nameLabelTGR = new TapGestureRecognizer();
            nameLabelTGR.Tapped += NameLabelTGR_Tapped;
            string datePosted = string.Empty;
            // If formatting DatePosted throws, the error is swallowed and datePosted stays empty,
            // so the header ends in " on " with no date. The format gives a two-digit day, a
            // two-digit month and a four-digit year separated by slashes.
            try
            {
                datePosted = commentItem.DatePosted.ToString("dd/MM/yyyy");
            }
            catch (Exception)
            {
            }
            var commentStackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Spacing = 2,
                Orientation = StackOrientation.Horizontal,
                Children = {
                        new MyHelveticaLabel{ Text="Posted by ", Style = CustomStyles.MyCommentsLabelStyle},
                        new MyHelveticaLabel{ Text=commentItem.PostedByName, Style = CustomStyles.MyCommentsLabelStyle, TextColor = CustomColors.CustomBlueHex,FontAttributes = FontAttributes.Bold,
                        GestureRecognizers = { nameLabelTGR }},
                        new MyHelveticaLabel{ Text=" on "+datePosted, Style = CustomStyles.MyCommentsLabelStyle},
                    }
            };
            var commentlabelStackLayout = new StackLayout
            {
                Children = {
                        new MyLabel{ Text=commentItem.Body, Style = CustomStyles.MyLabelStyle, TextColor = Color.White }
                    }
            };
            var commentFrame = new Frame
            {
                Content = commentlabelStackLayout,
                OutlineColor = CustomColors.CustomPBlueHex,
                Padding = 10,
                HasShadow = false,
                BackgroundColor = CustomColors.CustomPBlueHex
            };
            var CommentArrow = new MyImage { TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex), Source = CustomImages.GreenChatImageSource, HorizontalOptions = LayoutOptions.Start };

            var absoluteCommentArrow = new StackLayout
            {
                Children = {
                        CommentArrow
                    },
                HorizontalOptions = LayoutOptions.Start,
                Spacing = 0,
                Padding = 0
            };

            var relativeBody = new RelativeLayout { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };

            // The arrow sits 15 units in from the left at the top, and its width constraint is the
            // parent's width.
            relativeBody.Children.Add(absoluteCommentArrow, Constraint.Constant(15), Constraint.Constant(0), Constraint.RelativeToParent((Parent) =>
            {
                return Parent.Width;
            })
            );
            // The frame's top is the arrow's bottom minus 2, so it overlaps the arrow by 2 units:
            // an arrow at Y 0 with height 12 puts the frame at Y 10.
            relativeBody.Children.Add(commentFrame, Constraint.Constant(0), Constraint.RelativeToView(absoluteCommentArrow, (Parent, View) =>
            {
                return View.Y + View.Height - 2;
            })
                , Constraint.RelativeToParent((Parent) =>
                {
                    return Parent.Width;
                }));

            // The header line comes first and the arrow-and-frame block below it, 2 units apart.
            StackLayout viewStackLayout = new StackLayout { Spacing = 2, Padding = new Thickness(10, 10) };
            viewStackLayout.Children.Add(commentStackLayout);
            viewStackLayout.Children.Add(relativeBody);
            Content = viewStackLayout;
        }

        void NameLabelTGR_Tapped(object sender, EventArgs e)
        {
        }
    }
}
