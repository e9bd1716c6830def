/*
 * Groups list items under a key and wraps each item with a tap command, so a grouped list can bind
 * item taps directly. WithCommand pairs an item with its command and releases the command on
 * disposal.
 */
using MvvmCross.Commands;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MeltaVo.Core.Model.ListModels
{
    public abstract class AbstractListGroup<TKey, TItem> : List<WithCommand<TItem>> where TKey : AbstractGroupIdentifier
    {
        /// <summary>
        /// Each child gets its own MvxCommand that passes that child to onTap; with a null onTap
        /// the commands do nothing. A null groupChildren makes Select throw.
        /// </summary>
        protected AbstractListGroup(TKey groupKey, IEnumerable<TItem> groupChildren, Action<TItem> onTap = null) : base(groupChildren.Select(x => new WithCommand<TItem>(x, new MvxCommand(() => onTap?.Invoke(x)))))
        {
            this.GroupKey = groupKey;
        }

        public TKey GroupKey { get; private set; }
    }

    public class WithCommand<T> : IDisposable
    {
        public WithCommand(T item, IMvxCommand tapCommand)
        {
            Item = item;
            TapCommand = tapCommand;
        }

        public IMvxCommand TapCommand { get; private set; }
        public T Item { get; private set; }

        void IDisposable.Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Disposes the command only if it implements IDisposable, then clears it so TapCommand
        /// reads null afterwards.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                (this.TapCommand as IDisposable)?.Dispose();
                this.TapCommand = null;
            }
        }
    }
}
