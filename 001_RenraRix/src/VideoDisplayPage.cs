/*
 * Shows one video between a header and a footer, and registers its NewsVideoView in the shared
 * clsnewsVideoContainer.listObj so that starting it stops the other listed videos. When the page
 * disappears, the view is removed from the layout and the shared list is emptied. When the page
 * appears again, the view is added back to both.
 */
using System;
using RenraRix.ViewModels;
using Xamarin.Forms;

namespace RenraRix
{
    public class VideoDisplayPage : CustomContentPage
    {
        private HeaderView MyHeader;

        private FooterView MyFooter;


        StackLayout NewsImageView;

        private NewsVideoView videoview;

        public VideoDisplayPage(string url)
        {

            MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");
            MyFooter = new FooterView();


            NewsImageView = new StackLayout()
            {
                Padding = new Thickness(0),
                Spacing = 0,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };


            videoview = new NewsVideoView(url);
            // Added once here. The Contains check in OnAppearing stops the first appearance from
            // adding it a second time.
            clsnewsVideoContainer.listObj.Add(videoview);




            NewsImageView.Children.Add(videoview);
            var MyContentView = new ContentView()
            {
                Content = NewsImageView,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent

            };
            var mainLayout = new StackLayout();
            mainLayout.Children.Add(MyHeader);
            mainLayout.Children.Add(MyContentView);
            mainLayout.Children.Add(MyFooter);
            mainLayout.Spacing = 0;
            mainLayout.BackgroundColor = Color.White;
            PageContent = mainLayout;

            UpdateContent();

            // Every size change of the page content sets both height requests of the video to the
            // content's full height.
            this.Content.SizeChanged += (sender, e) =>
            {
                videoview.HeightRequest = this.Content.Height;
                videoview.MinimumHeightRequest = this.Content.Height;

            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (!NewsImageView.Children.Contains(videoview))
            {
                NewsImageView.Children.Add(videoview);
                clsnewsVideoContainer.listObj.Add(videoview);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            NewsImageView.Children.Clear();
            // Empties the whole shared list, not only this page's view.
            clsnewsVideoContainer.listObj.Clear();
            GC.Collect();
        }

        /// <summary>
        /// Does the same sizing as the SizeChanged handler in the constructor.
        /// </summary>
        void fbu(object sender, EventArgs e)
        {
            videoview.HeightRequest = this.Content.Height;
            videoview.MinimumHeightRequest = this.Content.Height;
        }


    }
}
