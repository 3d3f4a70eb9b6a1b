namespace GarbeLia.EnvChecker.ViewModels
{
    /// <summary>
    /// The main window's events that MainWindowViewModel.Exec(Addattr) answers.
    /// </summary>
    internal enum Addattr
    {
        MAIN_COMBO_MANUAL_MODE_CHANGED,

        MAIN_MODE_SELECT_RadioBtn_OVER,

        MAIN_MODE_SELECT_RadioBtn_UNDER,
    }
}
