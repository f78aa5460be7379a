/*
 * Tests ExecuteImmediateJob by running shell commands through sh: RunJob returns the process exit
 * code, captured stdout lands in CapturedOutput line by line, and a missing program yields -1 with
 * ErrMsg set.
 */
using System.Threading.Tasks;
using Xunit;

namespace Zensaro.WorkflowFramework.Tests
{
    public class ExecuteImmediateJobTests
    {
        [Fact]
        public void RunJobReturnsTheExitCode()
        {
            using (ExecuteImmediateJob job = new ExecuteImmediateJob())
            {
                Assert.Equal(3, job.RunJob("sh", "-c \"exit 3\""));
            }
        }

        [Fact]
        public void CaptureKeepsEachLineAndTheExitCode()
        {
            using (ExecuteImmediateJob job = new ExecuteImmediateJob())
            {
                Assert.Equal(2, job.RunJob("sh", "-c \"echo one; echo two; exit 2\"", true));
                Assert.Equal("one\ntwo\n", job.CapturedOutput);
            }
        }

        [Fact]
        public void CaptureEndsAJobThatReadsStandardInput()
        {
            using (ExecuteImmediateJob job = new ExecuteImmediateJob())
            {
                // Running on a task lets a job that blocks on cat reading stdin fail by timeout
                // instead of hanging; only "done" is expected, so cat must get end of input at
                // once.
                Task<int> run = Task.Run(() => job.RunJob("sh", "-c \"cat; echo done\"", true));
                Assert.True(run.Wait(10000));
                Assert.Equal("done\n", job.CapturedOutput);
            }
        }

        [Fact]
        public void NoCaptureWhenCaptureOutputIsFalse()
        {
            using (ExecuteImmediateJob job = new ExecuteImmediateJob())
            {
                Assert.Equal(0, job.RunJob("sh", "-c \"echo one\"", false));
                // With capture off, nothing is collected, so CapturedOutput stays empty.
                Assert.Equal(string.Empty, job.CapturedOutput);
            }
        }

        [Fact]
        public void MissingProgramGivesMinusOneAndErrMsg()
        {
            using (ExecuteImmediateJob job = new ExecuteImmediateJob())
            {
                Assert.Equal(-1, job.RunJob("no-such-program-here", ""));
                Assert.NotEmpty(job.ErrMsg);
                // ErrMsg is cleared here so the next assert shows the capture path sets it anew.
                job.ErrMsg = string.Empty;
                Assert.Equal(-1, job.RunJob("no-such-program-here", "", true));
                Assert.NotEmpty(job.ErrMsg);
            }
        }
    }
}
