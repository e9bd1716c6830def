/*
 * Renders one section of a vacancy's detail page: an optional title, image and description,
 * followed by a nested, non-scrolling list of content items. Assigning VacancyContent fills or
 * hides the header views and hands the content items to the nested list. A delayed MvvmCross
 * binding keeps the row background in step with the bound VacancyContent's BackgroundColor. When
 * the row attaches to the window, the nested adapter is restored if it is missing and the items
 * are set again. The list spacing is then chosen from the first item's type.
 */
using System;
using System.Drawing;
using System.Linq;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Plugin.Color.Platforms.Android;
using MileFen.Droid.Source.Atoms.ImageViews;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Core.Code.Vacancies.Common;

namespace MeltaVo.Droid.Code.Vacancies.VacanciesDetail
{
    public class VacanciesDetailContentViewHolder : MileFen.Droid.Source.Molecules.ListViews.ListViewViewHolder
    {
        #region Views

        private View _view;
        private Container _container;
        private Container _subContainer;
        private TitleSTextField _titleSTextField;
        private ImageView _imageView;
        private BodyMTextField _descriptionTextField;
        private ListView _listView;
        private VacanciesDetailContentItemAdapter _adapter;

        #endregion

        #region VacancyContent

        private VacancyContent _vacancyContent;

        public VacancyContent VacancyContent
        {
            get { return _vacancyContent; }
            set
            {
                _vacancyContent = value;
                _titleSTextField.Text = _vacancyContent.Title;
                _imageView.ImageUrl = _vacancyContent.ImageUrl;
                _descriptionTextField.Text = _vacancyContent.Description;
                // Each header view is hidden when its text or URL is null or empty; the image
                // check reads the URL back from the view after assignment.
                _titleSTextField.IsHidden = string.IsNullOrEmpty(_vacancyContent.Title);
                _imageView.IsHidden = string.IsNullOrEmpty(_imageView.ImageUrl);
                _descriptionTextField.IsHidden = string.IsNullOrEmpty(_descriptionTextField.Text);
                // Gone only when ContentItems is an empty list; a null list makes null == 0 false,
                // so the list stays visible.
                _listView.Visibility = _vacancyContent.ContentItems?.Count == 0 ? ViewStates.Gone : ViewStates.Visible;
                _listView.ItemsSource = _vacancyContent.ContentItems;

                // Same null rule: 20px bottom padding when ContentItems is null or has items, 0
                // only for an empty list.
                _subContainer.PaddingBottom = _vacancyContent.ContentItems?.Count == 0 ? 0 : 20;
            }
        }

        #endregion

        #region BackgroundColor

        private Color _backgroundColor;

        public Color BackgroundColor
        {
            get => _backgroundColor;
            set
            {
                _backgroundColor = value;
                // The System.Drawing colour is converted to an Android colour through the
                // MvvmCross colour plugin and applied to the root view.
                _view.SetBackgroundColor(_backgroundColor.ToNativeColor());
            }
        }

        #endregion

        #region Constructors

        public VacanciesDetailContentViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
        {
            _view = view;
            _container = view.FindViewById<Container>(Resource.Id.vacanciesDetailContentViewHolder_container);
            _subContainer = view.FindViewById<Container>(Resource.Id.vacanciesDetailContentViewHolder_subContainer);
            _titleSTextField =
                view.FindViewById<TitleSTextField>(Resource.Id.vacanciesDetailContentViewHolder_titleSTextField);
            _imageView = view.FindViewById<ImageView>(Resource.Id.vacanciesDetailContentViewHolder_imageView);
            _descriptionTextField =
                view.FindViewById<BodyMTextField>(Resource.Id.vacanciesDetailContentViewHolder_bodyMTextField);
            _listView = view.FindViewById<ListView>(Resource.Id.vacanciesDetailContentViewHolder_listView);
            // The nested adapter shares this holder's binding context, and the custom layout
            // manager stops the nested list from scrolling vertically.
            _adapter = new VacanciesDetailContentItemAdapter(BindingContext as IMvxAndroidBindingContext);
            _listView.Adapter = _adapter;
            _listView.SetLayoutManager(new VacanciesDetailContentLayoutManager(view.Context));

            // DelayBind defers this until a data context is set; BackgroundColor then follows the
            // bound VacancyContent's BackgroundColor.
            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<VacanciesDetailContentViewHolder, VacancyContent>();
                set.Bind(this).For(p => p.BackgroundColor).To(vm => vm.BackgroundColor);
                set.Apply();
            });
        }

        #endregion

        /// <summary>
        /// VacancyContent must be assigned before the row attaches, because it is read here without
        /// a null check.
        /// </summary>
        public override void OnAttachedToWindow()
        {
            // If the adapter was detached, it gets the current ContentItems first and is then
            // reattached.
            if (_listView.Adapter == null)
            {
                _adapter.ItemsSource = VacancyContent.ContentItems;
                _listView.Adapter = _adapter;
            }

            _listView.Items = VacancyContent.ContentItems;

            // Spacing follows the first item: a null or empty list gives 15, Bullet gives 10, any
            // other type gives 20.
            switch (VacancyContent.ContentItems?.FirstOrDefault()?.Type)
            {
                case null:
                    _listView.Spacing = 15;
                    break;
                case VacancyContentItemType.Bullet:
                    _listView.Spacing = 10;
                    break;
                default:
                    _listView.Spacing = 20;
                    break;
            }

            base.OnAttachedToWindow();
        }
    }
}
