/*
 * Maps each VacancyContentItem's Type to a view type number (Image 0, Bullet 1, Video 2) and maps
 * each view type to the layout to inflate. Video has no layout here, so GetItemLayoutId returns -1
 * for it, as it does for any unrecognised number.
 */
using MvvmCross.DroidX.RecyclerView.ItemTemplates;
using MeltaVo.Core.Code.Vacancies.Common;

namespace MeltaVo.Droid.Code.Vacancies.VacanciesDetail
{
	public class VacanciesDetailContentTemplateSelector : MvxTemplateSelector<VacancyContentItem>
	{
		public const int ImageViewType = 0;
		public const int BulletViewType = 1;
		public const int VideoViewType = 2;

		public override int GetItemLayoutId(int fromViewType)
		{
			switch (fromViewType)
			{
				case ImageViewType:
					return Resource.Layout.meltavo_vacanciesdetailcontentimagevieholderlayout;
				case BulletViewType:
					return Resource.Layout.meltavo_vacanciesdetailcontentbulletviewholderlayout;
			}

			return -1;
		}

		protected override int SelectItemViewType(VacancyContentItem vacancyContentItem)
		{
			if (vacancyContentItem.Type == VacancyContentItemType.Image)
				return ImageViewType;


			if (vacancyContentItem.Type == VacancyContentItemType.Bullet)
				return BulletViewType;

			if (vacancyContentItem.Type == VacancyContentItemType.Video)
				return VideoViewType;

			// -1 marks a Type outside Image, Bullet and Video.
			return -1;
		}
	}
}
