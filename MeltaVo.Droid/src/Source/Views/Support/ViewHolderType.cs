namespace MeltaVo.Droid.Source.Views.Support
{
    /// <summary>
    /// Kinds of rows in the support conversation.
    /// </summary>
    public enum ViewHolderType
    {
        Unknown,
        Message,
        Action,
        Button
    }
}
