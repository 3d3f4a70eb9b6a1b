/*
 * Compares two objects of the same declared type T property by property and reports whether they
 * match. It reads the public instance properties of typeof(T), not of the objects' runtime types.
 * Names passed in ignore are skipped.
 */
namespace Dalneto.Utils.Data
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class ObjectUtil
    {
        public static bool PublicInstancePropertiesEqual<T>(T self, T to, params string[] ignore) where T : class
        {
            if (self != null && to != null)
            {
                var type = typeof(T);
                // The ignore names match exactly and case-sensitively through List.Contains.
                var ignoreList = new List<string>(ignore);
                foreach (var pi in type.GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
                {
                    if (!ignoreList.Contains(pi.Name) && pi.GetIndexParameters().Length == 0)
                    {
                        // Indexers are skipped, and values are read through pi itself, since GetProperty
                        // by name throws AmbiguousMatchException when several properties share the name.
                        var selfValue = pi.GetValue(self, null);
                        var toValue = pi.GetValue(to, null);

                        // This is a reference comparison on the boxed values. Two boxed ints 5 and
                        // 5 are different objects, so they fall through to Equals, which returns
                        // true. Two nulls are the same reference, so they are skipped. A null on
                        // only one side returns false.
                        if (selfValue != toValue)
                        {
                            if (selfValue == null || !selfValue.Equals(toValue))
                            {
                                return false;
                            }
                        }
                    }
                }
                return true;
            }
            // This is reached when either argument is null. It is true only when both are null, or
            // when they are the same reference.
            return self == to;
        }
    }
}
