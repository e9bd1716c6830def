/*
 * Feeds a navigation list made of a header row followed by categories, each followed by its own
 * items. Setting CategoryItems flattens the categories and their items into one list and records
 * the row of each category. Later lookups read those two lists, shifted by one for the header. Row
 * 0 shows either the registered user's photo and name or a guest panel, chosen by
 * HasRegisteredUser. View holders report taps back through the adapter, which raises
 * SimpleItemClicked, CategoryItemClicked or HeaderItemClicked for whoever subscribes.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MeltaVo.Core.SubViewModels.Navigation.Model;
using MeltaVo.Droid.Source.Controls;
using MeltaVo.Droid.Source.Extensions;
using MeltaVo.Droid.Source.Utilities;

namespace MeltaVo.Droid.Source.Fragments.Navigation
{
    public class NavigationCategorizedAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Adapter rows that hold a category, rebuilt together with the flattened list whenever
        /// CategoryItems is set.
        /// </summary>
        private List<int> mCategoryPositionsHolder;
        /// <summary>
        /// Categories and their items in display order; flattened index i is shown at adapter row i
        /// + 1.
        /// </summary>
        private List<object> mFlattenedSource;

        private bool mHasRegisteredUser;
        private AnonymousHeaderInfo mAnonymousDetails;
        
        private readonly Context mContext;
        private readonly LayoutInflater mLayoutInflater;

        /// <summary>
        /// View type of the guest header row, kept apart from the registered header so holders of
        /// one layout are never bound as the other.
        /// </summary>
        private const int AnonymousHeaderViewType = ~(int)NavigationViewTypes.Personalisation;

        private List<NavigationCategoryItem> mCategoryItems = new List<NavigationCategoryItem>();
        private PersonalisationDetails mPersonalisationDetails;

        public NavigationCategorizedAdapter(Context context)
        {
            mContext = context;
            mLayoutInflater = LayoutInflater.From(context);
        }

        public List<NavigationCategoryItem> CategoryItems
        {
            get => mCategoryItems;
            set
            {
                mCategoryItems = value;
                // Both lookup lists must be rebuilt before NotifyDataSetChanged, because the
                // RecyclerView then calls ItemCount and GetItemViewType, which read them; a null
                // value leaves both lists empty and shows only the header row.
                UpdateCategoryPositions();
                UpdateFlattenedSourceHolder();
                NotifyDataSetChanged();
            }
        }

        public PersonalisationDetails PersonalistionDetails
        {
            get => mPersonalisationDetails;
            set
            {
                mPersonalisationDetails = value;
                // Only row 0 shows these details, so only it is rebound; this is valid even with
                // no categories, since ItemCount never drops below 1.
                NotifyItemChanged(0);
            }
        }

        /// <summary>
        /// Row 0 reports a different view type for registered and guest users, so this change
        /// swaps between the registered and guest layouts.
        /// </summary>
        public bool HasRegisteredUser
        {
            get => mHasRegisteredUser;
            set
            {
                mHasRegisteredUser = value;
                // Rebinding row 0 makes the RecyclerView ask for its view type again, which picks
                // the other layout.
                NotifyItemChanged(0);
            }
        }
        
        public AnonymousHeaderInfo AnonHeaderInfo
        {
            get => mAnonymousDetails;
            set
            {
                // Rebinds row 0 so the guest panel picks up the new texts and commands.
                mAnonymousDetails = value;
                NotifyItemChanged(0);
            }
        }

        /// <summary>
        /// Computes the adapter row of each category: the header takes row 0, then each category
        /// takes one row plus one row per item. For categories with 2 and 3 items the rows are 1
        /// and 4, with their items on rows 2-3 and 5-7. A null Items list counts as zero.
        /// </summary>
        private void UpdateCategoryPositions()
        {
            var result = new List<int>();
            if (mCategoryItems != null)
            {
                var currentPosition = 1;
                foreach (var mCategoryItem in mCategoryItems)
                {
                    result.Add(currentPosition);
                    currentPosition = currentPosition + 1 + (mCategoryItem.Items != null ? mCategoryItem.Items.Count : 0);
                }
            }
            
            mCategoryPositionsHolder = result;
        }
        
        /// <summary>
        /// Walks the categories in the same order as UpdateCategoryPositions, so each recorded
        /// category row minus one indexes that category in this list.
        /// </summary>
        private void UpdateFlattenedSourceHolder()
        {
            var result = new List<object>();
            if (mCategoryItems != null)
            {
                foreach (var mCategoryItem in mCategoryItems)
                {
                    result.Add(mCategoryItem);
                    if (mCategoryItem.Items != null)
                    {
                        result.AddRange(mCategoryItem.Items);
                    }
                }
            }
            
            mFlattenedSource = result;
        }
        
        /// <summary>
        /// One extra row for the header; before CategoryItems is first set only the header is
        /// shown. With the 2- and 3-item example the count is 1 + 7 = 8.
        /// </summary>
        public override int ItemCount => mFlattenedSource == null ? 1 : (mFlattenedSource.Count + 1);

        public override int GetItemViewType(int position)
        {
            if (position == 0)
            {
                return HasRegisteredUser ? (int)NavigationViewTypes.Personalisation : AnonymousHeaderViewType;
            }

            // Rows past the header are categories if their row was recorded, otherwise plain
            // items.
            return IsCategory(position) ? (int)NavigationViewTypes.Category : (int)NavigationViewTypes.Simple;
        }

        public bool IsCategory(int position)
        {
            // A linear scan of the recorded rows. This list is null before CategoryItems is first
            // set, but ItemCount is then 1 and row 0 is answered without reaching here.
            return mCategoryPositionsHolder.Contains(position);
        }

        /// <summary>
        /// Maps each view type to a layout and holder: the registered header, the guest header,
        /// Category, and anything else to the plain item layout. Category holders report the tapped
        /// AdapterPosition to OnCategoryItemClicked.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Row 0 gets one of two layouts depending on its view type.
            if (viewType == (int)NavigationViewTypes.Personalisation || viewType == AnonymousHeaderViewType)
            {
                if (viewType == (int)NavigationViewTypes.Personalisation)
                {
                    var personalisationView = mLayoutInflater.Inflate(Resource.Layout.navigation_personalisation_item, parent, false);
                    return new NavigationPersonalisationItemViewHolder(personalisationView);
                }
                else
                {
                    var anonymousView = mLayoutInflater.Inflate(Resource.Layout.navigation_anonymous_item, parent, false);
                    return new NavigationAnonymousItemViewHolder(anonymousView);
                }
            }

            if (viewType == (int)NavigationViewTypes.Category)
            {
                var categoryView = mLayoutInflater.Inflate(Resource.Layout.navigation_category_item, parent, false);
                return new NavigationCategoryViewHolder(categoryView, mContext, OnCategoryItemClicked);
            } 
            
            View view = null;

            view = mLayoutInflater.Inflate(Resource.Layout.navigation_item, parent, false);
            return new NavigationItemViewHolder(view, OnSimpleItemClicked, mContext);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (position == 0)
            {
                // Row 0 is bound by the same HasRegisteredUser flag that GetItemViewType reads, so
                // the holder here has the matching layout.
                if (HasRegisteredUser)
                {
                    BindPersonalisationItem(holder,PersonalistionDetails);
                }
                else
                {
                    BindAnonymousHeader(holder);
                }
                
            }
            else if (IsCategory(position))
            {
                var item = this.GetItemFromFlattedSource<NavigationCategoryItem>(position);
                // Profile categories are bound with a hidden title and the normal background.
                var isProfile = item.Category == NavigationCategory.Profile;
                BindCategoryItem(holder, item, position,isProfile);
            }
            else
            {
                var item = this.GetItemFromFlattedSource<NavigationSimpleItem>(position);
                BindSimpleItem(holder, item, position);
            }
        }

        protected virtual void BindPersonalisationItem(RecyclerView.ViewHolder holder, PersonalisationDetails personalisationDetails)
        {
            // Relies on row 0 having the personalisation view type whenever HasRegisteredUser is
            // true; any other holder would make this null.
            var personalisationHolder = holder as NavigationPersonalisationItemViewHolder;

            personalisationHolder.NameTextView.Text = personalisationDetails.Name;

            if (personalisationDetails.HasPhoto)
            {
                // The photo bytes are decoded with a requested size of 350 by 350; if decoding
                // yields null, the image view keeps what it showed before.
                var imageBitmap = ImageUtilities.DecodeByteArray(personalisationDetails.PhotoImageSource, 350, 350);

                if (imageBitmap != null)
                {
                    personalisationHolder.PhotoImageView.SetImageBitmap(imageBitmap);
                    // The raw bytes are kept on the view alongside the decoded bitmap.
                    personalisationHolder.PhotoImageView.ImageBytes = personalisationDetails.PhotoImageSource;
                }
            }
        }

        protected virtual void BindAnonymousHeader(RecyclerView.ViewHolder holder)
        {
            // With no AnonHeaderInfo nothing is bound, and the holder keeps whatever text it had.
            if (holder is NavigationAnonymousItemViewHolder anonymousHolder && AnonHeaderInfo != null)
            {
                anonymousHolder.TitleTextView.Text = AnonHeaderInfo.TitleText;
                anonymousHolder.BodyTextView.Text = AnonHeaderInfo.BodyText;
                anonymousHolder.CreateAccountButton.Text = AnonHeaderInfo.AccountButtonText;
                anonymousHolder.LoginButton.Text = AnonHeaderInfo.LoginButtonText;

                // Plain assignment replaces the actions from any earlier bind instead of adding to
                // them.
                anonymousHolder.AccountClickCommand = OnAccountButtonClicked;
                anonymousHolder.LoginClickCommand = OnLoginButtonClicked;

                anonymousHolder.CreateAccountButton.Visibility = AnonHeaderInfo.HideAccountButton ? ViewStates.Gone : ViewStates.Visible;
            }
        }

        private void OnAccountButtonClicked()
        {
            // The header event is raised before the command runs. AnonHeaderInfo is read at tap
            // time, so a header set after binding supplies its own commands.
            RaiseHeaderItemClicked();
            AnonHeaderInfo.AccountButtonCommand?.Execute(null);
        }
        
        private void OnLoginButtonClicked()
        {
            RaiseHeaderItemClicked();
            AnonHeaderInfo.LoginButtonCommand?.Execute(null);
        }

        protected virtual void BindCategoryItem(RecyclerView.ViewHolder holder, NavigationCategoryItem categoryItem, int position, bool isProfile)
        {
            var categoryHolder = holder as NavigationCategoryViewHolder;

            categoryHolder.CategoryTitleView.Text = categoryItem.Name;
            // Non-profile categories get the secondary theme background; the setter repaints the
            // wrapper on each bind.
            categoryHolder.DifferentBackgroundColor = !isProfile;
            if (isProfile)
            {
                categoryHolder.CategoryTitleView.Visibility = ViewStates.Gone;
            }
            else
            {
                categoryHolder.CategoryTitleView.Visibility = ViewStates.Visible;
            }
        }

        protected virtual void BindSimpleItem(RecyclerView.ViewHolder holder, NavigationSimpleItem simpleItem, int position)
        {
            var itemHolder = holder as NavigationItemViewHolder;

            itemHolder.DifferentBackgroundColor = !simpleItem.IsDifferentBackground;
            
            itemHolder.TitleTextView.Text = simpleItem.Name;
            itemHolder.IconImageView.SetDrawableByName(mContext,simpleItem.IconName);
        }

        private T GetItemFromFlattedSource<T>(int position) where T : NavigationItem
        {
            // Adapter rows are one ahead of the flattened list because of the header, so row 5
            // reads index 4; row 0 is left unshifted.
            var pos = position > 0 ? position - 1 : position;
            // Rows past the end give null instead of throwing; the cast below still throws if the
            // row holds the other item type.
            if (mFlattenedSource == null || (mFlattenedSource.Count < pos + 1))
            {
                return null;
            }

            return (T) mFlattenedSource[pos];
        }

        public event EventHandler<SimpleNavigationItemClickEventArgs> SimpleItemClicked;
        
        private void OnSimpleItemClicked(int position)
        {
            // The item is looked up only when a listener is attached.
            if (SimpleItemClicked != null) 
            {
                var navigationItem = this.GetItemFromFlattedSource<NavigationSimpleItem>(position);
                SimpleItemClicked(this, new SimpleNavigationItemClickEventArgs(position, navigationItem));
            }
        }

        public event EventHandler<CategoryNavigationItemClickEventArgs> CategoryItemClicked;

        private void OnCategoryItemClicked(int position)
        {
            if (CategoryItemClicked != null)
            {
                var navigationItem = this.GetItemFromFlattedSource<NavigationCategoryItem>(position);
                CategoryItemClicked(this, new CategoryNavigationItemClickEventArgs(position, navigationItem));
            }
        }

        public event EventHandler HeaderItemClicked;
        private void RaiseHeaderItemClicked()
        {
            HeaderItemClicked?.Invoke(this, new EventArgs());
        }
    }

    public class NavigationCategoryViewHolder : RecyclerView.ViewHolder
    {
        private Context mContext;
        private LinearLayout viewWrapper;
        private View lineView;
        /// <summary>
        /// Stores the context for the color lookups, finds the title and wrapper views, and
        /// forwards taps with the holder's current adapter position.
        /// </summary>
        public    NavigationCategoryViewHolder(View view, Context context, Action<int> clickListener) : base(view)
        {
            mContext = context;
            CategoryTitleView = view.FindViewById<TextView>(Resource.Id.navigation_category_title);
            WrapperLinearLayout = view.FindViewById<LinearLayout>(Resource.Id.navigation_category_item_wrapper);
            viewWrapper = view.FindViewById<LinearLayout>(Resource.Id.navigation_category_item_view_wrapper);
            
            ItemView.Click += (sender, e) =>
            {
                // NoPosition means the holder is no longer tied to a row, for example while it is
                // being removed, so the tap is dropped.
                if (AdapterPosition != RecyclerView.NoPosition)
                {
                    clickListener(AdapterPosition);
                }
            };
            
            // The flag is still false at this point, so construction applies the normal navigation
            // background; BindCategoryItem sets the real value later.
            if (this.DifferentBackgroundColor)
            {
                HandleDifferentColor();
            }
            else
            {
                HandleNormalColor();
            }
        }

        private void HandleDifferentColor()
        {
            // Reads colorSecondary from the theme of the stored context.
            var colorSecondary = ThemeUtilities.ObtainThemeColor(mContext, Resource.Attribute.colorSecondary);
            viewWrapper.SetBackgroundColor(colorSecondary);
        }
        
        private void HandleNormalColor()
        {
            var color = new Color(AndroidX.Core.Content.ContextCompat.GetColor(mContext, Resource.Color.navigationBackground));
            viewWrapper.SetBackgroundColor(color);
        }

        private bool differentBackgroundColor = false;
        /// <summary>
        /// Repaints the wrapper on every set, even when the value is unchanged.
        /// </summary>
        public bool DifferentBackgroundColor
        {
            get => differentBackgroundColor;
            set
            {
                differentBackgroundColor = value;
                if (value)
                {
                   HandleDifferentColor();
                }
                else
                {
                    HandleNormalColor();
                }
            }
        }

        public LinearLayout WrapperLinearLayout { get; private set; }

        public TextView CategoryTitleView { get; private set; }
    }

    public class NavigationPersonalisationItemViewHolder : RecyclerView.ViewHolder
    {
        public NavigationPersonalisationItemViewHolder(View view) : base(view)
        {
            PhotoImageView = view.FindViewById<CircularImageView>(Resource.Id.navigation_item_photo);
            NameTextView = view.FindViewById<TextView>(Resource.Id.navigation_item_name);
        }

        public CircularImageView PhotoImageView { get; private set; }

        public TextView NameTextView { get; private set; }
    }

    public abstract class BaseNavigationClickEventArgs : EventArgs
    {
        protected BaseNavigationClickEventArgs(int position)
        {
            this.Position = position;
        }

        /// <summary>
        /// Adapter position including the header row, so it is one more than the item's index in
        /// the flattened list.
        /// </summary>
        public int Position { get; private set; }
    }

    public class SimpleNavigationItemClickEventArgs : BaseNavigationClickEventArgs
    {
        public SimpleNavigationItemClickEventArgs(int position, NavigationSimpleItem item) : base(position)
        {
            this.NavigationItem = item;
        }

        public NavigationSimpleItem NavigationItem { get; private set; }
    }

    public class CategoryNavigationItemClickEventArgs : BaseNavigationClickEventArgs
    {
        public CategoryNavigationItemClickEventArgs(int position, NavigationCategoryItem item) : base(position)
        {
            this.CategoryItem = item;
        }

        public NavigationCategoryItem CategoryItem { get; private set; }
    }
}
