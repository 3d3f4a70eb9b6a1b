namespace ValviZo {
  public partial class ViewerWindow
  {
    public partial class ViewerWindowViewModel
    {
      /// <summary>
      /// The kind of book the engine reports as it opens one.
      /// </summary>
      public bool IsPdf { get; private set; }

      public bool IsOmf { get; private set; }

      public bool IsImage { get; private set; }

      public void GetIsPdf(bool isPdf)
      {
        IsPdf = isPdf;
      }

      public void GetIsOmf(bool isOmf)
      {
        IsOmf = isOmf;
      }

      public void GetIsImage(bool isImage)
      {
        IsImage = isImage;
      }

      /// <summary>
      /// Records the engine's render size on the frame window; the UI window is kept at least
      /// that large (UserControl_SizeChanged).
      /// </summary>
      private void CheckWindowSizeChange(int width, int height, MainWindow window)
      {
        window._basewin.Cocos2dView_Width = width;
        window._basewin.Cocos2dView_Height = height;
      }

      public sealed partial class TextFunctionViewModel
      {
        private void Execute()
        {
          owner.ExecuteTextFunction(functionId);
        }

        private bool CanExecute()
        {
          return owner.HasTextFunction(functionId);
        }
      }
    }
  }
}
