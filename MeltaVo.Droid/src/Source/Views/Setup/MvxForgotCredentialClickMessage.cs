/*
 * Messenger message that tells subscribers whether the forgot-credentials view should be shown;
 * the flag is set once in the constructor.
 */
using MvvmCross.Plugin.Messenger;

namespace MeltaVo.Droid.Source.Views.Setup
{
	public class MvxForgotCredentialClickMessage : MvxMessage
	{
		public MvxForgotCredentialClickMessage(object sender, bool enable) : base(sender)
		{
			ShowForgotCredentialsView = enable;
		}

		public bool ShowForgotCredentialsView
		{
			get;
			private set;
		}
	}
}
