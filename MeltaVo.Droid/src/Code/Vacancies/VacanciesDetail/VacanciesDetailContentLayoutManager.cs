/*
 * A LinearLayoutManager that reports it cannot scroll vertically, so a list using it does not
 * scroll on its own. The other constructors only pass their arguments through to the base class.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using AndroidX.RecyclerView.Widget;

namespace MeltaVo.Droid.Code.Vacancies.VacanciesDetail
{
    public class VacanciesDetailContentLayoutManager : LinearLayoutManager
    {
        public VacanciesDetailContentLayoutManager(Context context) : base(context)
        {
        }

        public VacanciesDetailContentLayoutManager(Context context, int orientation, bool reverseLayout) : base(
            context, orientation, reverseLayout)
        {
        }

        public VacanciesDetailContentLayoutManager(Context context, IAttributeSet attrs, int defStyleAttr,
            int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        /// <summary>
        /// The .NET Android runtime uses this constructor when it wraps an existing Java instance.
        /// </summary>
        protected VacanciesDetailContentLayoutManager(nint javaReference, JniHandleOwnership transfer) : base(
            javaReference, transfer)
        {
        }

        public override bool CanScrollVertically()
        {
            // False on every call, whatever the content height, so the list never handles vertical
            // scroll itself.
            return false;
        }
    }
}
