/*
 * Lays out a what's-new modal vertically: a close button, then a carousel that takes the remaining
 * height, then a dot indicator. Setting Items builds a fresh adapter, gives the list to the
 * carousel and gives its count to the indicator. The nested adapter builds each card in code and
 * fills its views, found by fixed ids, from the item. CurrentIndex keeps carousel and indicator on
 * the same card, and a change reported by the indicator flows back through it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Core.Definitions.Molecules.Carousels;
using MileFen.Core.Definitions.Molecules.DotIndicator;
using MileFen.Core.Definitions.Molecules.ModalViews;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Extentions;
using MileFen.Droid.Source.Molecules.Buttons.DefaultButtons;
using MileFen.Droid.Source.Molecules.Cards;
using MileFen.Droid.Source.Molecules.Carousels;
using MileFen.Droid.Source.Molecules.DotIndicators;
using ImageButton = MileFen.Droid.Source.Molecules.Buttons.ImageButtons.ImageButton;
using ImageView = MileFen.Droid.Source.Atoms.ImageViews.ImageView;

namespace MileFen.Droid.Source.Molecules.ModalViews.WhatsNew
{
    /// <summary>
    /// The what's-new modal: a close button, a carousel with one card per item (image, kicker,
    /// title, body, button) and a dot indicator of the current card.
    /// </summary>
    public class WhatsNewModalView : LinearLayout, IWhatsNewModalView
    {
        private Carousel _carousel;
        private DotIndicator _dotIndicator;
        private ImageButton _closeButton;
        private IEnumerable<IWhatsNewItem> _items;
        /// <summary>
        /// Last index set through CurrentIndex, whether by a caller or by the indicator.
        /// </summary>
        private int _currentIndex;
        private System.Drawing.Color _cardBackgroundColor = System.Drawing.Color.White;

        public WhatsNewModalView(Context context) : base(context) { Initialize(); }
        protected WhatsNewModalView(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { Initialize(); }
        public WhatsNewModalView(Context context, IAttributeSet attributes) : base(context, attributes) { Initialize(); }

        public ICarousel Carousel => _carousel;
        public IDotIndicator DotIndicator => _dotIndicator;
        public IImageButton CloseButton => _closeButton;

        public IMvxAndroidBindingContext BindingContext { get; set; }

        public ICommand ButtonCloseClickedCommand { get; set; }

        private Android.Graphics.Color _backgroundColor;
        public Android.Graphics.Color BackgroundColor
        {
            get => _backgroundColor;
            set { _backgroundColor = value; SetBackgroundColor(value); }
        }

        public IEnumerable<IWhatsNewItem> Items
        {
            get => _items;
            set
            {
                _items = value;
                // A new adapter is made on every assignment, using BindingContext if set or else
                // one on the current activity. BindingContext must therefore be set before Items
                // to be used.
                _carousel.Adapter = new WhatsNewItemAdapter(BindingContext ?? ListViews.ListViewAdapter.CreateCurrentBindingContext(), this);
                _carousel.Items = value?.ToList();
                // A null list gives the carousel no items and the indicator a count of zero.
                // Count() enumerates the source again, separately from ToList.
                _dotIndicator.ItemCount = value?.Count() ?? 0;
            }
        }

        public int ItemCount
        {
            // Reads and writes only the indicator's count; the carousel's items stay as they are.
            get => _dotIndicator.ItemCount;
            set => _dotIndicator.ItemCount = value;
        }

        public int CurrentIndex
        {
            get => _currentIndex;
            set
            {
                _currentIndex = value;
                _carousel.CurrentIndex = value;
                _dotIndicator.CurrentIndex = value;
            }
        }

        public System.Drawing.Color CardBackgroundColor
        {
            get => _cardBackgroundColor;
            set
            {
                _cardBackgroundColor = value;
                // Rebinding every card applies the new colour, because OnBindViewHolder reads it;
                // with no adapter yet, it is picked up when Items is set.
                _carousel.Adapter?.NotifyDataSetChanged();
            }
        }

        private void Initialize()
        {
            Orientation = Orientation.Vertical;
            _closeButton = new ImageButton(Context) { ImageResource = "basic_close" };
            _closeButton.Click += (s, e) =>
            {
                // The command runs only when it is set and CanExecute(null) returns true.
                if (ButtonCloseClickedCommand?.CanExecute(null) == true) ButtonCloseClickedCommand.Execute(null);
            };
            // Height 0 with weight 1 makes the carousel fill what the close button and indicator
            // leave.
            _carousel = new Carousel(Context) { LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 0, 1) };
            _dotIndicator = new DotIndicator(Context);
            _dotIndicator.CurrentIndexChanged += (s, index) => CurrentIndex = index;
            AddView(_closeButton);
            AddView(_carousel);
            AddView(_dotIndicator);
        }

        /// <summary>
        /// Builds the card of a what's-new item in code and fills it from the item.
        /// </summary>
        private class WhatsNewItemAdapter : CarouselAdapter
        {
            private readonly WhatsNewModalView _modalView;

            public WhatsNewItemAdapter(IMvxAndroidBindingContext bindingContext, WhatsNewModalView modalView) : base(bindingContext)
            {
                _modalView = modalView;
            }

            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                var context = parent.Context;
                var card = new Card(context) { LayoutParameters = new RecyclerView.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent) };
                // Ids 1 to 5 are local to each card and are how OnBindViewHolder finds the image,
                // kicker, title, body and button, so both places must agree.
                card.AddView(new ImageView(context) { Id = 1 });
                card.AddView(new BodySTextField(context) { Id = 2 });
                card.AddView(new TitleSTextField(context) { Id = 3 });
                card.AddView(new BodyMTextField(context) { Id = 4 });
                card.AddView(new PrimaryLargeDefaultButton(context) { Id = 5 });
                // Each card gets its own binding context that shares the adapter's inflater
                // holder.
                return new WhatsNewItemViewHolder(card, new MvxAndroidBindingContext(context, BindingContext?.LayoutInflaterHolder));
            }

            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                base.OnBindViewHolder(holder, position);
                // Holders of another type, and positions whose item is not an IWhatsNewItem, keep
                // only the base binding.
                if (!(holder is WhatsNewItemViewHolder viewHolder) || !(GetItem(position) is IWhatsNewItem item)) return;
                var card = (Card)viewHolder.ItemView;
                viewHolder.ImageSizeMode = item.ImageSizeMode;
                card.BackgroundColor = _modalView.CardBackgroundColor;
                var image = card.FindViewById<ImageView>(1);
                image.ImageBackgroundColor = item.ImageBackgroundColor;
                // A non-empty ImageResource takes precedence; ImageUrl is used only when it is
                // null or empty.
                if (!string.IsNullOrEmpty(item.ImageResource)) image.ImageResource = item.ImageResource;
                else image.ImageUrl = item.ImageUrl;
                card.FindViewById<BodySTextField>(2).Text = item.KickerText;
                card.FindViewById<TitleSTextField>(3).Text = item.TitleText;
                card.FindViewById<BodyMTextField>(4).Text = item.BodyText;
                var button = card.FindViewById<PrimaryLargeDefaultButton>(5);
                button.Text = item.ButtonText;
                button.IsHidden = string.IsNullOrEmpty(item.ButtonText);
                // The action is replaced on every bind, so a recycled card runs the command of the
                // item it now shows.
                button.ClickedAction = () => item.ButtonClickedCommand?.ExecuteAsync(item);
            }
        }
    }
}
