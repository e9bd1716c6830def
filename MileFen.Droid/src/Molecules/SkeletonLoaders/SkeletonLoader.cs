/*
 * A single rounded grey block used as a loading placeholder. IsLoading switches it between Visible
 * and Gone, and it starts hidden once built.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using MileFen.Core.Definitions.Molecules.SkeletonLoaders;
using MileFen.Core.Resources.Styles.SkeletonLoaders;
using MileFen.Droid.Source.Molecules.Containers;

namespace MileFen.Droid.Source.Molecules.SkeletonLoaders
{
    /// <summary>
    /// A grey placeholder block that is visible only while IsLoading.
    /// </summary>
    public class SkeletonLoader : Container, ISkeletonLoader
    {
        private bool _isLoading;

        public SkeletonLoader(Context context) : base(context) { }
        protected SkeletonLoader(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public SkeletonLoader(Context context, IAttributeSet attributes) : base(context, attributes) { }

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                // Gone rather than Invisible, so a hidden block gives its space back to the
                // layout.
                Visibility = value ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        public override void ApplyStyle()
        {
            base.ApplyStyle();
            // The colour and corner radius are set again each time ApplyStyle runs, so they
            // replace any value assigned before.
            BackgroundColor = MileFen.Core.Resources.OpcoColors.SolneriaColors.UIGrey10;
            CornerRadius = 4;
        }

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            // Starts hidden; the owner turns it on by setting IsLoading.
            IsLoading = false;
        }
    }
}
