/*
 * Helpers for length checks, date checks, zip extraction and byte-length truncation. Both
 * IsOverChar overloads and GetDecoderStr measure strings in bytes of Encoding.Default, the system
 * code page. Where that page uses two bytes per Chinese character, each such character counts as
 * two. UnZip reads an archive entry by entry with SharpZipLib's ZipInputStream, writes the files
 * into a target folder and releases its streams in finally.
 */
using System;
using System.Text;
using System.IO;
using System.Runtime.CompilerServices;
using System.Data;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;

namespace ZalreNo
{
    public class SICommonFun
    {
        public static bool IsOverChar(string charMess, string charName, int maxLength, ref string refMessage)
        {
            // Blank or whitespace-only input is never over the limit and clears the message. The
            // byte count below uses the untrimmed text, so surrounding spaces do count.
            if (string.IsNullOrEmpty(charMess.Trim()))
            {
                refMessage = string.Empty;
                return false; 
            }

            byte[] byteMess = System.Text.Encoding.Default.GetBytes(charMess);
            int charLn = byteMess.Length;

            // Example: with maxLength 4, the text "abc" plus one Chinese character in a
            // double-byte code page is 5 bytes. The method then returns true with a message naming
            // 4 and 5.
            if (charLn > maxLength)
            {
                refMessage = string.Format("{0}的最大字符数为{1}\r\n当前字符数为{2}(一个汉字充当两个字符)", charName, maxLength, charLn);
                return true;
            }
            else
            {
                refMessage = string.Empty;
                return false;
            }
        }

        /// <summary>
        /// Runs the same check as the overload above; the message also names the row given by
        /// rowIndex.
        /// </summary>
        public static bool IsOverChar(string charMess, string charName, int maxLength, ref string refMessage,int rowIndex)
        {
            if (string.IsNullOrEmpty(charMess.Trim()))
            {
                refMessage = string.Empty;
                return false;
            }

            byte[] byteMess = System.Text.Encoding.Default.GetBytes(charMess);
            int charLn = byteMess.Length;

            if (charLn > maxLength)
            {
                refMessage = string.Format("{0}的最大字符数为{1}\r\n当前第{2}行字符数为{3}(一个汉字充当两个字符)", charName, maxLength,rowIndex, charLn);
                return true;
            }
            else
            {
                refMessage = string.Empty;
                return false;
            }
        }

        /// <summary>
        /// 判断string是否DateTime
        /// </summary>
        /// <param name="timeValue"></param>
        /// <returns></returns>
        public static bool IsDateTime(string timeValue)
        {
            try
            {
                // Parses with the current culture. A null string throws, so it returns false.
                DateTime.Parse(timeValue);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Extracts files into UnZipFolder, creating the subfolders of their names. A missing
        /// archive is a silent no-op. Directory entries are skipped. An entry that fails to
        /// extract ends the extraction with its error.
        /// </summary>
        public static void UnZip(string FileToUnZip, string UnZipFolder)
        {
            if (!File.Exists(FileToUnZip))
            {
                return;
            }
            if (!Directory.Exists(UnZipFolder))
            {
                Directory.CreateDirectory(UnZipFolder);
            }
            ZipInputStream s = null;
            ZipEntry theEntry= null;
            string fileName;
            FileStream streamWriter = null;
            // Normalized to end with a separator, so the prefix check below cannot match a sibling
            // folder whose name merely starts with the same text.
            string baseDir = Path.GetFullPath(UnZipFolder);
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseDir += Path.DirectorySeparatorChar;
            }
            try
            {
                s= new ZipInputStream(File.OpenRead(FileToUnZip));
                while ((theEntry = s.GetNextEntry())!=null)
                {
                    if (theEntry.Name != string.Empty)
                    {
                        if (theEntry.IsDirectory)
                        {
                            continue;
                        }                            
                        else if (theEntry.IsFile)
                        {
                            // Drops everything up to and including the first backslash, so an
                            // entry stored as top\a.txt extracts to a.txt. Names that use forward
                            // slashes keep their full path.
                            int index = theEntry.Name.IndexOf("\\");
                            string enName = theEntry.Name;
                            if(index >= 0)
                            {
                                enName = theEntry.Name.Substring(index + 1);
                            }
                            fileName = Path.GetFullPath(Path.Combine(UnZipFolder, enName));
                            // Skips, without writing, any entry whose resolved path lands outside
                            // the target folder.
                            if (!fileName.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                            {
                                continue;
                            }
                            if (File.Exists(fileName))
                            {
                                // Clears read-only and other attributes so that File.Create can
                                // overwrite an existing file.
                                File.SetAttributes(fileName, FileAttributes.Normal);
                            }
                            // Creates any subfolders the entry's name implies, and does nothing
                            // when they already exist.
                            Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                            streamWriter = File.Create(fileName);

                            int size = 2048;
                            byte[] data = new byte[size];
                            while (true)
                            {
                                // Read returns 0 at the end of the current entry, which ends this
                                // loop; the next GetNextEntry then moves to the following entry.
                                size = s.Read(data, 0, data.Length);
                                if (size > 0)
                                {
                                    streamWriter.Write(data, 0, size);
                                }
                                else
                                {
                                    break;
                                }
                            }
                            streamWriter.Close();
                            // Set to null so that finally does not close it a second time.
                            streamWriter = null;
                        }
                    }
                }//while end
            }
            catch (Exception ex)
            {
                // Errors of the archive and of its entries are rethrown as plain Exception carrying
                // only the message, so the original type and stack are lost.
                throw new Exception(ex.Message);
            }
            finally
            {
                // Closes a file left open when a read or write failed partway through an entry.
                if (streamWriter != null)
                {
                    streamWriter.Close();
                    streamWriter = null;
                }
                if (theEntry != null)
                {
                    theEntry = null;
                }
                if (s != null)
                {
                    s.Close();
                    s = null;
                }                
                GC.Collect();
                GC.Collect(1);
            }
        }

        /// <summary>
        /// 提取strChar字符串，直到字节长度等于byteInt
        /// </summary>
        /// <param name="byteInt"></param>
        /// <param name="strChar"></param>
        /// <returns></returns>
        public static string GetDecoderStr(int byteInt, string strChar)
        {           
            // Example: with a double-byte code page, byteInt 3 and "ab" plus one Chinese character
            // (4 bytes) keeps only the first 3 bytes. Text already within byteInt is returned
            // unchanged.
            string strRet = strChar;
            byte[] byteName = Encoding.Default.GetBytes(strChar);
            int strLen = byteName.Length;
            if (strLen > byteInt)
            {
                strRet = Encoding.Default.GetString(byteName, 0, byteInt);
            }

            return strRet;
        }
    }//class end
}
