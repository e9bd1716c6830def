/*
 * Shows one document type option as a card with a radio button and an image, bound to an
 * IdentificationDocumentTypeState. IsChecked switches the card between the state's selected and
 * unselected background colors. DocumentType resizes the image for that type. A tap on the row or
 * on the radio button runs the click command from the adapter with this row's state.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Core.Colors;
using MileFen.Droid.Source.Atoms.ImageViews;
using MileFen.Droid.Source.Molecules.Cards;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.ListViews;
using MileFen.Droid.Source.Molecules.Selectors;
using MeltaVo.Core.Code.Onboarding.Online.Common;

namespace MeltaVo.Droid.Code.Onboarding.Online.IDFlow.DocumentVerification.Tabs.DocumentTypeSelection
{
    public class DocumentTypeSelectionViewHolder : ListViewViewHolder
    {
        private Card _card;
        private RadioButtonSelector _radioButtonSelector;
        private MileFen.Droid.Source.Atoms.ImageViews.ImageView _imageView;

        private IdentificationDocumentType _documentType;
        public IdentificationDocumentType DocumentType
        {
            get { return _documentType; }
            set
            {
                _documentType = value;
                // Every assignment, including from the binding, resizes the image for the new
                // type.
                UpdateImageViewSizeForDocumentType(DocumentType);
            }
        }

        private bool _isChecked;
        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                _isChecked = value;
                if(this._card != null)
                {
                    // The colors are static values on IdentificationDocumentTypeState, cast to
                    // RgnColor; until the card is found, only the field changes.
                    this._card.BackgroundColor = (RgnColor)(IsChecked ? IdentificationDocumentTypeState.SelectedBackgroundColor : IdentificationDocumentTypeState.UnselectedBackgroundColor);
                }
            }
        }

        public IMvxAsyncCommand<IdentificationDocumentTypeState> IdentificationDocumentTypeClickCommand;

        #region Constructors

        public DocumentTypeSelectionViewHolder(View view, IMvxAndroidBindingContext context, IMvxAsyncCommand<IdentificationDocumentTypeState> identificationDocumentTypeClickCommand) : base(view, context)
        {
            this.IdentificationDocumentTypeClickCommand = identificationDocumentTypeClickCommand;

            this._card = view.FindViewById<Card>(Resource.Id.card);
            // Clipping is turned off so child views that reach past the card's bounds or padding
            // are not cut off.
            this._card.SetClipChildren(false);
            this._card.SetClipToPadding(false);
            this._radioButtonSelector = view.FindViewById<RadioButtonSelector>(Resource.Id.radio_button_selector);
            this._imageView = view.FindViewById<MileFen.Droid.Source.Atoms.ImageViews.ImageView>(Resource.Id.image);

            // DelayBind holds these bindings until a data context is assigned. SetBehaviour is
            // wired in the same step.
            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<DocumentTypeSelectionViewHolder, IdentificationDocumentTypeState>();

                // Binds the holder's own properties, so their setters update the card color and
                // image size.
                set.Bind(this).For(v => v.IsChecked).To(vm => vm.IsChecked);
                set.Bind(this).For(v => v.DocumentType).To(vm => vm.DocumentType);

                set.Apply();

                this.SetStyling();
                this.SetBehaviour();
            });
        }

        #endregion

        #region Overrides

        protected override async void OnItemViewClick(object sender, EventArgs e)
        {
            // The base handling runs before the selection command is awaited.
            base.OnItemViewClick(sender, e);

            await this.ExecuteCardClickedCommand();
        }

        #endregion

        #region SetOptions

        private void SetStyling()
        {
        }

        private void SetBehaviour()
        {
            // The radio button uses the same method as a row tap, so both paths pass the same
            // state to the command.
            this._radioButtonSelector.ClickCommand = new MvxAsyncCommand(this.ExecuteCardClickedCommand);
        }

        #endregion

        #region Navigation

        private async Task ExecuteCardClickedCommand()
        {
            // The data context is passed as IdentificationDocumentTypeState; if it is some other
            // type, the command receives null.
            await this.IdentificationDocumentTypeClickCommand?.ExecuteAsync(this.DataContext as IdentificationDocumentTypeState);
        }

        private void UpdateImageViewSizeForDocumentType(IdentificationDocumentType identificationDocumentType)
        {
            if(this._imageView == null)
            {
                return;
            }

            // Width is 108 dp converted to pixels and truncated, for example 216 px at density 2.0
            // or 162 px at 1.5.
            var width = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 108, this._imageView.Context.Resources.DisplayMetrics);

            switch(identificationDocumentType)
            {
                case IdentificationDocumentType.IdentityCard:
                {
                    // Identity cards get a 150 dp tall image, which is 300 px at density 2.0.
                    var height = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 150, this._imageView.Context.Resources.DisplayMetrics);

                    this._imageView.LayoutParameters = new LinearLayout.LayoutParams(width, height);

                    break;
                }

                case IdentificationDocumentType.Passport:
                {
                    // Passports get a shorter 70 dp image, which is 140 px at density 2.0.
                    var height = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 70, this._imageView.Context.Resources.DisplayMetrics);

                    this._imageView.LayoutParameters = new LinearLayout.LayoutParams(width, height);

                    break;
                }

                // Any other type leaves the image's current layout parameters unchanged.
                default:
                    break;
            }
        }

        #endregion
    }
}
