/*
 * Copies an application resource, addressed by a relative URI, into a file in 1024-byte chunks and
 * replaces any existing file. IOExceptions are swallowed, so the caller gets no sign of a failed
 * copy.
 */
using System;
using System.IO;
using System.Windows;

namespace Dalneto.Utils.IO
{
  public class RawFile
  {
    public static void Copy(string srcUri,string destPath)
    {
      try
      {
        using(Stream srcStream = Application.GetResourceStream(new Uri(srcUri,UriKind.Relative)).Stream)
        {
          using(FileStream destStream = new FileStream(destPath,FileMode.Create))
          {
            byte[] b = new byte[1024];
            while(true)
            {
              int length = srcStream.Read(b, 0, b.Length);
              if(length == 0)
              {
                break;
              }
              destStream.Write(b, 0, length);
            }
          }
        }
      }catch(IOException)
      {
      }
    }
  }
}
