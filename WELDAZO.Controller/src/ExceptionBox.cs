/*
 * Wraps an exception together with the location of the code that created the box. The constructor
 * captures its caller's stack frame with file details, and FileName and LineNumber read that
 * frame. FunctionName instead reads the top frame of the exception's own trace.
 */
using System.Diagnostics;
using System;

namespace WELDAZO.Controller
{
    public class ExceptionBox
    {
        private Exception _ex;
        private StackTrace st;
        public ExceptionBox(Exception ex)
        {
            _ex = ex;
            // Frame 1 skips the constructor itself, so this is its caller. The file name is null
            // and the line is 0 when no debugging symbols are available.
            st = new StackTrace(new StackFrame(1, true));
        }

        public string Message
        {
            get { return _ex.Message; }
        }

        public string FileName
        {
            get { return st.GetFrame(0).GetFileName(); }
        }

        public int LineNumber
        {
            get { return st.GetFrame(0).GetFileLineNumber(); }
        }

        public string FunctionName
        {
            get { return new StackTrace(_ex, true).GetFrame(0).GetMethod().Name; }
        }

        public override string ToString()
        {
            return _ex.ToString();
        }
    }
}
