/*
 * Downloads an image on a worker thread and passes the decoded, frozen bitmap, or null on failure,
 * to a callback that runs on the caller's synchronization context. The first task copies the
 * response into a MemoryStream, and the continuation, scheduled on that context, decodes it.
 */
using System;
using System.Windows.Media;
using System.Threading.Tasks;
using System.Net;
using System.IO;

namespace Dalneto.Utils.Media.Imaging
{
    public class ImageLoaderTask
    {
        /// <summary>
        /// サーバー画像ファイルを取得します
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="continuationAction"></param>
        public static Task Start(Uri uri, Action<ImageSource> continuationAction)
        {
            // A null URI throws at once. Start must also be called from a thread that has a
            // synchronization context, such as the UI thread, or the scheduler lookup below throws
            // InvalidOperationException.
            if(uri == null) { throw new ArgumentNullException("uri"); }

            // スレッドからコントロールの UI スレッドで動かしている SynchronizationContext を返すための。
            var sync = TaskScheduler.FromCurrentSynchronizationContext();

            return Task<Stream>.Factory.StartNew(delegate
            {
                try
                {
                    // ここがネットワークからの取得。
                    using(var wc = new WebClient())
                    {
                        using(var stream = new BufferedStream(wc.OpenRead(uri)))
                        {
                            // The response is copied in full so the connection can be closed
                            // before decoding, and the position is reset to 0 so the decoder reads
                            // from the first byte.
                            var memoryStream = new MemoryStream();
                            int reader = -1;
                            while((reader = stream.ReadByte()) != -1)
                            {
                                memoryStream.WriteByte((byte)reader);
                            }
                            memoryStream.Seek(0, SeekOrigin.Begin);
                            return memoryStream;
                        }
                    }
                }
                catch(WebException)
                {
                    // A WebException gives a null result, which the continuation turns into a null
                    // callback. Other exceptions fault this task; reading task.Result below then
                    // rethrows them wrapped in AggregateException, so the returned task faults
                    // instead of calling the action.
                    return null;
                }

            }).ContinueWith(delegate(Task<Stream> task)
                {
                    // task は、最後のより。
                    if(task.Result != null)
                    {
                        try
                        {
                            var image = new System.Windows.Media.Imaging.BitmapImage();
                            image.BeginInit();
                            image.StreamSource = task.Result;  //  Imageの内部では、FileStream（or MemoryStream）を使っているが、FileStreamを開いたままだと ファイルは開きっぱなしとなります。
                            image.EndInit();
                            image.Freeze();
                            continuationAction(image);
                        }
                        catch(NotSupportedException)
                        {
                            // ファイルの読み込みに失敗。ファイルが作りかけ？RAW
                            continuationAction(null);
                        }
                    }
                    else
                    {
                        continuationAction(null);
                    }
                }, sync);
        }
    }

}
