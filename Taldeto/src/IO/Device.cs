using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace Taldeto.IO
{
    /// <summary>
    /// A device of the device map, with the points it offers.
    /// </summary>
    [CLSCompliant(true)]
    public class Device
    {
        #region Variables
        /// <summary>
        /// Filled by the device types; a plain device has no points.
        /// </summary>
        protected readonly List<DigitalInPoint> m_digitalInPoints = new List<DigitalInPoint>();
        protected readonly List<DigitalOutPoint> m_digitalOutPoints = new List<DigitalOutPoint>();
        protected readonly List<AnalogInPoint> m_analogInPoints = new List<AnalogInPoint>();
        protected readonly List<AnalogOutPoint> m_analogOutPoints = new List<AnalogOutPoint>();
        protected readonly List<SerialPoint> m_serialPoints = new List<SerialPoint>();
        protected readonly List<Counter> m_counters = new List<Counter>();
        protected readonly List<CanPoint> m_canPoints = new List<CanPoint>();
        #endregion

        #region Constructors
        public Device(string type)
        {
            Type = type;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The device type, as written in the type attribute of the device map.
        /// </summary>
        public string Type { get; private set; }

        public ReadOnlyCollection<DigitalInPoint> DigitalInPoints
        {
            get { return m_digitalInPoints.AsReadOnly(); }
        }

        public ReadOnlyCollection<DigitalOutPoint> DigitalOutPoints
        {
            get { return m_digitalOutPoints.AsReadOnly(); }
        }

        public ReadOnlyCollection<AnalogInPoint> AnalogInPoints
        {
            get { return m_analogInPoints.AsReadOnly(); }
        }

        public ReadOnlyCollection<AnalogOutPoint> AnalogOutPoints
        {
            get { return m_analogOutPoints.AsReadOnly(); }
        }

        public ReadOnlyCollection<SerialPoint> SerialPoints
        {
            get { return m_serialPoints.AsReadOnly(); }
        }

        public ReadOnlyCollection<Counter> Counters
        {
            get { return m_counters.AsReadOnly(); }
        }

        public ReadOnlyCollection<CanPoint> CanPoints
        {
            get { return m_canPoints.AsReadOnly(); }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Switches the electrical mode of a serial port this device drives, and returns the mode
        /// set.
        /// </summary>
        /// <exception cref="IOException">if this device does not drive the port</exception>
        public virtual ElectricalMode SetInterface(string portName, ElectricalMode mode)
        {
            throw new IOException("The device does not drive the port " + portName);
        }
        #endregion
    }
}
