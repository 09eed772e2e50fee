/*
 * Builds and reads back the per-team suspension rows (overs left, runs, wickets) in the match
 * result view. FillSuspensionData adds rows to the home and away stack layouts from a
 * DuckworthLewisDocument, and StoreDLData reads those rows back into new lists. Both methods
 * depend on one layout: every child is a StackLayout whose first child is a four-column Grid, with
 * a label in cell 0 and entries in cells 1 to 3. The per-team counters HomeTeamSuspentionCount and
 * AwayTeamSuspentionCount outlive each call, so they decide whether a heading row is added and
 * whether a row reads Stop or Start. Either method reports any exception through
 * MethodExtensions.ErrorMessage instead of throwing.
 */
using RenraRix.Api;
using RenraRix.Common;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenraRix
{
    public partial class AddTeamLeagueMatchResult : ContentView
    {
        /// <summary>
        /// Adds one editable row per SuspensionData entry for each team, adding a heading row first
        /// when that team's counter is still zero. A null or empty list leaves that team's layout
        /// and expand image untouched.
        /// </summary>
        private void FillSuspensionData(DuckworthLewisDocument Document)
        {
            try
            {
                // The expand image is only made visible when there is at least one row to expand
                // into.
                if (Document.HomeTeamSuspension != null && Document.HomeTeamSuspension.Count > 0)
                {
                    HomeTeamExpandImage.IsVisible = true;
                    foreach (SuspensionData Suspension in Document.HomeTeamSuspension)
                    {
                        // The counter is a field, not a loop variable, so a later call that
                        // appends to rows already present does not add a second heading.
                        // StoreDLData relies on the heading being the layout's first child.
                        if (HomeTeamSuspentionCount == 0)
                        {
                            var lblOversLeft1 = new MyLabel { Style = CustomStyles.TeamSuspensionMyLabelStyle, Text = "Overs left" };
                            var lblRuns1 = new MyLabel { Style = CustomStyles.TeamSuspensionMyLabelStyle, Text = "Runs" };
                            var lblWickets1 = new MyLabel { Style = CustomStyles.TeamSuspensionMyLabelStyle, Text = "Wickets" };
                            // Column 0 of the heading stays empty so the three captions line up
                            // above the entry columns of the data rows, which use column 0 for the
                            // Stop/Start label.
                            var grHeading = new Grid
                            {
                                Padding = 0,
                                RowSpacing = 0,
                                ColumnSpacing = 5,
                                ColumnDefinitions =
                                {
                                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
                                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
                                },
                                HeightRequest = CustomStyles.EntryHeight - 10,
                                MinimumHeightRequest = CustomStyles.EntryHeight - 10,
                                Children =
                                {
                                    {lblOversLeft1, 1, 0},
                                    {lblRuns1, 2, 0 },
                                    {lblWickets1, 3, 0 },
                                }
                            };
                            // The same padding as the data rows keeps the heading aligned with
                            // them.
                            var stackHeading = new StackLayout { Padding = new Thickness(0, 0, 5, 5), Children = { grHeading } };
                            HomeTeamSuspensionDetailStackLayout.Children.Add(stackHeading);
                        }
                        var State = new MyLabel { Style = CustomStyles.TeamSuspensionMyLabelStyle };
                        // Even counts read Stop and odd counts read Start: counter 0 gives Stop, 1
                        // gives Start, 2 gives Stop. This text is not stored back; it comes only
                        // from the row's position.
                        if (HomeTeamSuspentionCount % 2 == 0)
                        {
                            State.Text = "Stop";
                        }
                        else
                        {
                            State.Text = "Start";
                        }
                        // When CanEdit is false the entries are shown but disabled. The
                        // SuspensionData string values are copied into Text unchanged.
                        var txtOversLeft = new MyEntry
                        {
                            Style = CustomStyles.MyEntryStyle,
                            Keyboard = Keyboard.Numeric,
                            IsEnabled = CanEdit,
                            Text = Suspension.OversLeft
                        };
                        var txtRuns = new MyEntry
                        {
                            Style = CustomStyles.MyEntryStyle,
                            Keyboard = Keyboard.Numeric,
                            IsEnabled = CanEdit,
                            Text = Suspension.Runs
                        };
                        var txtWicketsLeft = new MyEntry
                        {
                            Style = CustomStyles.MyEntryStyle,
                            Keyboard = Keyboard.Numeric,
                            IsEnabled = CanEdit,
                            Text = Suspension.WicketsLeft
                        };
                        // The order of children matters: StoreDLData reads Children[1] to
                        // Children[3] as overs left, runs and wickets left, so reordering these
                        // lines would swap the stored values.
                        var gr = new Grid
                        {
                            Padding = 0,
                            RowSpacing = 0,
                            ColumnSpacing = 5,
                            ColumnDefinitions =
                            {
                                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
                                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
                            },
                            Children =
                            {
                                {State, 0, 0},
                                {txtOversLeft, 1, 0},
                                {txtRuns, 2, 0 },
                                {txtWicketsLeft, 3, 0 },
                            }
                        };
                        var stack = new StackLayout { Padding = new Thickness(0, 0, 5, 5), Children = { gr } };
                        HomeTeamSuspensionDetailStackLayout.Children.Add(stack);
                        // Incremented after the row is added, so the next entry gets the opposite
                        // Stop/Start text and no further heading.
                        HomeTeamSuspentionCount++;
                    }
                }
                // The away block mirrors the home block but uses its own layout, counter and
                // expand image, so the two teams alternate and add headings independently.
                if (Document.AwayTeamSuspension != null && Document.AwayTeamSuspension.Count > 0)
                {
                    AwayTeamExpandImage.IsVisible = true;
                    foreach (SuspensionData Suspension in Document.AwayTeamSuspension)
                    {
                        // The away heading is also added only while AwayTeamSuspentionCount is
                        // zero, keeping it as the first child for StoreDLData.
                        if (AwayTeamSuspentionCount == 0)
                        {
                            var lblOversLeft2 = new MyLabel { Style = CustomStyles.TeamSuspensionMyLabelStyle, Text = "Overs left" };
                            var lblRuns2 = new MyLabel { Style = CustomStyles.TeamSuspensionMyLabelStyle, Text = "Runs" };
                            var lblWickets2 = new MyLabel { Style = CustomStyles.TeamSuspensionMyLabelStyle, Text = "Wickets" };
                            var grHeading = new Grid
                            {
                                Padding = 0,
                                RowSpacing = 0,
                                ColumnSpacing = 5,
                                ColumnDefinitions =
                                {
                                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
                                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
                                },
                                HeightRequest = CustomStyles.EntryHeight - 10,
                                MinimumHeightRequest = CustomStyles.EntryHeight - 10,
                                Children =
                                {
                                    {lblOversLeft2,  1, 0 },
                                    {lblRuns2, 2, 0 },
                                    {lblWickets2, 3, 0 },
                                }
                            };
                            var stackHeading = new StackLayout { Padding = new Thickness(0, 0, 5, 5), Children = { grHeading } };
                            AwayTeamSuspensionDetailStackLayout.Children.Add(stackHeading);
                        }
                        var State = new MyLabel { Style = CustomStyles.TeamSuspensionMyLabelStyle };
                        // Parity works as for the home team but uses the away counter.
                        if (AwayTeamSuspentionCount % 2 == 0)
                        {
                            State.Text = "Stop";
                        }
                        else
                        {
                            State.Text = "Start";
                        }
                        // The away entries follow the same CanEdit rule and take their values
                        // straight from the away SuspensionData.
                        var txtOversLeft = new MyEntry
                        {
                            Style = CustomStyles.MyEntryStyle,
                            Keyboard = Keyboard.Numeric,
                            IsEnabled = CanEdit,
                            Text = Suspension.OversLeft
                        };
                        var txtRuns = new MyEntry
                        {
                            Style = CustomStyles.MyEntryStyle,
                            Keyboard = Keyboard.Numeric,
                            IsEnabled = CanEdit,
                            Text = Suspension.Runs
                        };
                        var txtWicketsLeft = new MyEntry
                        {
                            Style = CustomStyles.MyEntryStyle,
                            Keyboard = Keyboard.Numeric,
                            IsEnabled = CanEdit,
                            Text = Suspension.WicketsLeft
                        };
                        // The cell order (label, overs left, runs, wickets left) must match the
                        // indices StoreDLData reads.
                        var gr = new Grid
                        {
                            Padding = 0,
                            RowSpacing = 0,
                            ColumnSpacing = 5,
                            ColumnDefinitions =
                            {
                                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
                                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
                            },
                            Children =
                            {
                                {State, 0, 0},
                                {txtOversLeft, 1, 0},
                                {txtRuns, 2, 0 },
                                {txtWicketsLeft, 3, 0 },
                            }
                        };
                        var stack = new StackLayout { Padding = new Thickness(0, 0, 5, 5), Children = { gr } };
                        AwayTeamSuspensionDetailStackLayout.Children.Add(stack);
                        // This counter persists on the instance, as the home one does.
                        AwayTeamSuspentionCount++;
                    }
                }
            }
            catch (Exception)
            {
                // An exception partway through leaves any rows already added in the layout, and
                // the counters reflect only those rows.
                MethodExtensions.ErrorMessage();
            }
        }

        /// <summary>
        /// Rebuilds HomeTeamSuspensionScore and AwayTeamSuspensionScore from what the user
        /// currently sees in the entries, skipping each layout's first child as the heading. For
        /// example, a layout holding a heading and three rows gives a list of three items, and an
        /// empty layout gives an empty list.
        /// </summary>
        private void StoreDLData()
        {
            try
            {
                // Fresh lists replace earlier results on every call, so rows read by a previous
                // call are discarded.
                HomeTeamSuspensionScore = new List<SuspensionData>();
                AwayTeamSuspensionScore = new List<SuspensionData>();
                // The heading is recognised by position, not by type: whatever child comes first
                // is skipped.
                bool IsChildHeading = true;
                foreach (var child in HomeTeamSuspensionDetailStackLayout.Children)
                {
                    // The casts assume the layout FillSuspensionData builds. A child that is not a
                    // StackLayout wrapping a Grid throws, and the catch below handles it.
                    Grid parentgrid = (Grid)((StackLayout)child).Children[0];
                    // Data rows read cells 1 to 3 as entries. The heading grid has only three
                    // children, so reading it this way would fail, which is why it is skipped.
                    if (!IsChildHeading)
                    {
                        SuspensionData suspensionData = new SuspensionData
                        {
                            OversLeft = ((MyEntry)parentgrid.Children[1]).Text,
                            Runs = ((MyEntry)parentgrid.Children[2]).Text,
                            WicketsLeft = ((MyEntry)parentgrid.Children[3]).Text,
                        };
                        HomeTeamSuspensionScore.Add(suspensionData);
                    }
                    else
                    {
                        // After the first child is passed over, every later child is treated as a
                        // data row.
                        IsChildHeading = false;
                    }
                }
                // Reset so the away layout's first child is skipped as its own heading.
                IsChildHeading = true;
                // The away layout is read under the same rules, in the order its rows appear on
                // screen.
                foreach (var child in AwayTeamSuspensionDetailStackLayout.Children)
                {
                    Grid parentgrid = (Grid)((StackLayout)child).Children[0];
                    if (!IsChildHeading)
                    {
                        SuspensionData suspensionData = new SuspensionData
                        {
                            OversLeft = ((MyEntry)parentgrid.Children[1]).Text,
                            Runs = ((MyEntry)parentgrid.Children[2]).Text,
                            WicketsLeft = ((MyEntry)parentgrid.Children[3]).Text,
                        };
                        AwayTeamSuspensionScore.Add(suspensionData);
                    }
                    else
                    {
                        IsChildHeading = false;
                    }
                }
            }
            catch (Exception)
            {
                // The lists are assigned before the loops, so a failure here can leave them partly
                // filled rather than null.
                MethodExtensions.ErrorMessage();
            }
        }
    }
}
