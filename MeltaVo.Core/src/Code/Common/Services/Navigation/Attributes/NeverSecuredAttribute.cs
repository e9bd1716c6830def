/*
 * Class-only marker attribute with no data; its presence alone carries meaning.
 */
using System;


namespace MeltaVo.Core.Code.Common.Services.Navigation.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public class NeverSecuredAttribute : Attribute
    {
        public NeverSecuredAttribute()
        {
        }
    }
}
