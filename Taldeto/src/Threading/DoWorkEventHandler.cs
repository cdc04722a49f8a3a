using System.ComponentModel;

namespace Taldeto.Threading
{
	/// <summary>
	/// Represents the method that will handle the Taldeto.Threading.WorkerThread.DoWork event of a Taldeto.Threading.WorkerThread.
	/// </summary>
    public delegate void DoWorkEventHandler(object sender, DoWorkEventArgs e);
}
