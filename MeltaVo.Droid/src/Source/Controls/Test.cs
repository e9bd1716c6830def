/*
 * Declares a class holding a private TutorialOverlayView field and an empty constructor.
 */
namespace MeltaVo.Droid.Source.Controls
{
	public class Test
	{

		private TutorialOverlayView test;
		public Test()
		{
		}
	}
}
