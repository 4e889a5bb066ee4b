/*
 * Shows command-line help when asked for it, and otherwise starts the main window and passes every
 * argument on to it.
 */
using System;
using System.Windows.Forms;

namespace WhereIsMyData
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "System.Windows.Forms.MessageBox.Show(System.String,System.String)")]
        static void Main(string[] args)
        {	
        	if (args.Length > 0)
        	{
	        	// "/?" is matched case-sensitively, while "/h" and "-h" ignore case and match as
	        	// prefixes, so "/help" or "-HELP" also show the help.
	        	if (args[0].StartsWith("/?") || args[0].ToLower().StartsWith("/h") || args[0].ToLower().StartsWith("-h"))
	        	{
	        		MessageBox.Show("\r\nWIMD command line options:\r\n\r\nLaunch application and load data file:\r\nwimd.exe myfile.wimd\r\n\r\nLaunch application and start scan:\r\nwimd.exe C:\\MyFolder\r\n\r\nScan a folder and save result to a file:\r\nwimd.exe /SCAN c:\\users\\jdoe c:\\output.wimd\r\n\r\nOutput file name supports the following variables:\r\n%date% - Date string (yyyy-MM-dd)\r\n\r\n\r\nGood luck!");
	        		// Help exits before any window is created.
	        		return;
	        	}
        	}
        	
            // Both rendering defaults must be set before the first form is created.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Form1 f = new Form1(args);
            Application.Run(f);
        }
    }
}
