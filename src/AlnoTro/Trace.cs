 using System.IO;
using System.Diagnostics;

namespace AlnoTro
{
    /// <summary>
    /// A single shared writer. Its static constructor clears the log once per load of the class.
    /// </summary>
    sealed class TraceWriter
    {
        // --- Private fields
        static readonly TraceWriter _Instance;

         // --- Initialize writer
        static TraceWriter()
        {
            _Instance = new TraceWriter();
        }

        // --- Constructors

        private TraceWriter()
        {
            // A failure to delete is ignored, so old entries may remain and new messages are
            // appended after them.
            try
            {
                // Delete trace file
                File.Delete(FilePath);
            }
            catch (System.Exception )
            {
                // Unable to delete trace file, ignore
            }
        }

        // --- Public messaging

        public static TraceWriter Instance 
        {
            get
            {
                return _Instance;
            }
        }

        /// <summary>
        /// Output a trace message into the tracefile
        /// </summary>
        public void Message(string msg)
        {
            // Handle all exceptions
            try
            {
                // Output the message
                System.Diagnostics.Trace.Write(msg + "\n");
                // The file is opened in append mode for each message, so no handle stays open
                // between calls.
                using (StreamWriter fileWriter = new StreamWriter(FilePath, true))
                {
                    fileWriter.WriteLine(msg);
                }
            }
            catch (System.Exception )
            {
                // Cant do jack diddly, we are busted!!!
            }
        }

        // --- Private implementation

        /// <summary>
        /// Construct the full filepath
        /// </summary>
        /// <returns>Full path</returns>
        string FilePath
        {
            get
            {
                // Build the file path (temp folder)
                return Path.Combine(Path.GetTempPath(), "SelvatroToCivil3dLog.txt");
            }
        }

    }



    public class Trace
    {
        // --- Public methods
        /// <summary>
        /// Perform a trace write, conveniently done
        /// </summary>
        /// <param name="msg">Message to write to trace log</param>
        public static void Message(string msg)
        {
            TraceWriter.Instance.Message(msg);
        }

        public static void Message(System.Exception e)
        {
            string time;
            string trace;
            // This uses local time in long date and time formats, so the text depends on the
            // culture.
            time = System.DateTime.Now.ToLongDateString() + " " + System.DateTime.Now.ToLongTimeString();
            // The stack trace, message and source are written on separate lines. Inner exceptions
            // are not included.
            trace = ">Exception thrown, \nat time " + time + "\nStack trace : " + e.StackTrace + "\nMessage : " + e.Message + "\nSource : " + e.Source + "\n";
            Message(trace);
        }
    }
}
