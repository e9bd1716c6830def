/*
 * A custom Android view for a header's text field, whose only own logic is choosing colors.
 * ApplyStyle copies background and text color from one of two shared style sets, chosen by the
 * IsAlternative flag. The four constructors only pass their arguments to BaseHeaderContent.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using MileFen.Core.Resources.Styles.HeaderContents;

namespace MileFen.Droid.Source.Molecules.HeaderContents
{
    /// <summary>
    /// Register binds the class to this Java name, so Android layouts and the Java side can create
    /// it under that name.
    /// </summary>
    [Register("milefen.droid.source.molecules.headercontents.HeaderContentTextField")]
    public class HeaderContentTextField : BaseHeaderContent
    {
        public HeaderContentTextField(Context context) : base(context)
        {
        }

        /// <summary>
        /// Called by the Xamarin runtime when it wraps a Java instance that already exists.
        /// </summary>
        public HeaderContentTextField(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle)
        {
        }

        public HeaderContentTextField(Context context, IAttributeSet attributes)
            : base(context, attributes)
        {
        }

        public HeaderContentTextField(Context context, IAttributeSet attributes, int defStyle)
            : base(context, attributes, defStyle)
        {
        }

        /// <summary>
        /// When IsAlternative is false the regular text field style is used, otherwise the
        /// alternative one; both colors always come from the same style set.
        /// </summary>
        public override void ApplyStyle()
        {
            if (!IsAlternative)
            {
                BackgroundColor = HeaderContentStyles.HeaderContentTextFieldStyle.BackgroundColor;
                TextColor = HeaderContentStyles.HeaderContentTextFieldStyle.TextColor;
            }
            else
            {
                BackgroundColor = HeaderContentStyles.HeaderContentTextFieldAlternativeStyle.BackgroundColor;
                TextColor = HeaderContentStyles.HeaderContentTextFieldAlternativeStyle.TextColor;
            }
        }
    }
}
