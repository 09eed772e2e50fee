// Stand-in for Sharpnado.Presentation.Forms' TabHostView: a row of tabs, one selected, that reports the selected index.
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Sharpnado.Presentation.Forms.CustomViews.Tabs
{
    public class TabHostView : ContentView
    {
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(TabHostView), 0, BindingMode.TwoWay, propertyChanged: OnSelectedIndexChanged);
        /// <summary>
        /// ShowScrollbar is stored but never read in this stub, since it has no scrollable layout.
        /// In the library it shows the scroll bar of scrollable tabs.
        /// </summary>
        public static readonly BindableProperty ShowScrollbarProperty = BindableProperty.Create(nameof(ShowScrollbar), typeof(bool), typeof(TabHostView), false);
        public static readonly BindableProperty TabTypeProperty = BindableProperty.Create(nameof(TabType), typeof(TabType), typeof(TabHostView), TabType.Fixed);

        private readonly Grid _grid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };

        public TabHostView()
        {
            Tabs = new ObservableCollection<UnderlinedTabItem>();
            Tabs.CollectionChanged += (sender, e) => LayoutTabs();
            Content = _grid;
        }

        public event EventHandler<SelectedPositionChangedEventArgs> SelectedTabIndexChanged;

        public ObservableCollection<UnderlinedTabItem> Tabs { get; }

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        public bool ShowScrollbar
        {
            get => (bool)GetValue(ShowScrollbarProperty);
            set => SetValue(ShowScrollbarProperty, value);
        }

        public TabType TabType
        {
            get => (TabType)GetValue(TabTypeProperty);
            set => SetValue(TabTypeProperty, value);
        }

        private static void OnSelectedIndexChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var host = (TabHostView)bindable;
            host.MarkSelectedTab();
            host.SelectedTabIndexChanged?.Invoke(host, new SelectedPositionChangedEventArgs((int)newValue));
        }

        // Fixed tabs share the width equally; tapping a tab selects it.
        private void LayoutTabs()
        {
            _grid.Children.Clear();
            _grid.ColumnDefinitions.Clear();
            for (int i = 0; i < Tabs.Count; i++)
            {
                UnderlinedTabItem tab = Tabs[i];
                _grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                tab.GestureRecognizers.Clear();
                tab.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => SelectedIndex = Tabs.IndexOf(tab)) });
                _grid.Children.Add(tab, i, 0);
            }
            MarkSelectedTab();
        }

        private void MarkSelectedTab()
        {
            for (int i = 0; i < Tabs.Count; i++)
            {
                Tabs[i].IsSelected = i == SelectedIndex;
            }
        }
    }
}
