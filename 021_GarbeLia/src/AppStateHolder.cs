/*
 * Holds one process-wide ISessionFactory in a static field: SetContext replaces it, and GetContext
 * returns it, or null before the first set.
 */
using GarbeLia.Core.Ebook.Reader;
using GarbeLia.Core.App.Ebook.IBE;
using System.Windows;
using GarbeLia.Core.Ebook;

sealed class AppStateHolder
{
    static ISessionFactory sessionFactory;

    public static ISessionFactory GetContext()
    {
        return sessionFactory;
    }

    public static void SetContext(ISessionFactory setting)
    {
        sessionFactory = setting;
    }
}
