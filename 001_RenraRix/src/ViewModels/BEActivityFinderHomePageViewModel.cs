/*
 * Backs the activity finder home screen. The selected activity's Value is parsed as a FinderType,
 * and that type decides which input fields the bound view shows, while a separate option count
 * decides whether options are offered. Setting SelectedActivity raises change notices for every
 * dependent flag so bindings read them again.
 */
using System;
using RenraRix.Common;
using RenraRix.ViewModels.Pickers;
using Prism.Mvvm;

namespace RenraRix.ViewModels
{
	public class BEActivityFinderHomePageViewModel : BindableBase
	{

		public BEActivityFinderHomePageViewModel()
		{

		}

		private ListData _selectedActivity;
		public ListData SelectedActivity
		{
			get { return _selectedActivity; }
			set
			{
				// SetProperty returns false when the value is unchanged, so the dependent flags
				// are re-announced only after a real change.
				if (SetProperty(ref _selectedActivity, value))
				{
					RaisePropertyChanged(nameof(IsPostcodeFieldVisible));
					RaisePropertyChanged(nameof(IsDateFieldVisible));
					RaisePropertyChanged(nameof(IsOptionsAvailable));
					RaisePropertyChanged(nameof(IsActivityFieldVisible));
				}
			}
		}

		private int _OptionListCount;
		public int OptionListCount
		{
			get { return _OptionListCount; }
			set
			{
				// IsOptionsAvailable is computed from the count, so it is notified here as well.
				if (SetProperty(ref _OptionListCount, value))
					RaisePropertyChanged(nameof(IsOptionsAvailable));
			}
		}

		public bool IsPostcodeFieldVisible
		{
			get
			{
				if (SelectedActivity == null)
					return false;

				// A null selection, or a Value that is not a FinderType name, hides the field
				// rather than throwing.
				if (!Enum.TryParse(SelectedActivity.Value, out FinderType activityType))
					return false;

				// Any of City, Country, SearchRange or Venue shows the postcode field; every other
				// parsed type falls through to false.
				switch (activityType)
				{
					case FinderType.City:
					case FinderType.Country:
					case FinderType.SearchRange:
					case FinderType.Venue:
						return true;
				}

				return false;
			}
		}

		public bool IsDateFieldVisible
		{
			get
			{
				if (SelectedActivity == null)
					return false;

				if (!Enum.TryParse(SelectedActivity.Value, out FinderType activityType))
					return false;

				switch (activityType)
				{
					case FinderType.EventDate:
						return true;
				}

				return false;
			}
		}

		public bool IsOptionsAvailable
		{
			get
			{
				// Only a count of exactly zero hides the options; a count of -1, for example,
				// still reports true.
				if (OptionListCount == 0)
					return false;

				return true;
			}
		}

		public bool IsActivityFieldVisible
		{
			get
			{
				if (SelectedActivity == null)
					return false;

				if (!Enum.TryParse(SelectedActivity.Value, out FinderType activityType))
					return false;

				switch (activityType)
				{
					case FinderType.EventDate:
						return true;
				}

				return false;
			}
		}
	}
}
