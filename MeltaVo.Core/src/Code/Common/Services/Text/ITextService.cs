/*
 * Gets text by key or formats values per TextType; calls without args bind to the overload that
 * has no params array.
 */
namespace MeltaVo.Core.Code.Common.Services.Text
{
    public interface ITextService
    {
        string Get(string key, TextType type = TextType.Default);
        string Get(string key, TextType type = TextType.Default, params object[] args);

        string Format(string value, TextType type = TextType.Default);
        string Format(string value, TextType type = TextType.Default, params object[] args);
    }

    public enum TextType { Default, Title, Body, Action, Label }
}
