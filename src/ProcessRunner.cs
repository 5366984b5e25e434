/*
 * Runs one fixed program with a fixed argument prefix followed by the caller's arguments, and
 * returns what it wrote to standard output. The one-argument overload passes a timeout of 0, which
 * waits with no limit.
 */
using System;
using System.Diagnostics;

sealed class ProcessRunner
{
    public static string RunProcess(string arguments) { return RunProcess(arguments, 0); }
    public static string RunProcess(string arguments, int timeout)
    {
        var output = String.Empty;
        // Null or empty arguments start nothing and return an empty string.
        if (arguments != null && !arguments.Equals(String.Empty))
        {
            var process = new Process();
            var startInfo = new ProcessStartInfo();
            startInfo.FileName = StringTable.Get(-922842290);
            startInfo.Arguments = StringTable.Get(-922842248) + arguments;
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardInput = false;
            startInfo.RedirectStandardOutput = true;
            process.StartInfo = startInfo;
            // Any exception is swallowed, so a failed start yields the empty string.
            try
            {
                if (process.Start())
                {
                    // Output is read while waiting, so a tool that fills the output pipe cannot
                    // block. A tool that outlives a nonzero timeout is killed so the read ends.
                    var readTask = process.StandardOutput.ReadToEndAsync();
                    // A timeout of 0 waits with no limit. Any other value is passed to WaitForExit
                    // as milliseconds, so 5000 waits five seconds.
                    if (timeout == 0)
                    {
                        process.WaitForExit(); //阻塞线程
                    }
                    else
                    {
                        if (!process.WaitForExit(timeout)) //阻塞线程
                        {
                            process.Kill();
                        }
                    }
                    output = readTask.Result;
                }
            }
            catch { }
            finally
            {
                if (process != null)
                {
                    process.Close();
                }
            }
        }

        return output;
    }
}
