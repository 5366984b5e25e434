using System;
using System.Diagnostics;

sealed class ProcessRunner
{
    public static string RunProcess(string arguments) { return RunProcess(arguments, 0); }
    /// <summary>
    /// A timeout of 0 waits without limit; any other value is the wait in milliseconds. An empty or
    /// null argument string skips launching and returns an empty string.
    /// </summary>
    public static string RunProcess(string arguments, int timeout)
    {
        var output = String.Empty;
        if (arguments != null && !arguments.Equals(String.Empty))
        {
            var process = new Process();
            var startInfo = new ProcessStartInfo();
            startInfo.FileName = StringTable.Get(-922842290);
            startInfo.Arguments = StringTable.Get(-922842248) + arguments;
            // UseShellExecute must stay false, because output can only be redirected when the
            // shell is not used.
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardInput = false;
            startInfo.RedirectStandardOutput = true;
            process.StartInfo = startInfo;
            try
            {
                if (process.Start())
                {
                    if (timeout == 0)
                    {
                        process.WaitForExit(); //阻塞线程
                    }
                    else
                    {
                        process.WaitForExit(timeout); //阻塞线程
                    }
                    // Output is read only after the wait, so a tool that fills the output pipe can
                    // block until the timeout, or forever when the timeout is 0. After a timed-out
                    // wait the read still blocks until the tool ends.
                    output = process.StandardOutput.ReadToEnd();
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
