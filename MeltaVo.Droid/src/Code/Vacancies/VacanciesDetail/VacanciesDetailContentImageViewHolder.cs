/*
 * Displays one image-type content item of a vacancy detail as a card with a centre-cropped image
 * and a caption limited to three lines. The constructor looks up the child views and then applies
 * fixed styling. The owning adapter assigns VacancyContentItem on each bind, and that setter
 * pushes the image URL and description straight into the views.
 */
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Atoms.ImageViews;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Cards;
using MileFen.Droid.Source.Molecules.Containers;
using MeltaVo.Core.Code.Vacancies.Common;

namespace MeltaVo.Droid.Code.Vacancies.VacanciesDetail
{
    public class VacanciesDetailContentImageViewHolder :
 MileFen.Droid.Source.Molecules.ListViews.ListViewViewHolder
    {
        #region Views
        private Container _container;
        private IntenseCard _card;
        private ImageView _imageView;
        private TitleXSTextField _textfield;
        #endregion

        #region VacancyContentItem

        private VacancyContentItem _vacancyContentItem;

        public VacancyContentItem VacancyContentItem
        {
            get { return _vacancyContentItem; }
            set
            {
                // The value must be non-null, because its ImageUrl and Description are read
                // immediately to refresh the image and caption.
                _vacancyContentItem = value;
                _imageView.ImageUrl = _vacancyContentItem.ImageUrl;
                _textfield.Text = _vacancyContentItem.Description;
            }
        }

        #endregion

        #region Constructor

        public VacanciesDetailContentImageViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
        {
            _container = view.FindViewById<Container>(Resource.Id.vacanciesDetailContentImageViewHolder_container);
            _card = view.FindViewById<IntenseCard>(Resource.Id.vacanciesDetailContentImageViewHolder_intenseCard);
            _imageView = view.FindViewById<ImageView>(Resource.Id.vacanciesDetailContentImageViewHolder_imageView);
            _textfield = view.FindViewById<TitleXSTextField>(
                Resource.Id.vacanciesDetailContentImageViewHolder_titleXSTextField);

            SetStyling();
            SetBehaviour();
        }

        #endregion

        #region Private Methods

        private void SetStyling()
        {
            _imageView.SetScaleType(Android.Widget.ImageView.ScaleType.CenterCrop);
            // Bottom padding equals the card's hard shadow height, so the container leaves room
            // below the card for its shadow.
            _container.PaddingBottom = _card.HardShadowHeight;
        }

        private void SetBehaviour()
        {
            _textfield.MaxLines = 3;
        }

        #endregion
    }
}
