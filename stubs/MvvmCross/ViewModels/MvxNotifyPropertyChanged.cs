// Stands in for MvvmCross (MvvmCross.ViewModels.MvxNotifyPropertyChanged): property change
// notification raised on the main thread through the registered dispatcher.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MvvmCross.Base;

namespace MvvmCross.ViewModels
{
    public interface IMvxNotifyPropertyChanged : INotifyPropertyChanged, INotifyPropertyChanging
    {
        Task RaisePropertyChanged<T>(Expression<Func<T>> property);
        Task RaisePropertyChanged(string whichProperty);
        Task RaisePropertyChanged(PropertyChangedEventArgs changedArgs);
    }

    public abstract class MvxNotifyPropertyChanged : MvxMainThreadDispatchingObject, IMvxNotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangingEventHandler PropertyChanging;

        /// <summary>
        /// Fixed at true in this stub and nothing can change it, so every change notification that
        /// has a listener goes through the main-thread dispatcher. MvvmCross instead takes the
        /// default from its settings and lets a subclass change it through a
        /// ShouldAlwaysRaiseInpcOnUserInterfaceThread(bool) overload.
        /// </summary>
        private bool _shouldAlwaysRaiseInpcOnUserInterfaceThread = true;

        public bool ShouldAlwaysRaiseInpcOnUserInterfaceThread() => _shouldAlwaysRaiseInpcOnUserInterfaceThread;

        public bool ShouldRaisePropertyChanging { get; set; } = true;

        public Task RaisePropertyChanged<T>(Expression<Func<T>> property)
            => RaisePropertyChanged(GetPropertyName(property));

        public virtual Task RaisePropertyChanged([CallerMemberName] string whichProperty = "")
            => RaisePropertyChanged(new PropertyChangedEventArgs(whichProperty));

        public virtual Task RaisePropertyChanged(PropertyChangedEventArgs changedArgs)
        {
            void Raise() => PropertyChanged?.Invoke(this, changedArgs);
            if (PropertyChanged == null)
                return Task.CompletedTask;
            if (ShouldAlwaysRaiseInpcOnUserInterfaceThread())
                return MvxMainThreadDispatcher.RunAsync(Raise);
            Raise();
            return Task.CompletedTask;
        }

        public virtual void RaisePropertyChanging<T>(T newValue, [CallerMemberName] string whichProperty = "")
        {
            if (ShouldRaisePropertyChanging)
                PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(whichProperty));
        }

        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;
            RaisePropertyChanging(value, propertyName);
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        /// <summary>Sets the value and calls afterAction when it changed.</summary>
        protected virtual bool SetProperty<T>(ref T storage, T value, Action afterAction, [CallerMemberName] string propertyName = null)
        {
            var changed = SetProperty(ref storage, value, propertyName);
            if (changed)
                afterAction?.Invoke();
            return changed;
        }

        protected static string GetPropertyName<T>(Expression<Func<T>> property)
        {
            var body = property.Body;
            if (body is UnaryExpression unary)
                body = unary.Operand;
            if (body is MemberExpression member)
                return member.Member.Name;
            throw new ArgumentException("Expression must be a property access", nameof(property));
        }
    }
}
