/*
 * Reads a whole text file with the given encoding and returns its contents. Any failure is
 * rethrown as a plain Exception whose message carries the file name, the encoding and the original
 * error text.
 */
using System;
using System.IO;
using System.Text;

namespace TorneFen.CarUtils
{
    public class FileHelper
    {
        /// <summary>
        /// 读模板，异常不捕获，有上一层catch.
        /// </summary>
        /// <param name="fileName"></param>   
        /// <param name="ec">编码GB2312或其他</param>
        /// <returns></returns>
        public static string GetTemplateFile(string fileName, Encoding ec)
        {
            string strStream = string.Empty;

            FileStream fs = null;
            StreamReader sr = null;
            try
            {
                // FileShare.Read lets other readers keep the file open at the same time, but
                // refuses the open if another handle is writing to it.
                fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                sr = new StreamReader(fs, ec);
                strStream = sr.ReadToEnd();

            } // try
            catch (Exception e)
            {
                throw new Exception("读文件失败:" + fileName + " 编码:" + ec.ToString() + e.ToString());
            } // catch
            finally
            {
                if (sr != null)
                {
                    // Closing the reader also closes fs, so the later fs.Close has nothing left to
                    // release.
                    sr.Close();
                }
                if (fs != null)
                {
                    fs.Close();
                }
            }
            return strStream;
        }

    }
}
