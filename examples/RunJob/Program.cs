/*
 * Runs a program from the first two arguments with capture on, then prints its output, exit code
 * and any error.
 */
using System;
using Zensaro.WorkflowFramework;

using (ExecuteImmediateJob job = new ExecuteImmediateJob())
{
    int exitCode = job.RunJob(args[0], args[1], true);
    Console.Write(job.CapturedOutput);
    Console.WriteLine("Exit code: " + exitCode);
    if (job.ErrMsg != string.Empty)
    {
        Console.WriteLine(job.ErrMsg);
    }
    return exitCode;
}
