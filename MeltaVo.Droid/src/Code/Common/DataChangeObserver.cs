/*
 * Passes an adapter's general data-changed notification on to the given callback after the base
 * handling, skipping a null callback.
 */
using System;
using AndroidX.RecyclerView.Widget;

namespace MeltaVo.Droid.Code.Common
{
    public class DataChangeObserver : RecyclerView.AdapterDataObserver
    {
        private readonly Action _onDataChange;

        public DataChangeObserver(Action onDataChange)
        {
            _onDataChange = onDataChange;
        }

        public override void OnChanged()
        {
            base.OnChanged();
            _onDataChange?.Invoke();
        }
    }
}
