/*
 * Holds the parameters passed to the pincode login screen and turns its target view-model type and
 * data into a NavigationObject.
 */
using System;

namespace MeltaVo.Core.ViewModels.Pincode
{
    public class PincodeLoginNavParams
    {
        public string NavigateToModelType { get; set; }
        public string Data { get; set; }
        public bool PincodeBlocked { get; set; }
        public NavigationObject GetNavigateObject()
        {
            // Returns null only when both values are null or empty; if either is set, an object is
            // built.
            if (String.IsNullOrEmpty(NavigateToModelType) && String.IsNullOrEmpty(Data))
            {
                return null;
            }

            return new NavigationObject()
            {
                Data = Data,
                NavigateToModelType = NavigateToModelType
            };
        }
    }
}
