using Android.Widget;

namespace MeltaVo.Droid.Source.Views.Setup
{
    /// <summary>
    /// Keeps the lock image of the setup wizard right above the pin page's body text, which the
    /// pincode fragment reports as a screen y position.
    /// </summary>
    public class PincodePositionHelper
    {
        private readonly ImageView _lockImageView;
        private readonly ImageView _backgroundView;
        private int? _bodyPosition;

        public PincodePositionHelper(ImageView lockImageView, ImageView backgroundView)
        {
            _lockImageView = lockImageView;
            _backgroundView = backgroundView;
        }

        public void OnPincodeSetupFragmentBodyPositionChanged(object sender, int bodyPosition)
        {
            _bodyPosition = bodyPosition;
            CalculateCorrectPosition();
        }

        /// <summary>
        /// Places the lock image again for the last reported body position (after a layout pass).
        /// </summary>
        public void CalculateCorrectPosition()
        {
            if (_lockImageView == null || _bodyPosition == null) return;
            var top = _bodyPosition.Value - _lockImageView.Height;
            if (_backgroundView != null && top < _backgroundView.Top) top = _backgroundView.Top;
            _lockImageView.SetY(top);
        }
    }
}
