/*
 * Binds a RemoveConfirmedView in two ways. One binding runs a bound async command when the view
 * raises OnRemovalConfirmed. The other keeps ConfirmText in sync in both directions: it fires
 * value changes on OnConfirmTextChanged and writes source strings back. Both bindings reach the
 * view through the View property of a shared abstract base.
 */
using System;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.Target;
using MeltaVo.Droid.Source.Controls.RemoveConfirmed;
using MvvmCross.Binding;

namespace MeltaVo.Droid.Source.Controls.Mvx.RemoveConfirmed
{
	public abstract class MvxRemoveConfirmedBinding : MvxAndroidTargetBinding
	{
		protected MvxRemoveConfirmedBinding(RemoveConfirmedView view) : base(view)
		{
		}
		protected RemoveConfirmedView View => (RemoveConfirmedView) Target;
	}

	public class MvxRemoveConfirmedCommandBinding : MvxRemoveConfirmedBinding
	{
		private IMvxAsyncCommand mConfirmedCommand;

		public MvxRemoveConfirmedCommandBinding(RemoveConfirmedView view) : base(view)
		{
			View.OnRemovalConfirmed += OnRemovalConfirmed;
		}

		/// <summary>
		/// The command is checked and then run with a null parameter. Its task is not awaited, so
		/// the handler returns at once.
		/// </summary>
		private void OnRemovalConfirmed(object sender, EventArgs e)
		{
			if (mConfirmedCommand == null)
			{
				return;
			}

			if (!mConfirmedCommand.CanExecute(null))
			{
				return;
			}

			// This can be awaited
			// ReSharper disable once UnusedVariable
			var task = mConfirmedCommand.ExecuteAsync(null);
		}

		public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;
		
		public override Type TargetValueType => typeof(IMvxAsyncCommand);

		protected override void SetValueImpl(object target, object value)
		{
			mConfirmedCommand = value as IMvxAsyncCommand;
		}
		
		protected override void Dispose(bool isDisposing)
		{
			if (isDisposing)
			{
				View.OnRemovalConfirmed -= OnRemovalConfirmed;
			}

			base.Dispose(isDisposing);
		}
	}

	public class MvxRemoveConfirmedConfirmTextBinding : MvxRemoveConfirmedBinding
	{
		public MvxRemoveConfirmedConfirmTextBinding(RemoveConfirmedView view) : base(view)
		{
			// The field initializer sets string.Empty first. This line then replaces it with the
			// view's current text before the handler is attached.
			mConfirmTitle = View.ConfirmText;
			View.OnConfirmTextChanged += OnConfirmTextChanged;
		}
		
		private string mConfirmTitle = string.Empty;

		/// <summary>
		/// The new text is taken from the event args rather than read again from the view.
		/// </summary>
		private void OnConfirmTextChanged(object sender, ConfirmTextChangedEventArgs args)
		{
			mConfirmTitle = args.NewConfirmText;
			FireValueChanged(args.NewConfirmText);
		}
		
		/// <summary>
		/// A null target or null value leaves ConfirmText as it is, and a non-string value throws
		/// on the cast.
		/// </summary>
		protected override void SetValueImpl(object target, object value)
		{
			if (target == null)
			{
				return;
			}

			var textValue = (string)value;
			var removalView = (RemoveConfirmedView)target;

			if (textValue != null)
			{
				removalView.ConfirmText = textValue;
			}
		}

		public override Type TargetValueType => typeof(string);
		
		public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;
		
		protected override void Dispose(bool isDisposing)
		{
			if (isDisposing)
			{
				View.OnConfirmTextChanged -= OnConfirmTextChanged;
			}

			base.Dispose(isDisposing);
		}
	}
}
