/*
 * Defines the messenger messages that sub view models publish to report that they finished, went
 * back, exited or failed validation. Each message carries its sender, and every kind except exit
 * also carries a parent Type. BaseSubViewModel keeps that Parent type. Its Raise methods resolve
 * IMvxMessenger through DependencyUtils and publish the matching message, so subscribers can use
 * GetParent to tell which parent flow a signal belongs to.
 */
using System;
using System.Collections.Generic;
using MeltaVo.Core.Utils;
using MvvmCross.Plugin.Messenger;
using MeltaVo.Core.ViewModels;
using MvvmCross.ViewModels;
using System.Linq.Expressions;


namespace MeltaVo.Core.SubViewModels
{
    public class SubViewModelExittedMessage : MvxMessage
    {
        public SubViewModelExittedMessage(object sender) : base(sender)
        {
        }
    }

    /// <summary>
    /// GetParent returns the Type given at construction, which BaseSubViewModel takes from its
    /// Parent property.
    /// </summary>
    public class SubViewModelGoBackMessage : MvxMessage
    {
        private Type _parent;

        //Constructor 
        public SubViewModelGoBackMessage(object sender, Type parent) : base(sender)
        {
            _parent = parent;
        }


        public System.Type GetParent() => _parent;
    }


    /// <summary>
    /// Same shape as the go-back message: the sender plus a parent Type returned by GetParent.
    /// </summary>
    public class SubViewModelGoToAlternativeFlowMessage : MvxMessage
    {
        private Type _parent;

        //Constructor 
        public SubViewModelGoToAlternativeFlowMessage(object sender, Type parent) : base(sender)
        {
            _parent = parent;
        }


        public System.Type GetParent() => _parent;
    }

    /// <summary>
    /// Stores the error text as given, null included, next to the parent type.
    /// </summary>
    public class SubViewModelValidateErrorMessage : MvxMessage
    {
        private string _error;
        private Type _parent;

        public SubViewModelValidateErrorMessage(object sender, string error, Type parent) : base(sender)
        {
            _error = error;
            _parent = parent;
        }

        public System.Type GetParent() => _parent;
        public string GetError() => _error;
    }

    public class SubViewModelFinishedMessage : MvxMessage
    {
        private Type _parent;

        //Constructor 
        public SubViewModelFinishedMessage(object sender, Type parent) : base(sender)
        {
            _parent = parent;
        }

        public System.Type GetParent() => _parent;
    }

    public abstract class BaseSubViewModel : AbstractBaseViewModel, MvvmCross.ViewModels.IMvxViewModel
    {
        /// <summary>
        /// Read when each finished, go-back or validate-error message is built, so assign it before
        /// raising; if it is null, GetParent on those messages returns null.
        /// </summary>
        public Type Parent { get; set; }

        protected void RaiseIsFinished()
        {
            // If Resolve returns null, the null-conditional call skips Publish and the signal is
            // dropped without error.
            DependencyUtils.Resolve<IMvxMessenger>()?.Publish(new SubViewModelFinishedMessage(this, Parent));
        }

        protected void RaiseGoBack()
        {
            DependencyUtils.Resolve<IMvxMessenger>()?.Publish(new SubViewModelGoBackMessage(this, Parent));
        }

        protected void RaiseExit()
        {
            // Unlike the other signals, the exit message carries no parent type.
            DependencyUtils.Resolve<IMvxMessenger>()?.Publish(new SubViewModelExittedMessage(this));
        }

        protected void RaiseValidateError(string error)
        {
            DependencyUtils.Resolve<IMvxMessenger>()?.Publish(new SubViewModelValidateErrorMessage(this, error, Parent));
        }
        /// <summary>
        /// Sends nothing when AnalyticsService is null, and parameters defaults to null.
        /// </summary>
        internal void SendAnalytics(string eventName, Dictionary<string, object> parameters = null) => AnalyticsService?.SendEvent(eventName, parameters);
    }
}
