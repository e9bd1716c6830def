/*
 * Carries an overlay's X and Y position and its Height. The constructor sets them once, and
 * read-only properties expose them, so an instance never changes.
 */
namespace MeltaVo.Core.Plugins.TutorialOverlay
{
    public class TutorialOverlayParameters
    {
        private int _x;
        private int _y;
        private int _height;

        public TutorialOverlayParameters(int x, int y, int height)
        {
            _x = x;
            _y = y;
            _height = height;
        }

        public int X { get { return _x; }}

        public int Y { get { return _y; } }

        public int Height { get { return _height; } }
    }
}
