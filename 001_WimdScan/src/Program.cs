/*
 * Walks a directory tree depth-first and writes a gzip-compressed text listing of it, while
 * printing running totals to the console. Main opens a file, wraps it in a gzip stream and a text
 * writer, and writes the root path as the first line. ScanRecursive then writes nested
 * "Dir"/"/Dir" blocks holding "Fil" and "Err" lines. It updates the static counters, which
 * PrintStatus reads for the console rows.
 */
namespace WimdScan
{
    using System;
    using System.IO;
    using System.IO.Compression;
    
    class Program
    {
        public static StreamWriter sw;
        /// <summary>
        /// MinValue makes the first ScanRecursive call print a status row at once, because the gap
        /// is then far over 10 seconds.
        /// </summary>
        public static DateTime LastStatusUpdate = DateTime.MinValue;
        public static long totFileSize = 0;
        public static long totFileCount = 0;
        public static long totDirCount = 0;
        public static long totErrCount = 0;

        static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine(@"Usage: WimdScan.exe <FolderToScan> <OutputFile>
                
                FolderToScan is the path to a folder.

                OutputFile supports the following variables:
                %date% - Date string (yyyy-MM-dd)

                ");
                return;
            }

            string folderToScanStr = args[0];
            string outputFileStr = args[1];

            string dateStr = DateTime.Now.ToString("yyyy-MM-dd");
            // Only the literal token %date% is replaced; for example "scan-%date%.gz" gets the
            // current date in yyyy-MM-dd form.
            outputFileStr = outputFileStr.Replace("%date%", dateStr);
            
            DirectoryInfo folderToScanDi = new DirectoryInfo(folderToScanStr);

            Console.WriteLine("WimdScan: Scanning " + folderToScanDi.FullName);
            Console.WriteLine();

            FileStream fileout = File.Create(outputFileStr);
            
            GZipStream zip = new GZipStream(fileout, CompressionMode.Compress);
            StreamWriter sw = new StreamWriter(zip);

            sw.WriteLine(folderToScanStr);

            PrintHeader();
            ScanRecursive(sw, folderToScanDi);
            PrintStatus();

            // The writer is closed first so its buffered text reaches the gzip stream before the
            // compressed data is finished and the file closed.
            sw.Close();
            zip.Close();
            fileout.Close();
        }

        private static void PrintHeader()
        {
            Console.Write("Dirs".PadLeft(8) + "  ");
            Console.Write("Files".PadLeft(8) + "  ");
            Console.Write("Data".PadLeft(8) + "  ");
            Console.Write("Errors".PadLeft(8) + "  ");
            Console.WriteLine();
        }

        private static void PrintStatus()
        {
            Console.Write(totDirCount.ToString().PadLeft(8) + "  ");
            Console.Write(totFileCount.ToString().PadLeft(8) + "  ");
            Console.Write(FormatFileSize(totFileSize).PadLeft(8) + "  ");
            Console.Write(totErrCount.ToString().PadLeft(8) + "  ");
            Console.WriteLine();
        }

        private static void ScanRecursive(StreamWriter sw, DirectoryInfo di)
        {
            totDirCount++;

            // Limits console output to at most one status row per 10 seconds; the check runs only
            // when a directory is entered.
            if (DateTime.Now.Subtract(LastStatusUpdate).TotalSeconds > 10)
            {
                PrintStatus();
                LastStatusUpdate = DateTime.Now;
            }

            // Each "Dir" line is matched by the "/Dir" written at the end, even after an error, so
            // a reader can rebuild the nesting.
            sw.WriteLine("Dir " + di.Name);
            
            try
            {
                DirectoryInfo[] dirs = di.GetDirectories();
                foreach (var d in dirs)
                {
                    // Reparse-point directories, such as junctions or symbolic links, are not
                    // entered.
                    if ((d.Attributes & FileAttributes.ReparsePoint) == 0)
                    {
                        // Subdirectories are written before this directory's files, so its "Fil"
                        // lines follow the nested blocks.
                        ScanRecursive(sw, d);
                    }
                }

                FileInfo[] files = di.GetFiles();
                foreach (var f in files)
                {
                    // The timestamp is the DateTime.ToBinary value and the size is in bytes; the
                    // name comes last so spaces in it stay intact.
                    sw.WriteLine("Fil " + f.LastWriteTime.ToBinary().ToString() + " " +
                        f.Length.ToString() + " " + f.Name);
                    totFileCount++;
                    totFileSize += f.Length;
                }
            }
            catch (Exception e)
            {
                // A failure ends this directory's listing where it stands: lines already written
                // are kept and one Err line is added.
                totErrCount++;
                string errorStr = "Err " + e.GetType().ToString() + " " + e.Message;
                // Newlines are replaced so the message stays on one line of the listing.
                errorStr = errorStr.Replace('\n', ' ').Replace('\r', ' ');
                sw.WriteLine(errorStr);
            }

            sw.WriteLine("/Dir");
        }

        /// <summary>
        /// Divides by 1024 per unit until the value is under 1000 and keeps one decimal below 10;
        /// for example 2,000,000 bytes gives 1953.1 KB, then 1.907, shown as "1.9 MB".
        /// </summary>
        private static string FormatFileSize(long bytes)
        {
            string[] sizes = { " KB", " MB", " GB", " TB", " PB" };
            if (bytes < 1024)
            {
                return bytes.ToString() + " B";
            }
            else
            {
                float sizef = bytes;

                for (int i = 0; i < sizes.Length; i++)
                {
                    sizef = sizef / 1024;
                    if (sizef < 10) return sizef.ToString("0.0") + sizes[i];
                    else if (sizef < 1000)
                    {
                        return sizef.ToString("0") + sizes[i];
                    }
                }

                // Values of 1000 PB or more fall through and are shown in PB.
                return sizef.ToString("0") + sizes[sizes.Length - 1];
            }
        }
    }
}
