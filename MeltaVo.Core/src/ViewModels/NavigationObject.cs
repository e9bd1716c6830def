/*
 * Pairs a view-model full type name with string data for navigation.
 */
namespace MeltaVo.Core.ViewModels
{
    public class NavigationObject
    {
        public string NavigateToModelType { get; set; }
        public string Data { get; set; }
    }
}
