/*
 * Holds the views of one row in a jobs list and sets them up once, when the holder is built. The
 * constructor finds the title, company, content container and three list items in the inflated
 * row, then applies colour, line limit and bindings in that order. Only the three list items' left
 * icons are bound here, each to an image resource property of the row's GoJob. The IsFirstItem
 * flag lets the caller give the top row extra top padding.
 */
using Android.Content;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;

using MileFen.Core.Resources.ColorSets;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.ListItems;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Core.Code.Go.Common;

namespace MeltaVo.Droid.Code.Go
{
	public class GoJobsViewHolder : ListViewViewHolder
	{
		private readonly Container _contentContainer;
		private readonly TitleSTextField _textFieldTitle;
		private readonly BodyMTextField _companyName;
		private readonly ListItem _dateListItem;
		private readonly ListItem _timeListItem;
		private readonly ListItem _locationListItem;
		private bool _isFirstItem;

		/// <summary>
		/// Setting this also sets the content container's top padding: true gives 20 and false
		/// gives 10, so the first row sits lower than the rows after it.
		/// </summary>
		public bool IsFirstItem
		{
			get => _isFirstItem;
			set
			{
				_isFirstItem = value;
				_contentContainer.PaddingTop = _isFirstItem ? 20 : 10;
			}
		}

		public GoJobsViewHolder(View view, IMvxAndroidBindingContext bindingContext, Context context)
			: base(view, bindingContext)
		{
			_textFieldTitle = view.FindViewById<TitleSTextField>(Resource.Id.GoJobView_TitleTextField);
			_contentContainer = view.FindViewById<Container>(Resource.Id.GoJobView_ContentContainer);
			_companyName = view.FindViewById<BodyMTextField>(Resource.Id.GoJobView_CompanyField);
			_dateListItem = view.FindViewById<ListItem>(Resource.Id.GoJobView_Date);
			_timeListItem = view.FindViewById<ListItem>(Resource.Id.GoJobView_Time);
			_locationListItem = view.FindViewById<ListItem>(Resource.Id.GoJobView_Location);

			SetStyling();
			SetBehaviour();
			SetDataBinding();
		}

		private void SetBehaviour()
		{
			// A long job title is limited to two lines.
			_textFieldTitle.MaxLines = 2;
		}

		private void SetStyling()
		{
			_companyName.TextTintColor = ColorSets.SubtleBodyText;
		}

		private void SetDataBinding()
		{
			// The binding source is the row's GoJob, so each icon follows the matching image
			// resource property of the item bound to this holder.
			MvxFluentBindingDescriptionSet<GoJobsViewHolder, GoJob> set = this.CreateBindingSet<GoJobsViewHolder, GoJob>();
			set.Bind(_dateListItem).For(x => x.LeftImageResource).To(vm => vm.ImageResourceCalendar);
			set.Bind(_timeListItem).For(x => x.LeftImageResource).To(vm => vm.ImageResourceTime);
			set.Bind(_locationListItem).For(x => x.LeftImageResource).To(vm => vm.ImageResourceLocation);
			set.Apply();
		}
	}
}
