using System.ComponentModel;

namespace Taldeto.Threading
{
    /// <summary>
    /// Represents the method that will handle the Taldeto.Threading.WorkerThread.ProgressChanged event of a Taldeto.Threading.WorkerThread.
    /// </summary>
    public delegate void ProgressChangedEventHandler(object sender, ProgressChangedEventArgs e);
}
