using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RenraRix.Api;
using RenraRix.ApiClient;
using System.Threading;
using Syncfusion.SfChart.XForms;
using Microsoft.AppCenter.Crashes;
using RenraRix.Common.Extensions;
using RenraRix.Api.Models.Events;
using Xamarin.Essentials;
using RenraRix.Api.Models.Challenges;
using Rg.Plugins.Popup.Services;
using RenraRix.Converters.Notifications;

namespace RenraRix.Views.Challenges
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChallengeLeaderboardView : ContentView, IBackButtonAwareView
    {
        private IApiClient _apiClient;

        private Timer _distanceRefreshTimer;

        public ChallengeSummary ChallengeSummary { get; set; } = null;

        private double _challengeMaxMileStone = 0.0;

        public ChallengeLeaderboardView()
        {
            _distanceRefreshTimer = new Timer(_ =>
            {
                Task.Run(async () => await LoadDataAsync());
            });
        }

        protected override async void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            try
            {
                if (BindingContext == null)
                {
                    _distanceRefreshTimer.Change(Timeout.Infinite, Timeout.Infinite);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
        public async Task LoadDataAsync()
        {
            await LoadChallengeSummaryAsync();
            this.ForceUpdateSize();
        }

        private async Task LoadChallengeSummaryAsync()
        {
            if(ChallengeSummary == null)
            {
                return;
            }
            _apiClient = await ServiceLocator.Instance.GetServiceAsync<IApiClient>();

            var challengeId = ChallengeSummary.ChallengeId;
            var challengeGroupId = ChallengeSummary.ChallengeGroupId;
            var userId = ChallengeSummary.UserId;

            if (challengeId == null || userId == null || challengeGroupId == null)
            {
                Crashes.TrackError(new ArgumentException("Bad arguments supplied to ChallengeLeaderboardView::LoadChallengeSummaryAsync!"));

                return;
            }

            ChallengeSummary = await _apiClient.GetChallengeSummaryAsync(challengeId, challengeGroupId, userId);

            _challengeMaxMileStone = (double)ChallengeSummary.ChallengeTargets.Max(x => x.EndRange) * 1.1;

            //Base case for rounding up an arbitrary miles amount
            int roundPowerOf = 10;

            var challengeMaxMagnitude = GetMaxRoundPower(_challengeMaxMileStone);

            //Check if we exceed the rounded scale by 20%
            if((Math.Pow(10, challengeMaxMagnitude) * 1.2) < _challengeMaxMileStone)
            {
                //Round on the next higher exponent
                roundPowerOf = 1 * (int)Math.Pow(10, Math.Floor(challengeMaxMagnitude) + 1);
            }
            else
            {
                //Round on the current exponent
                roundPowerOf = 1 * (int)Math.Pow(10, Math.Floor(challengeMaxMagnitude));
            }
            double Ceil(double a, double e) => Math.Ceiling(a / e) * e;
            _challengeMaxMileStone = Ceil(_challengeMaxMileStone, roundPowerOf);

            if (ChallengeTargetChart != null)
            {
                var waypointList = new List<double> { 0.0 };
                foreach (var waypoint in ChallengeSummary.ChallengeTargets.Select(x => x.EndRange))
                {
                    waypointList.Add(waypoint.Value);
                }
                waypointList.Sort();

                ChallengeTargetChart.Series.Clear();
                ChallengeTargetChart.Series.Add(new LineSeries
                {
                    ItemsSource = waypointList.Select(w => new { Waypoint = w, Position = w }).ToList(),
                    StrokeWidth = 3,
                    StrokeColor = AppStyles.PrimaryScoreOverlay,
                    XBindingPath = "Position",
                    YBindingPath = "Waypoint",
                });

                var milestoneReachedSince = ChallengeSummary.MilestoneReachedSince;

                foreach (TargetItem item in ChallengeSummary.ChallengeTargets)
                {
                    if (item.Target.Target == "" || item.Target.Target == null)
                    {
                        item.Target.Target = item.Target.Type;
                    }
                    if (item.BeforeMileStoneColor == null || item.BeforeMileStoneColor.ToHex() == "#00000000")
                    {
                        item.BeforeMileStoneColor = AppStyles.PrimaryButtonBackground;
                    }
                    if (item.Target.ImageUrl == "" || item.Target.ImageUrl == null)
                    {
                        item.Target.ImageUrl = "badge_green_star_sm.png";
                    }
                    if(item.AfterMileStoneColor == null || item.AfterMileStoneColor.ToHex() == "#00000000")
                    {
                        item.AfterMileStoneColor = AppStyles.PrimaryAccent;
                    }

                    ChallengeTargetChart.Series.Add(new PointMarkerSeries
                    {
                        ItemsSource = new[] { new { Waypoint = item.EndRange.Value, Position = item.EndRange.Value } },
                        PaletteBrushes = new PaletteBrushCollection
                        {
                            new PaletteBrush()
                            {
                                Color = milestoneReachedSince == null ? item.BeforeMileStoneColor : item.AfterMileStoneColor,
                            },
                        },
                        EnableTooltip = false,
                        PointHeight = 18,
                        PointWidth = 18,
                        RotationAngle = 45,
                        ShowTooltip = false,
                        ShowDataLabels = false,
                        Opacity = 1,
                        XBindingPath = "Position",
                        YBindingPath = "Waypoint",
                    });
                }

                // Plot user's current distance travelled
                ChallengeTargetChart.Series.Add(new PointMarkerSeries
                {
                    ItemsSource = new[] { new { Position = ChallengeSummary.Distance.Miles, } },
                    PaletteBrushes = new PaletteBrushCollection
                    {
                        new PaletteBrush()
                        {
                            Color = (Color)Xamarin.Forms.Application.Current.Resources["PrimaryProgressColor"],
                        }
                    },
                    DataMarkerTemplate = new DataTemplate(() =>
                    {
                        var label = new Label
                        {
                            BackgroundColor = Color.Transparent,
                            Text = $"{ChallengeSummary.Position}/{ChallengeSummary.TotalParticipants}",
                            HorizontalTextAlignment = TextAlignment.Center,
                            VerticalTextAlignment = TextAlignment.Center,
                            TextColor = Color.Black,
                            FontSize = 13,
                        };

                        var border = new Xamarin.Forms.PancakeView.PancakeView
                        {
                            BackgroundColor = Color.Transparent,
                            Border = new Xamarin.Forms.PancakeView.Border()
                            {
                                Color = Color.Red,
                                Thickness = 1.5f,
                            },
                            CornerRadius = new CornerRadius(18, 18, 0, 18),
                            Content = label,
                            HeightRequest = 18,
                            WidthRequest = 18,
                        };

                        var stackLayout = new StackLayout
                        {
                            Margin = new Thickness(0, 0, 17, 0),
                            Children = { border },
                            Rotation = 45,
                            HeightRequest = 36,
                            WidthRequest = 36,
                        };

                        return stackLayout;
                    }),
                    XBindingPath = "Position",
                    YBindingPath = "Position",
                });
                foreach (var target in ChallengeSummary?.ChallengeTargets)
                {
                    if (target.IsMostRecentlyReached)
                    {
                        var now = DateTimeOffset.UtcNow;
                        if (target.Target?.ExpiresAt == null)
                        {
                            ChallengeSummary.IsUnclaimedRewards = true;
                            target.Target.ExpiresAt = DateTimeOffset.UtcNow.AddHours(48);
                        }
                        if (target.Target.ClaimedAt == null && target.Target.ExpiresAt > now)
                        {
                            // Color the target if reward has been won and remains unclaimed
                            ChallengeTargetChart.Series.Add(new PointMarkerSeries
                            {
                                ItemsSource = new[] { new { Position = target.EndRange.Value, Target = target.EndRange.Value } },
                                PaletteBrushes = new PaletteBrushCollection
                                {
                                    new PaletteBrush()
                                    {
                                        Color = (Color)Xamarin.Forms.Application.Current.Resources["PrimarySuccessColor"],
                                    }
                                },
                                DataMarkerTemplate = new DataTemplate(() =>
                                {
                                    var imageUrl = target.Target.ImageUrl;
                                    if (imageUrl == null)
                                    {
                                        imageUrl = "badge_green_star_sm.png";

                                        Crashes.TrackError(new NullReferenceException($"IsMostRecentlyReached == true, Target= {target.EndRange.Value}, ExpiresAt = {target.Target.ExpiresAt}, ImageUrl avaiable = {(target.Target.ImageUrl != null ? "true" : "false")}"));
                                    }
                                    var buttonStack = new StackLayout()
                                    {
                                        Rotation = 45,
                                        HeightRequest = 22,
                                        WidthRequest = 22,
                                        Children =
                                        {
                                            new ImageButton()
                                            {
                                                BackgroundColor = Color.Transparent,
                                                Source = imageUrl,
                                                Rotation = -45,
                                                HeightRequest = 22,
                                                WidthRequest = 22,
                                                Margin = new Thickness(0, 6, 0, 0),
                                                Aspect = Aspect.AspectFit,
                                                Command = new Command(async (i) =>
                                                {
                                                    try
                                                    {
                                                        await claimRewardButton_ClaimTrophyAsync((ButtonSharpEvent)i);
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        Crashes.TrackError(ex);
                                                    }
                                                })
                                            },
                                        },
                                    };

                                    return buttonStack;
                                }),
                                XBindingPath = "Position",
                                YBindingPath = "Position",
                            });
                        }
                    }
                }

                // Set a sane divider step value
                ChallengeTargetChart.XAxis.ShowMajorGridLines = false;
                var midpoint = GetAxisMidPoint(ChallengeSummary.CurrentTargetEndRange, _challengeMaxMileStone);

                if (ChallengeSummary.CurrentTargetEndRange != null)
                {
                    ColorGradePlotBands(ChallengeSummary.Distance.Miles);
                }
                
                //Determine if the chart axis interval would result in floating point values
                var minimumIndex = GetMinimumIndexOfGreatestSetItem(ChallengeSummary.ChallengeTargets.Select(x => x.EndRange).ToList());
                midpoint = RoundUpTo(midpoint, minimumIndex);

                ChallengeTargetChart.XAxis.Prefix = "mi ";
                if (ChallengeSummary.CurrentTargetEndRange != null)
                {
                    UpdateMilestone(GetValueInMLHours(Distance.FromMiles(ChallengeSummary.Distance.Miles)));
                }
                else
                {
                    UpdateMilestone(ChallengeSummary.Distance.Miles);
                }
                ChallengeTargetChart.XAxis.Minimum = 0;
                ChallengeTargetChart.XAxis.Maximum = _challengeMaxMileStone;
                ChallengeTargetChart.XAxis.Interval = midpoint;
                ChallengeTargetChart.XAxis.EdgeLabelsDrawingMode = Syncfusion.SfChart.XForms.EdgeLabelsDrawingMode.Center;
                ChallengeTargetChart.XAxis.LabelPosition = Syncfusion.SfChart.XForms.AxisLabelPosition.Center;
                ChallengeTargetChart.XAxis.TickStyle = Syncfusion.SfChart.XForms.AxisLabelPosition.Outside;
                ChallengeTargetChart.XAxis.LabelFormat = $"{{0:#,##0.{"".PadRight(minimumIndex, '#')}}}";
                ChallengeTargetChart.XAxis.LabelPlacement = Syncfusion.SfChart.XForms.LabelPlacement.BetweenTicks;
            }
            void ColorGradePlotBands(double distanceInMiles)
            {
                var reachedStyle = new ChartStyle
                {
                    BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["PrimaryTargetReached"],
                };
                var currentStyle = new ChartStyle
                {
                    BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["PrimaryProgressColor"],
                };
                var futureStyle = new ChartStyle
                {
                    BackgroundColor = Color.FromHex("#e8e8e8"),
                };
                AutoAddPlotLines();
                var addCurrentStyle = true;
                var i = 0;
                for (i = 0; i < (ChallengeSummary.ChallengeTargets.Count - 1); i++)
                {
                    if (addCurrentStyle && distanceInMiles < ChallengeSummary.ChallengeTargets[i + 1].EndRange)
                    {
                        ChallengeTargetChart.PlotBands.Add(new PlotBand
                        {
                            Start = ChallengeSummary.ChallengeTargets[i].EndRange,
                            End = distanceInMiles,
                            Style = reachedStyle
                        });
                        ChallengeTargetChart.PlotBands.Add(new PlotBand
                        {
                            Start = distanceInMiles,
                            End = ChallengeSummary.ChallengeTargets[i + 1].EndRange,
                            Style = currentStyle
                        });

                        addCurrentStyle = false;
                    }
                    else
                    {
                        ChallengeTargetChart.PlotBands.Add(new PlotBand
                        {
                            Start = ChallengeSummary.ChallengeTargets[i].EndRange,
                            End = ChallengeSummary.ChallengeTargets[i + 1].EndRange,
                            Style = addCurrentStyle ? reachedStyle : futureStyle
                        });
                    }
                }

                if (addCurrentStyle && distanceInMiles < _challengeMaxMileStone)
                {
                    ChallengeTargetChart.PlotBands.Add(new PlotBand
                    {
                        Start = ChallengeSummary.ChallengeTargets[i].EndRange,
                        End = distanceInMiles,
                        Style = reachedStyle
                    });
                    ChallengeTargetChart.PlotBands.Add(new PlotBand
                    {
                        Start = distanceInMiles,
                        End = _challengeMaxMileStone,
                        Style = currentStyle
                    });
                }
                else
                {
                    ChallengeTargetChart.PlotBands.Add(new PlotBand
                    {
                        Start = ChallengeSummary.ChallengeTargets[i].EndRange,
                        End = _challengeMaxMileStone,
                        Style = addCurrentStyle ? reachedStyle : futureStyle
                    });
                }
            }

            void AutoAddPlotLines()
            {
                foreach (TargetItem targetItem in ChallengeSummary.ChallengeTargets)
                {
                    ChallengeTargetChart.PlotLines.Add(new PlotLine
                    {
                        StrokeWidth = 1,
                        Stroke = new Xamarin.Forms.SolidColorBrush(Color.FromHex("#e6e6e6")),
                        Start = targetItem.EndRange,
                        End = targetItem.EndRange,
                        Type = LineType.Vertical
                    });
                }
            }
        }

        private async Task claimRewardButton_ClaimTrophyAsync(ButtonSharpEvent sender)
        {
            if (ChallengeSummary.Trophies.Count > 0)
            {
                if (ChallengeSummary.Trophies[0].ClaimedAt == null)
                {
                    string targetImage = "https://media.rewards-host.example/uploads/" + ChallengeSummary?.ChallengeTargets?.Where(x => x.IsMostRecentlyReached)?.
                        FirstOrDefault()?.Target?.ImageUrl;
                    if (targetImage == "https://media.rewards-host.example/uploads/")
                    {
                        targetImage = "https://media.rewards-host.example/uploads/badge_green_star_sm.png";
                    }
                    var targetName = ChallengeSummary?.ChallengeTargets?.Where(x => x.IsMostRecentlyReached)?.
                        FirstOrDefault()?.Target?.Name;
                    if (targetName == "" || targetName == null)
                    {
                        targetName = ChallengeSummary?.ChallengeTargets?.Where(x => x.IsMostRecentlyReached)?.
                        FirstOrDefault()?.Target?.Type;
                    }
                    CelebrationAlertOverlay celebrationAlertOverlay = new CelebrationAlertOverlay()
                    {
                        HTML = @"<!DOCTYPE html>
                                <html>
                                <head>
                                <link type='text/css' rel='stylesheet' 
                                href='https://media.rewards-host.example/uploads/rewards-challenges.min.css?id=e14ba292ead99396861e4f147d345886'/>
                                <style>
                                body {
                                  padding-top : 35px;
                                }
                                html, body {
                                  color: #333;
                                  background-color: transparent;
                                  font-size: 16px;
                                  padding: 0;
                                  overflow: hidden;
                                  user-select: none;
                                  line-height: 1.35;
                                  -webkit-tap-highlight-color: transparent;
                                text-align: center;
                                font-weight: 600;
                                }
                                </style>
                                <script src='https://media.rewards-host.example/uploads/charge-animation.min.js?id=8a55f7405c2bfc34804566e5019c18d4'></script>
                                <script src='https://media.rewards-host.example/uploads/confetti.min.js?id=f6ffe3bd9f0eaf24c02e11e47ef4791f'></script>
                                </head>
                                <body>
                                  <div>
                                    <div style='justify-content: space-between;'>
                                      <div style='display: inline-block;width: 100%;text-align-last: center;'>
                                        <div style='display: flex;justify-content:center;align-items:center;margin: auto;margin-top:30px;'>
                                          <img id='trophy_badge' src='" + System.Net.WebUtility.HtmlEncode(targetImage) + @"'  
                                                style='display: none;filter:drop-shadow(0px 0px 20px #fff28c);' alt='' 
                                                width= '20%' height= '20%' />
                                        </div>
                                      </div>
                                    </div>
                                    <div  style='padding-top: 15%;'>
                                        <div  class='trophy-title  trophy_file-name' 
                                              style='display: inline-block; padding: 10px;font-size: 25px;background-color: rgba(0,0,0,0.4);'>
                                            " + System.Net.WebUtility.HtmlEncode(targetName) + @"
                                        </div>
                                    </div>
                                  </div>
                                  <script>
                                    update({
                                      value: 100,
                                      speed: 1,
                                    });                     
                                  </script>
                                  <script type='text/javascript'>              
                                    function beforeBurst() {
                                      console.log('runnig: beforeBurst');
                                    }
                                    function fire(particleRatio, opts) {
                                      var count = 200;
                                      var defaults = {
                                        origin: { y: 0.7 }
                                      };
                                      confetti(Object.assign({}, defaults, opts, {
                                        particleCount: Math.floor(count * particleRatio)
                                      }));
                                    }
                                    function getBurst() {
                                      var i;
                                      for (i = 0; i < 3; i++) {
                                          beforeBurst();
                                          fire(0.25, {
                                            spread: 26,
                                            startVelocity: 55,
                                          });
                                          beforeBurst(); // eslint-disable-line no-use-before-define
                                          fire(0.2, {
                                            spread: 60,
                                          });
                                          beforeBurst();
                                          fire(0.35, {
                                            spread: 100,
                                            decay: 0.91,
                                            scalar: 0.8
                                          });
                                          beforeBurst();
                                          fire(0.1, {
                                            spread: 120,
                                            startVelocity: 25,
                                            decay: 0.92,
                                            scalar: 1.2
                                          });
                                          beforeBurst();
                                          fire(0.1, {
                                            spread: 120,
                                            startVelocity: 45
                                          });
                                      }
                                    }
                                    function launchShow() {
                                      document.getElementById('trophy_badge').style.transition = 'display 2s linear';
                                      document.getElementById('trophy_badge').style.display = 'block';
                                    }
                                    setTimeout(function () {
                                      launchShow();
                                      getBurst();
                                      }, 3500);
                                    OnLoad();
                                  </script>
                                </body></html>",
                        TrophyName = targetName,
                    };
                    

                    if (targetName == "" || targetName == null)
                    {
                        Crashes.TrackError(new NullReferenceException($"TrophyName and Target Type is missing.  Cannot display reward."));
                        return;
                    }
                    var result = await claimRewardService_ClaimReward(ChallengeSummary.Trophies[0].Id.ToString());
                    if (result != null)
                    {
                        await PopupNavigation.Instance.PushAsync(celebrationAlertOverlay);
                    }
                }
                else
                {
                    await sender.ButtonView.InvokeButtonTapAnimation();
                }
            }
            else
            {
                await sender.ButtonView.InvokeButtonTapAnimation();
            }
        }

        private async Task<List<ChallengeRewardView>> claimRewardService_ClaimReward(string trophyid)
        {
            List<ChallengeRewardView> results = ChallengeSummary.Trophies;
            await PopupNavigation.Instance.PopAsync(); 
            if (results.Count > 0)
            {
                var challengeGroupId = ChallengeSummary.ChallengeGroupId;
                var userId = ChallengeSummary.UserId;
                await _apiClient.ClaimChallengeRewardAsync(trophyid, challengeGroupId, userId);
            }
            return results;
        }
    }
}
