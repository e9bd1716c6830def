/*
 * Turns a span of text into a link that runs an MvvmCross async command when tapped. It is drawn
 * in the link colour but without underline.
 */
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using MvvmCross.Commands;
using MeltaVo.Core.Utils;

namespace MeltaVo.Droid.Source.Base.Droid.TextStyle
{
    public class MvxClickableTextSpan : ClickableSpan
    {
        IMvxAsyncCommand Command;
        public MvxClickableTextSpan(IMvxAsyncCommand command)
        {
            Command = command;
        }

        public override void OnClick(View widget)
        {

            // The task is discarded, so the click handler returns without waiting for the command
            // to finish.
            _ = Command.ExecuteAsync();
        }
        
        public override void UpdateDrawState(TextPaint ds)
        {
            base.UpdateDrawState(ds);
            ds.UnderlineText = false;
        }
    }
}
