/*
 * Holds the visibility state for the activity list screen. Each field's visibility comes from the
 * FinderType parsed out of the selected activity's Value, and option availability comes from
 * OptionListCount. Compared with the finder home screen, it adds HasWideActivityPicker, which is
 * also re-announced whenever the selection changes, so every derived flag stays in step with the
 * bindings.
 */
using System;
using RenraRix.Common;
using RenraRix.ViewModels.Pickers;
using Prism.Mvvm;

namespace RenraRix.ViewModels
{
	public class BEActivityListPageViewModel : BindableBase
	{
		public BEActivityListPageViewModel()
		{
		}

		private ListData _selectedActivity;
		public ListData SelectedActivity
		{
			get { return _selectedActivity; }
			set
			{
				// Each flag below is computed on read and has no backing field, so these notices
				// are the only way the view learns that the flags changed.
				if (SetProperty(ref _selectedActivity, value))
				{
					RaisePropertyChanged(nameof(IsPostcodeFieldVisible));
					RaisePropertyChanged(nameof(IsDateFieldVisible));
					RaisePropertyChanged(nameof(IsOptionsAvailable));
					RaisePropertyChanged(nameof(IsActivityFieldVisible));
					RaisePropertyChanged(nameof(HasWideActivityPicker));
				}
			}
		}

		private int _OptionListCount;
		public int OptionListCount
		{
			get { return _OptionListCount; }
			set
			{
				// IsOptionsAvailable is the only flag derived from the count, so it alone is
				// re-announced here.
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

				if (!Enum.TryParse(SelectedActivity.Value, out FinderType activityType))
					return false;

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

		public bool IsOptionsAvailable
		{
			get
			{
				if (OptionListCount == 0)
					return false;

				return true;
			}
		}

		public bool HasWideActivityPicker
		{
			get
			{
				if (SelectedActivity == null)
					return false;

				if (!Enum.TryParse(SelectedActivity.Value, out FinderType activityType))
					return false;

				// Only FinderType.Range turns the wide picker on; a null selection or an
				// unparseable Value leaves it false.
				switch (activityType)
				{
					case FinderType.Range:
						return true;
				}

				return false;
			}
		}
	}
}
