/*
 * Builds a chat message view: a header line reading "Posted by", the poster's name in bold blue
 * and the posting date, followed by the message body in a filled frame. A triangle image with the
 * same tint sits directly above the frame. The frame and triangle colors come from the same call
 * to CustomColors.GetColorFromString with Settings.AppThemeColor1, so they stay matched. A
 * RelativeLayout positions the frame from the triangle's measured bottom, so the bubble follows
 * the image's height.
 */
using System;
using RenraRix.Common;
using Xamarin.Forms;
using RenraRix.Helpers;
using RenraRix.ViewModels.WebViewRenderer;
using RenraRix.ViewModels;

namespace RenraRix
{
    public class MessangingSubViewPost : ContentView
    {
        ExtendedWebView browser;
        CustomHtmlWebViewSource htmlSource;
        ChatComment item { get; set; }

        public MessangingSubViewPost(ChatComment commentItem)
        {
            browser = new ExtendedWebView();
            browser.IsVisible = false;
            htmlSource = new CustomHtmlWebViewSource();
            this.item = commentItem;

            StackLayout nameStack = new StackLayout
            {
                Spacing = 2,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand

            };

            MyHelveticaLabel nameTextPostedByLabel = new MyHelveticaLabel { Text = "Posted by ", Style = CustomStyles.MyCommentsLabelStyle };

            // The name label gets its own tap recognizer, kept separate from the plain "Posted by
            // " and date labels.
            MyHelveticaLabel playerNamePostedByLabel = new MyHelveticaLabel { Text = commentItem.PostedByName, Style = CustomStyles.MyCommentsLabelStyle, TextColor = CustomColors.CustomBlueHex, FontAttributes = FontAttributes.Bold };

            TapGestureRecognizer NameLabelTGR = new TapGestureRecognizer();
            NameLabelTGR.Tapped += NameLabelTGR_Tapped;
            playerNamePostedByLabel.GestureRecognizers.Add(NameLabelTGR);

            string datePosted = "";
            // The date is formatted as a two-digit day, a two-digit month and a four-digit year.
            // If formatting throws, datePosted stays empty and the label reads just " on ".
            try
            {
                datePosted = commentItem.DatePosted.ToString("dd/MM/yyyy");
            }
            catch (Exception ex)
            {

            }

            MyHelveticaLabel nameOnDateLabel = new MyHelveticaLabel { Text = " on " + datePosted, Style = CustomStyles.MyCommentsLabelStyle };

            nameStack.Children.Add(nameTextPostedByLabel);
            nameStack.Children.Add(playerNamePostedByLabel);
            nameStack.Children.Add(nameOnDateLabel);

           

            // The body text is white so that it shows against the themed frame color.
            MyLabel commentLabel = new MyLabel { Text =commentItem.Body, Style = CustomStyles.MyLabelStyle, TextColor = Color.White };
            StackLayout commentStack = new StackLayout();
            commentStack.Children.Add(commentLabel);
           
              
            

            // HasShadow is set to false so the frame is a flat fill that blends into the triangle.
            Frame commentFrame = new Frame { BackgroundColor = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex), Content = commentStack, Padding = 10 };
            commentFrame.HasShadow = false;

            MyImage triangleImage = new MyImage { TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex), Source = CustomImages.BlueChatImageSource, HorizontalOptions = LayoutOptions.Start };

            StackLayout triStack = new StackLayout
            {

                Children = { triangleImage },

               
                HorizontalOptions = LayoutOptions.Start,
                Spacing = 0,
                Padding = 0

            };
            
            
            RelativeLayout commFrameAndTri = new RelativeLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
                
            };

            // The triangle stack sits at x 15 and y 0, and its width constraint is the full parent
            // width.
            commFrameAndTri.Children.Add(
               triStack,
               Constraint.Constant(15),
               Constraint.Constant(0),
               Constraint.RelativeToParent((parent) => { return parent.Width; }));

                        // The frame starts 2 units above the triangle stack's bottom, so the two
                        // overlap and no gap shows. For example, a stack at Y 0 with height 12
                        // puts the frame at Y 10. The frame spans the parent's full width from x
                        // 0.
                        commFrameAndTri.Children.Add(commentFrame,
                Constraint.Constant(0),
                Constraint.RelativeToView(triStack, (parent, View) =>
                {
                    return View.Y + View.Height - 2;
                }),
                Constraint.RelativeToParent((parent) => { return parent.Width; }));


            //create a stack to put them in
            StackLayout everythingStack = new StackLayout { Spacing = 2, Padding = new Thickness(10, 10) };
            // The header row comes first and the bubble below it, 2 units apart, inside 10 units
            // of padding on every side.
            everythingStack.Children.Add(nameStack);
            everythingStack.Children.Add(commFrameAndTri);

            Content = everythingStack;
        }

        private void NameLabelTGR_Tapped(object sender, EventArgs e)
        {
        }
       
    }
}
