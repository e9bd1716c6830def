namespace MeltaVo.Droid.Source.Widgets
{
    /// <summary>
    /// Definitions of the ChatMessageWidgetView.
    /// </summary>
    public static class ChatMessageWidget
    {
        /// <summary>
        /// Side the chat bubble is aligned to; read as an int from the chatMessageOrientation attribute.
        /// </summary>
        public enum ChatMessageOrientation
        {
            Left,
            Right
        }
    }
}
