/*
 * Holds a file path, text and encoding, and writes the text to that file, either replacing it or
 * appending to it. The constructors store the path directly. Only the FilePath setter also records
 * the extension and creates the folder. Save opens the file with the current IsRewriteFile and
 * TextEncoding each time it is called.
 */
using System;
using System.Text;
using System.IO;
using System.ComponentModel;

namespace WELDAZO.Controller
{
    /// <summary>
    /// 以物件導向的方式存取文字檔
    /// </summary>
    public class TextFile
    {
        private string _FilePath;
        private string _Extension;
        private string _Text;
        private Encoding _TextEncoding;
        /// <summary>
        /// True by default, which makes Save overwrite the file; false makes Save append.
        /// </summary>
        private bool _IsRewriteFile = true;

        public TextFile(string FilePath)
        {
            // The path is stored without the FilePath setter's work, so Extension stays null and
            // the folder is not created. Save then fails if the folder does not exist.
            _FilePath = FilePath;
            _TextEncoding = System.Text.Encoding.UTF8;

        }

        public TextFile(string FilePath, string Text)
        {
            _FilePath = FilePath;
            _Text = Text;
            _TextEncoding = System.Text.Encoding.UTF8;

        }

        public TextFile(string FilePath, string Text, Encoding TextEncoding)
        {
            _FilePath = FilePath;
            _Text = Text;
            _TextEncoding = TextEncoding;

        }

        public string FilePath
        {
            get
            {
                return _FilePath;
            }
            set
            {
                // FileInfo gives the extension with its dot, such as ".txt", or an empty string
                // when the name has none.
                FileInfo fi = new FileInfo(value);
                _Extension = fi.Extension;
                if (!fi.Directory.Exists)
                {
                    try
                    {
                        fi.Directory.Create();
                    }
                    catch (Exception ex)
                    {
                        // The error is rethrown as a plain Exception whose message includes the
                        // original message.
                        throw new Exception("TextFile 在建立目標資料夾時發生錯誤，錯誤原因：" + ex.Message);

                    }
                }
                _FilePath = value;

            }
        }

        public string Extension
        {
            get
            {
                return _Extension;
            }
            set
            {
                _Extension = value;

            }

        }

        public string Text
        {
            get
            {
                return _Text;
            }
            set
            {
                _Text = value;

            }
        }

        public Encoding TextEncoding
        {
            get
            {
                return _TextEncoding;
            }
            set
            {
                _TextEncoding = value;

            }
        }

        public bool IsRewriteFile
        {
            get
            {
                return _IsRewriteFile;
            }
            set
            {
                _IsRewriteFile = value;

            }
        }

        public void Save()
        {
            try
            {
                // The second argument means append, so it is the opposite of IsRewriteFile. A
                // missing file is created in either case.
                using (System.IO.StreamWriter streamWriter = 
                    new StreamWriter(_FilePath, (!_IsRewriteFile), _TextEncoding))
                {
                    streamWriter.Write(_Text);
                    streamWriter.Flush();

                }
            }
            catch (Exception ex)
            {
                // Callers see a plain Exception whose message carries the original message.
                throw new Exception("TextFile 在儲存檔案時發生錯誤，錯誤原因：" + ex.Message);
            }
        }


        [EditorBrowsable(EditorBrowsableState.Never)]
        public override string ToString()
        {
            return _Text;
        }

        /// <summary>
        /// Equality and hashing stay those of object, so two TextFile instances are equal only when
        /// they are the same instance.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override int GetHashCode()
        {
            return base.GetHashCode();

        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }
    }
}
