namespace MeltaVo.Core.Services
{
    public enum LanguageType
    {
        Dutch,
        English,
        Polish
    }
}
