// Stands in for MvvmCross (MvvmCross.ViewModels.MvxObservableCollection): an observable
// collection with range operations whose change events are raised on the main thread.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using MvvmCross.Base;

namespace MvvmCross.ViewModels
{
    public class MvxObservableCollection<T> : ObservableCollection<T>
    {
        private int _suppressEvents;

        public MvxObservableCollection()
        {
        }

        public MvxObservableCollection(IEnumerable<T> items) : base(items ?? Enumerable.Empty<T>())
        {
        }

        public bool EventsAreSuppressed => _suppressEvents > 0;

        /// <summary>Suppresses change events until the returned object is disposed, then raises one reset.</summary>
        public IDisposable SuppressEvents()
        {
            _suppressEvents++;
            return new Releaser(() =>
            {
                _suppressEvents--;
                if (_suppressEvents == 0)
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            });
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (EventsAreSuppressed)
                return;
            MvxMainThreadDispatcher.Run(() => base.OnCollectionChanged(e));
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (EventsAreSuppressed)
                return;
            MvxMainThreadDispatcher.Run(() => base.OnPropertyChanged(e));
        }

        public void AddRange(IEnumerable<T> items)
        {
            if (items == null)
                throw new ArgumentNullException(nameof(items));
            var list = items.ToList();
            if (list.Count == 0)
                return;
            CheckReentrancy();
            var start = Count;
            foreach (var item in list)
                Items.Add(item);
            RaiseCountAndIndexer();
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, (IList)list, start));
        }

        public void ReplaceWith(IEnumerable<T> items)
        {
            var list = items?.ToList() ?? new List<T>();
            CheckReentrancy();
            Items.Clear();
            foreach (var item in list)
                Items.Add(item);
            RaiseCountAndIndexer();
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void ReplaceRange(IEnumerable<T> items, int firstIndex, int oldSize)
        {
            var list = items?.ToList() ?? new List<T>();
            CheckReentrancy();
            for (var i = 0; i < oldSize && firstIndex < Items.Count; i++)
                Items.RemoveAt(firstIndex);
            for (var i = 0; i < list.Count; i++)
                Items.Insert(firstIndex + i, list[i]);
            RaiseCountAndIndexer();
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void RemoveItems(IEnumerable<T> items)
        {
            if (items == null)
                throw new ArgumentNullException(nameof(items));
            CheckReentrancy();
            var removed = false;
            foreach (var item in items.ToList())
                removed |= Items.Remove(item);
            if (!removed)
                return;
            RaiseCountAndIndexer();
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void RemoveRange(int start, int count)
        {
            CheckReentrancy();
            var removed = new List<T>();
            for (var i = 0; i < count && start < Items.Count; i++)
            {
                removed.Add(Items[start]);
                Items.RemoveAt(start);
            }
            if (removed.Count == 0)
                return;
            RaiseCountAndIndexer();
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, (IList)removed, start));
        }

        private void RaiseCountAndIndexer()
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
        }

        private sealed class Releaser : IDisposable
        {
            private Action _release;
            public Releaser(Action release) { _release = release; }
            public void Dispose()
            {
                _release?.Invoke();
                _release = null;
            }
        }
    }
}
