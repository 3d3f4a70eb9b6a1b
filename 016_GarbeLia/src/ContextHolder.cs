/// <summary>
/// Static holder for one ISecureSessionFactory; GetContext returns null until SetContext has been
/// called.
/// </summary>
internal sealed class ContextHolder
{
    private static ISecureSessionFactory context;

    public static ISecureSessionFactory GetContext()
    {
        return context;
    }

    public static void SetContext(ISecureSessionFactory value)
    {
        context = value;
    }
}
