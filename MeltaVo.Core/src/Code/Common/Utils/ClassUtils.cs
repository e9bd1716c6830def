/*
 * Type-inspection helpers: one walks a base-type chain comparing generic definitions, the other
 * picks the first listed type related to a given type.
 */
namespace MeltaVo.Core.Code.Common.Utils
{
    public static class ClassUtils
    {
        public static bool IsSubclassOfRawGeneric(Type generic, Type toCheck)
        {
            while (toCheck != null && toCheck != typeof(object))
            {
                // A closed generic is reduced to its definition, so List<int> matches
                // typeof(List<>).
                var cur = toCheck.IsGenericType ? toCheck.GetGenericTypeDefinition() : toCheck;
                if (generic == cur)
                {
                    return true;
                }
                toCheck = toCheck.BaseType;
            }
            return false;
        }

        public static Type GetServiceInterfaceType(IEnumerable<Type> types, Type type)
        {
            foreach (var t in types)
            {
                if (t == type)
                {
                    continue;
                }

                if (t.GetInterfaces().Contains(type) || type.IsAssignableFrom(t))
                {
                    return t;
                }

                // Any type whose full name starts with the services namespace is returned even if
                // unrelated, so list order decides the result.
                if (t.FullName.StartsWith("MeltaVo.Core.Services") && t != type)
                {
                    return t;
                }
            }

            return null;
        }
    }
}
