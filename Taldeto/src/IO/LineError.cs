using System;

namespace Taldeto.IO {
    /// <summary>
    /// A structure to represent the current state of serial port errors.
    /// </summary>
    [CLSCompliant(true)]
    public struct LineError {
        /// <summary>
        /// Each flag is set when that error condition has been reported on the line. All false
        /// means no errors.
        /// </summary>
        public bool Break;
        public bool Frame;
        public bool Parity;
        public bool TXOverrun;
        public bool RXOverrun;
    } // struct LineError
} // namespace Taldeto.IO
