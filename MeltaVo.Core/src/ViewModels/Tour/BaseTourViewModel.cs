/*
 * Base for tour screens. A subclass supplies the page list, MoveNext and MovePrevious step through
 * it one page at a time, and CurrentTourPage reads TourPages at CurrentPosition.
 */
using System.Collections.Generic;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Messages;

namespace MeltaVo.Core.ViewModels.Tour
{
    public abstract class BaseTourViewModel : BaseViewModel
    {
        protected abstract List<TourPage> GetTourPages();

        public override string ScreenTitle => string.Empty;

        public virtual string CloseTourText => Text.Format(Messages.Messages.generaltour_close_text, TextType.Default);

        public int CurrentPosition
        {
            get;
            private set;
        }

        public List<TourPage> TourPages
        {
            get;
            protected set;
        }

        /// <summary>
        /// Needs TourPages to be set and non-empty; the position is not range-checked here.
        /// </summary>
        public TourPage CurrentTourPage => TourPages[CurrentPosition];

        /// <summary>
        /// Unlike MoveNext and MovePrevious, this accepts any value without a range check.
        /// </summary>
        public void UpdatePosition(int position)
        {
            CurrentPosition = position;
        }

        /// <summary>
        /// With six pages the positions run 0 to 5, and this is true for positions 0 to 4.
        /// </summary>
        public bool CanMoveNext => CurrentPosition < TourPages.Count - 1;
        public bool CanMovePrevious => CurrentPosition > 0;

        public void MoveNext()
        {
            if (CurrentPosition < TourPages.Count - 1)
            {
                UpdatePosition(CurrentPosition + 1);
            }
        }

        public void MovePrevious()
        {
            if (CurrentPosition > 0)
            {
                UpdatePosition(CurrentPosition - 1);
            }
        }
    }
}
