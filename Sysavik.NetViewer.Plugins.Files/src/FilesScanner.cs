/*
 * Measures a file or folder tree on a thread-pool thread, optionally under the configured user's
 * account. Process chooses a single file or a recursive folder walk, starts the shared stopwatch,
 * and turns the accumulated count and size into a result or an error. The walk, the per-file age
 * filter and the reading all add to the same fields and stop early once the stopwatch passes the
 * options timeout.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Sysavik.NetViewer.Plugins.API;

namespace Sysavik.NetViewer.Plugins.Files
{
    public class FilesScanner : Scanner
    {
        readonly Login login;
        readonly FilesOptions options;

        /// <summary>
        /// Process starts this before any file is touched; IsTimeOut reads it, so it must be set
        /// before Scan or the per-file Process runs.
        /// </summary>
        volatile Stopwatch stopwatch;
        long count, size;
        byte[] buffer;

        const int FileOrFolderNotFoundError = 50002;
        const int FilesNotFoundError = 50003;
        const int InvalidFilePath = 50004;

        public FilesScanner(string address, Login login, FilesOptions options, ScanCompletedCallback callback, object userObject)
            : base(address, options, callback, userObject)
        {
            this.login = login;
            this.options = options;
        }

        public override void BeginScan()
        {
            try
            {
                ThreadPool.QueueUserWorkItem(BeginScan);
            }
            catch (Exception ex)
            {
                OnError(0, ex);
            }
        }

        void BeginScan(object threadObject)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(login.User))
                {
                    // A non-blank user name runs the whole scan under that account, with the
                    // password converted from its SecureString.
                    Impersonator.RunImpersonated(login.User, null, SecureStringUtils.ToString(login.Password), Process);
                }
                else
                {
                    Process();
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the walk or the reading, such as access errors, end up here and
                // are reported with code 0.
                OnError(0, ex);
            }
        }

        void Process()
        {
            if (string.IsNullOrEmpty(Address))
            {
                OnError(ScanErrors.EmptyAddress);
                return;
            }

            // An address ending in a slash or backslash skips the file check and can only match a
            // folder.
            if (Address[Address.Length - 1] != '/' && Address[Address.Length - 1] != '\\' && File.Exists(Address))
            {
                // Process the file
                stopwatch = Stopwatch.StartNew();
                Process(Address);
            }
            else if (Directory.Exists(Address))
            {
                // Scan the folder
                stopwatch = Stopwatch.StartNew();
                Scan(Address);
            }
            else
            {
                OnError(FileOrFolderNotFoundError, "");
                return;
            }

            switch (options.Measure)
            {
                case FilesMeasureType.TotalSize:
                    if (IsTimeOut())
                    {
                        OnError(ScanErrors.Timeout);
                        return;
                    }
                    OnSucceeded(size, string.Format("{0} bytes in {1} files.", size, count));
                    break;
                case FilesMeasureType.ReadSpeed:
                    if (count > 0)
                    {
                        // One millisecond is added so the division never hits zero; for example,
                        // 64000 bytes in 99 ms elapsed gives msec 100 and 640000 bytes per second.
                        long msec = stopwatch.ElapsedMilliseconds + 1;
                        long bytesPerSecond = size * 1000 / msec;
                        // Unlike the other measures, a read-speed scan that overran the timeout
                        // still succeeds, with the rate over the bytes read so far.
                        if (msec <= options.TimeoutSec * 1000)
                            OnSucceeded(bytesPerSecond, string.Format("{0} bytes read from {1} files in {2} ms.", size, count, msec));
                        else
                            OnSucceeded(bytesPerSecond, string.Format("{0} bytes read from {1} files until timeout.", size, count));
                    }
                    else
                    {
                        if (IsTimeOut())
                        {
                            OnError(ScanErrors.Timeout);
                            return;
                        }
                        OnError(FilesNotFoundError, "");
                        return;
                    }
                    break;
                default:
                    if (IsTimeOut())
                    {
                        OnError(ScanErrors.Timeout);
                        return;
                    }
                    OnSucceeded(count, "");
                    break;
            }
        }

        void Scan(string path)
        {
            var mask = options.Mask;
            if (string.IsNullOrEmpty(mask))
                mask = "*";
            // Only files are filtered by the mask, which defaults to "*"; every subfolder is
            // descended into whatever the mask is.
            foreach(var file in Directory.EnumerateFiles(path, mask))
            {
                Process(file);
                if (IsTimeOut())
                    return;
            }
            foreach(var dir in Directory.EnumerateDirectories(path))
            {
                Scan(dir);
                if (IsTimeOut())
                    return;
            }
        }

        void Process(string file)
        {
            // Files last written more than the given number of days ago are skipped and not
            // counted; the age is fractional, so with 7 days a file 7.5 days old is skipped.
            if (options.NotOlderDays > 0)
            {
                var now = DateTime.Now;
                var filetime = new FileInfo(file).LastWriteTime;
                if ((now - filetime).TotalDays > options.NotOlderDays)
                    return;
            }

            // Each file that passes the age filter is counted before it is measured, so empty
            // files count too, and a read-speed scan of them succeeds with zero bytes.
            ++count;
            switch (options.Measure)
            {
                case FilesMeasureType.TotalSize:
                    size += new FileInfo(file).Length;
                    break;
                case FilesMeasureType.ReadSpeed:
                    Read(file);
                    break;
            }
        }

        void Read(string file)
        {
            using (var fs = new FileStream(file, FileMode.Open, FileAccess.Read))
            {
                // Because the timeout is checked after each chunk, at least one chunk of each file
                // is read and added even when time has already run out.
                do
                {
                    if (buffer == null)
                        buffer = new byte[1024 * 32];

                    int read = fs.Read(buffer, 0, buffer.Length);
                    if (read <= 0)
                        break;

                    size += read;
                }
                while (!IsTimeOut());
            }
        }


        bool IsTimeOut()
        {
            return stopwatch.ElapsedMilliseconds > options.TimeoutSec * 1000;
        }
    }
}
