using System.ComponentModel;

namespace Taldeto.Threading
{
    /// <summary>
    /// Represents the method that will handle the Taldeto.Threading.WorkerThread.RunWorkerCompleted event of a Taldeto.Threading.WorkerThread.
    /// </summary>
    public delegate void RunWorkerCompletedEventHandler(object sender, RunWorkerCompletedEventArgs e);
}
