using System;

namespace Taldeto.IO
{
	/// <summary>
	/// Specifies the number of stop bits used on the port.
	/// </summary>
	[CLSCompliant(true)]
	public enum StopBits
	{
        #region Members

		/// <summary>One stop bit is used.</summary>
		One,
		/// <summary> 1.5 stop bits are used.</summary>
		OnePointFive,
		/// <summary>Two stop bits are used..</summary>
		Two

        #endregion // Members
	}
}
