using System;
using System.Collections.Generic;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using MeltaVo.Core.Code.Go.Common;
using MileFen.Droid.Source.Molecules.ListViews;
using MileFen.Droid.Source.Molecules.MultiLineInputFields;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace MeltaVo.Droid.Code.GoSignup.Tabs
{
    /// <summary>
    /// List adapter for work experiences; each row gets the whole list plus the commands for text
    /// changes, focus changes and scrolling.
    /// </summary>
    public class WorkExperienceListViewAdapter : ListViewAdapter
    {
        #region - Variables -

        /// <summary>
        /// Command that is called when input text has been changed
        /// </summary>
        readonly IMvxAsyncCommand _inputChangedCommand;

        /// <summary>
        /// Command that is called when input fields focus change
        /// </summary>
        IMvxAsyncCommand<Tuple<bool, GoJobOption>> _multiLineInputFieldFocusChangedCommand;

        /// <summary>
        /// Command that is called when scrolling is needed
        /// </summary>
        readonly IMvxAsyncCommand _scrollToBottom;

        List<GoExperience> _experiences;

        #endregion

        #region - Properties -

        /// <summary>
        /// The work experiences shown in the list
        /// </summary>
        public List<GoExperience> Experiences
        {
            get => _experiences;
            set
            {
                _experiences = value;

                // Assigning null stores it but skips the refresh, so the list keeps showing the
                // old rows until a non-null list arrives.
                if (_experiences != null)
                    NotifyDataSetChanged();
            }
        }

        #endregion

        #region - Life cycle -

        /// <summary>
        /// Default constructor
        /// </summary>
        public WorkExperienceListViewAdapter(IMvxAndroidBindingContext bindingContext, IMvxAsyncCommand inputChangedCommand, IMvxAsyncCommand<Tuple<bool, GoJobOption>> multiLineInputFieldFocusChangedCommand, IMvxAsyncCommand scrollToBottom) : base(bindingContext)
        {
            _inputChangedCommand = inputChangedCommand;
            _multiLineInputFieldFocusChangedCommand = multiLineInputFieldFocusChangedCommand;
            _scrollToBottom = scrollToBottom;
        }

        #endregion

        #region - Recycling Helpers -

        /// <summary>
        /// Creation of a ViewHolder for the specified ViewType (or TemplateId) - normally
        /// there's no need to override this because you can add all holder management
        /// to a re-usablee ViewHolder - but sometimes in multi-item lists it is needed.
        /// </summary>
        /// <param name="parent">Parent.</param>
        /// <param name="viewType">View type.</param>
        /// <returns>.</returns>
        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each row gets its own binding context built on the parent's context and the shared
            // inflater holder.
            var mvxContext = new MvxAndroidBindingContext(parent.Context, this.BindingContext.LayoutInflaterHolder);

            var itemView = mvxContext.BindingInflate(Resource.Layout.item_work_experience, parent, false);
            // Every row is created with the same three commands, so all rows report to the same
            // handlers.
            var vh = new WorkExperienceViewHolder(itemView, mvxContext, _inputChangedCommand, _multiLineInputFieldFocusChangedCommand, _scrollToBottom)
            {
                Id = Resource.Layout.item_work_experience
            };

            return vh;
        }

        /// <summary>
        /// Binding of a view that has just been created by our adapter.
        /// If you override this method then you have to make a call to `base.OnBindViewHolder` as `MvxAdapter` requires this to do it's own internal setup.
        /// </summary>
        /// <remarks>
        /// ViewHolder.Click is automatically handled internally here in `MvxAdapter`
        /// This means that we:
        /// - Check if the IMvxView.DataContext is an IMvxClickItem and if so - automatically bind ViewHolder.Click to call IMvxClickItem.Click
        /// - If the DataContext is not IMvxClickItem then nothing happens here - ViewHolders's Click is then just not bound
        /// </remarks>
        /// <param name="holder"></param>
        /// <param name="position"></param>
        public override void OnBindViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int position)
        {
            // Must run first; the base adapter sets the row's data context and click binding here.
            base.OnBindViewHolder(holder, position);

            if (holder is WorkExperienceViewHolder viewHolder)
            {
                viewHolder.Experiences = Experiences;
                // Marks only the final position, e.g. with 3 items only position 2 is the last
                // item.
                viewHolder.IsLastItem = position == ItemCount - 1;
            }
        }

        #endregion
    }
}
