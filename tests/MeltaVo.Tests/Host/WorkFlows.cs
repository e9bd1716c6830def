using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MileFen.Droid.Source.Molecules.Dialogs;
using MeltaVo.Tests.Support;
using MvvmCross.DroidX.RecyclerView;

using Xunit;

namespace MeltaVo.Tests.Host
{
    /// <summary>The user's ways through the work screens, shared by the Work* host tests.</summary>
    public static class WorkFlows
    {
        /// <summary>The rows a list shows for items of type T, with their items.</summary>
        public static IEnumerable<(View View, T Item)> Rows<T>(RecyclerView list) where T : class
            => list.ViewHolders.OfType<IMvxRecyclerViewHolder>().Where(h => h.DataContext is T)
                .Select(h => (((RecyclerView.ViewHolder)h).ItemView, (T)h.DataContext));

        public static View Row<T>(RecyclerView list, Func<T, bool> which) where T : class
            => Rows<T>(list).First(r => which(r.Item)).View;

        /// <summary>The dialog on top, once the dialog service has finished showing it.</summary>
        public static BaseDialog ShownDialog(HostApp app)
        {
            BaseDialog dialog = null;
            app.RunUntil(() => (dialog = HostApp.ViewsOf<BaseDialog>(app.Current).LastOrDefault(d => d.IsShown)) != null, "a dialog");
            // the dialog service finishes showing (350 ms) before the user reads and taps
            var shown = DateTime.UtcNow.AddMilliseconds(500);
            app.RunUntil(() => DateTime.UtcNow >= shown, "the dialog to appear");
            return dialog;
        }

        /// <summary>Taps the positive button of the dialog on top, which then goes away.</summary>
        public static void ConfirmDialog(HostApp app)
        {
            var dialog = ShownDialog(app);
            app.Click((View)dialog.ButtonPositive);
            Assert.False(dialog.IsShown);
            Assert.Null(dialog.Parent);
        }

        /// <summary>The texts the user sees inside the view (text fields that are shown).</summary>
        public static List<string> Texts(View view)
            => HostApp.Descendants(view).OfType<MileFen.Droid.Source.Atoms.TextFields.BaseTextField>().Where(t => t.IsShown).Select(t => t.Text).ToList();

        /// <summary>The texts of every text view inside the view, shown or not.</summary>
        public static string[] AllTexts(View view) => HostApp.Descendants(view).OfType<Android.Widget.TextView>().Select(t => t.Text).ToArray();

        public static bool IsWithin(View view, View ancestor)
        {
            for (var v = view; v != null; v = v.Parent as View)
                if (v == ancestor) return true;
            return false;
        }
    }
}
