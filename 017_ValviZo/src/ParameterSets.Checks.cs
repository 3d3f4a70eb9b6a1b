using System;

/// <summary>
/// Argument checks of the licence requests: every value a request is built from must be given.
/// </summary>
internal sealed partial class ParameterSets {
    public static void Require(params object[] values) {
        Ensure(values);
    }

    public static void Ensure(params object[] values) {
        foreach (object value in values) {
            if (value == null) {
                throw new ArgumentNullException(nameof(values));
            }
        }
    }
}
