// Headless host: the renderer's part in page life (platform-enabled pages, Appearing/Disappearing, screen size).
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;

namespace RenraRix.FormsHost
{
    /// <summary>
    /// The renderer's part in page life: it makes shown pages platform-enabled (so their alerts
    /// arrive), sends Appearing and Disappearing when the main page changes and on pushes, pops
    /// and modals, as a phone's renderers do once the change is on screen, and lays shown pages out
    /// on the screen.
    /// </summary>
    sealed class PageTracker
    {
        readonly Application app;
        readonly UiThread ui;
        readonly HashSet<Page> watched = new HashSet<Page>();
        List<Page> shown = new List<Page>();
        bool syncPosted;

        public PageTracker(Application app, UiThread ui)
        {
            this.app = app;
            this.ui = ui;
            app.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                {
                    Changed();
                }
            };
            app.ModalPushed += (sender, e) => Changed();
            app.ModalPopped += (sender, e) => Changed();
            Changed();
        }

        /// <summary>
        /// From the window's page (the main page or the top modal) to the page on top.
        /// </summary>
        public IReadOnlyList<Page> Shown => shown;

        void Changed()
        {
            if (!syncPosted)
            {
                syncPosted = true;
                ui.Enqueue(Sync);
            }
        }

        void Sync()
        {
            syncPosted = false;
            foreach (var page in Pages())
            {
                page.IsPlatformEnabled = true;
                if (watched.Add(page))
                {
                    page.PropertyChanged += PageChanged;
                    // A renderer is made for each view of the page, now and when one is added.
                    Enable(page);
                    page.DescendantAdded += (sender, e) => Enable(e.Element);
                }
            }
            var chain = Chain();
            foreach (var page in Enumerable.Reverse(shown).Where(p => !chain.Contains(p)).ToList())
            {
                ((IPageController)page).SendDisappearing();
            }
            var before = shown;
            shown = chain;
            foreach (var page in chain.Where(p => !before.Contains(p)))
            {
                ((IPageController)page).SendAppearing();
            }
            // As a renderer does, the shown pages get the screen's size (their SizeChanged fires).
            var screen = new Rectangle(Point.Zero, Device.Info.ScaledScreenSize);
            foreach (var page in chain.Where(p => p.Bounds != screen))
            {
                page.Layout(screen);
            }
        }

        static void Enable(Element element)
        {
            if (element is VisualElement visual)
            {
                visual.IsPlatformEnabled = true;
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
            {
                Enable(child);
            }
        }

        void PageChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentPage")
            {
                Changed();
            }
        }

        List<Page> Chain()
        {
            var chain = new List<Page>();
            var page = app.NavigationProxy.ModalStack.LastOrDefault() ?? app.MainPage;
            while (page != null)
            {
                chain.Add(page);
                page = (page as IPageContainer<Page>)?.CurrentPage;
            }
            return chain;
        }

        /// <summary>
        /// Every page a renderer has been made for: the main page, the modals and the pages in their
        /// navigation stacks and tabs.
        /// </summary>
        IEnumerable<Page> Pages()
        {
            var roots = new List<Page>();
            if (app.MainPage != null)
            {
                roots.Add(app.MainPage);
            }
            roots.AddRange(app.NavigationProxy.ModalStack);
            var pending = new Stack<Page>(roots);
            while (pending.Count > 0)
            {
                var page = pending.Pop();
                yield return page;
                if (page is NavigationPage navigation)
                {
                    foreach (var child in ((INavigationPageController)navigation).Pages)
                    {
                        pending.Push(child);
                    }
                }
                else if (page is MultiPage<Page> tabs)
                {
                    foreach (var child in tabs.Children)
                    {
                        pending.Push(child);
                    }
                }
            }
        }
    }
}
