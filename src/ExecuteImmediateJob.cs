using System;
using System.Diagnostics;
using System.Text;

namespace Zensaro.WorkflowFramework
{
    public class ExecuteImmediateJob : IDisposable
    {
        private StringBuilder m_outputString;
        private ProcessStartInfo m_processStartInfo;
        private Process m_process;
        public string ErrMsg = string.Empty;
        public string CapturedOutput = string.Empty;
        public int RunJob(string jobName, string arguments)
        {
            
                m_process?.Dispose();
                m_process = new Process();
                m_processStartInfo = new ProcessStartInfo();
                m_processStartInfo.CreateNoWindow = true;
                m_processStartInfo.UseShellExecute = false;
                m_processStartInfo.Arguments = arguments;
                m_processStartInfo.FileName = jobName;
                m_process.StartInfo = m_processStartInfo;
                m_process.EnableRaisingEvents = true;
                try
                {
                    m_process.Start();
                }
                catch (System.Exception ex)
                {
                    ErrMsg = ex.Message;
                    // A job's own exit code of -1 cannot be told apart from a start failure except
                    // through ErrMsg.
                    return -1;     // failed-to-start error code
                }
                m_process.WaitForExit();
                return m_process.ExitCode;
        }

        /// <summary>
        /// When captureOutput is false, runs the job as RunJob(jobName, arguments) does and captures
        /// nothing.
        /// </summary>
        public int RunJob(string jobName, string arguments,bool captureOutput)
        {
            if (!captureOutput)
            {
                return RunJob(jobName, arguments);
            }
            m_outputString = new StringBuilder();
            m_process?.Dispose();
            m_process = new Process();
            m_processStartInfo = new ProcessStartInfo();
            m_processStartInfo.CreateNoWindow = true;
            m_processStartInfo.RedirectStandardOutput = true;
            m_processStartInfo.RedirectStandardInput = true;
            m_processStartInfo.UseShellExecute = false;
            m_processStartInfo.Arguments = arguments;
            m_processStartInfo.FileName = jobName;
            m_process.StartInfo = m_processStartInfo;
            m_process.EnableRaisingEvents = true;
            m_process.OutputDataReceived += (sender, e) =>
            {
                // Each line keeps its line break; e.Data is null at end of stream and is skipped.
                if (e.Data != null)
                {
                    this.m_outputString.AppendLine(e.Data);
                }
            };
            try
            {
                m_process.Start();
            }
            catch (System.Exception ex)
            {
                ErrMsg = ex.Message;
                return -1;     // failed-to-start error code
            }
            // Standard input is closed at once, so a job that reads it sees its end and does not wait.
            m_process.StandardInput.Close();
            // Asynchronous reading must begin only after Start succeeds; it drains stdout so the
            // child cannot block on a full pipe while WaitForExit waits.
            m_process.BeginOutputReadLine();
            // The parameterless WaitForExit also waits for the asynchronous output handlers to
            // finish, so the buffer holds all output before it is read below.
            m_process.WaitForExit();
            int exitCode = m_process.ExitCode;
            m_process.CancelOutputRead();
            this.CapturedOutput = m_outputString.ToString();
            return exitCode;
            
        }

        /// <summary>
        /// Disposes the Process of the last run and drops the references.
        /// </summary>
        public void Dispose()
        {
            if (m_processStartInfo != null)
            {
                m_processStartInfo = null;
            }
            if (m_process != null)
            {
                m_process.Dispose();
                m_process = null;
            }
            if (m_outputString != null)
            {
                m_outputString = null;
            }
        }
    }
}
