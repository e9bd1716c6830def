namespace MeltaVo.Core.ViewModels
{
    /// <summary>
    /// A view model whose texts can be reloaded, e.g. after a language change.
    /// </summary>
    public interface ITranslatedViewModel
    {
        void LoadTranslations();
    }
}
