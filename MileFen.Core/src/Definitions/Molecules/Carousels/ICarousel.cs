/*
 * Carousel over an untyped item sequence, with a read-only count and a settable index, spacing,
 * padding, swipe flag and animation style. Viewed items are reported as an IList by event and by
 * async command.
 */
using System;
using System.Collections;
using MvvmCross.Commands;
using MileFen.Core.Enums;

namespace MileFen.Core.Definitions.Molecules.Carousels
{
    public interface ICarousel
    {
        event EventHandler<IList> OnItemsViewed;

        IMvxAsyncCommand<IList> ItemsViewedCommand { get; set; }

        IEnumerable Items { get; set; }

        int ItemCount { get; }

        float Spacing { get; set; }

        float Padding { get; set; }

        int CurrentIndex { get; set; }

        bool Swipeable { get; set; }

        CarouselItemAnimationStyle ItemAnimationStyle { get; set; }
    }
}
