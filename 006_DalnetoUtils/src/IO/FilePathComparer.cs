/*
 * Tells whether filePath sits directly in directory. Nested subfolders don't count: directory
 * C:\data with file C:\data\sub\a.txt gives false.
 */
using System.IO;

namespace Dalneto.Utils.IO
{
    /// <summary>
    /// ファイルパスの比較に関わる機能を提供します。
    /// </summary>
    public class FilePathComparer
    {
        /// <summary>
        /// 第一引数で指定したディレクトリに第二引数で指定したファイルが含まれるか判定する
        /// </summary>
        public static bool IsContains(string directory, string filePath)
        {
            //ディレクトリのセパレータを格納
            directory = directory + Path.DirectorySeparatorChar;
            //セパレータ付きのパスから末尾の区切りを除いたDirectoryNameを取得します。
            directory = Path.GetDirectoryName(directory);
           
            string FileDirPath = Path.GetDirectoryName(filePath);
            // The comparison ignores case, so C:\Data and c:\data count as equal.
            return (string.Compare(directory, FileDirPath, true) == 0);
        }
    }
}
