/*
 * Gathers every digital, analog, serial, counter and CAN point exposed by the devices that
 * DeviceManager lists into one process-wide set of typed lists. The single instance is created
 * lazily on first access to Instance, and its constructor fills the lists through Reconfigure.
 * Callers read the points through read-only wrappers over those same lists, so a later Reconfigure
 * changes what an already obtained collection shows. Reconfigure records in the shared m_isValid
 * flag whether the last rebuild finished.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Taldeto.IO
{
	/// <summary>
	/// Singleton class that collects the points of all the Devices
	/// </summary>
    [CLSCompliant( true )]
    public sealed class IOManager
    {
        #region Singleton
        /// <summary>
        /// Lock object for the double-checked creation in Instance; volatile on m_instance means a
        /// thread that sees it non-null outside the lock also sees a fully built object.
        /// </summary>
        static readonly object m_syncObject = new object();
        static volatile IOManager m_instance;
        #endregion
        
        #region Variables
        /// <summary>
        /// Shared by the whole type: true after a rebuild that went through every device, false
        /// when the last Reconfigure threw, in which case the lists hold only the points gathered
        /// before the failure.
        /// </summary>
        internal static bool m_isValid;

        List<AnalogInPoint> m_analogInPoints;
        List<AnalogOutPoint> m_analogOutPoints;
        List<DigitalInPoint> m_digitalInPoints;
        List<DigitalOutPoint> m_digitalOutPoints;
        List<SerialPoint> m_serialPoints;
        List<Counter> m_counters;
        List<CanPoint> m_canPoints;
        #endregion

        #region Constructors
        /// <summary>
        /// Private so instances come only through Instance. The lists must exist before Reconfigure
        /// runs, because it clears them first.
        /// </summary>
        private IOManager()
        {
            m_digitalInPoints = new List<DigitalInPoint>();
            m_digitalOutPoints = new List<DigitalOutPoint>();
            m_analogInPoints = new List<AnalogInPoint>();
            m_analogOutPoints = new List<AnalogOutPoint>();
            m_serialPoints = new List<SerialPoint>();
            m_counters = new List<Counter>();
            m_canPoints = new List<CanPoint>();
            
            m_isValid = true;
            // If Reconfigure throws here, the exception leaves m_instance unassigned, so the next
            // access to Instance tries the construction again.
            Reconfigure();
        }
        #endregion

        #region Properties
        public static IOManager Instance
		{
            get 
			{
                // The outer check skips the lock once the instance exists; the inner one, under
                // the lock, stops two threads that both saw null from each building an instance.
                if( m_instance == null )
				{
                    lock( m_syncObject )
					{
                        if( m_instance == null )
                            m_instance = new IOManager();
                    }
                }
                return m_instance;
            }
        }

        /// <summary>
        /// Each wrapper is a view over the internal list, not a snapshot: callers cannot change it,
        /// but it shows the new contents after any later Reconfigure.
        /// </summary>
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
        /// Rebuilds the point lists from the devices
        /// </summary>
		public void Reconfigure()
		{
			// Clearing first means points of devices no longer listed disappear, and a repeated
			// call does not add the same points twice.
			m_digitalOutPoints.Clear();
            m_digitalInPoints.Clear();
            m_analogInPoints.Clear();
            m_analogOutPoints.Clear();
            m_serialPoints.Clear();
            m_counters.Clear();
            m_canPoints.Clear();

			try
			{
                // Points are appended device by device, so each list keeps the order of
                // DeviceManager.Instance.Devices and, within one device, that device's own order.
                foreach( var device in DeviceManager.Instance.Devices )
                {
                    foreach( var di in device.DigitalInPoints )
                        m_digitalInPoints.Add( di );

                    foreach( var dout in device.DigitalOutPoints )
                        m_digitalOutPoints.Add( dout );

                    foreach( var ai in device.AnalogInPoints )
                        m_analogInPoints.Add( ai );

                    foreach( var ao in device.AnalogOutPoints )
                        m_analogOutPoints.Add( ao );

                    foreach( var ser in device.SerialPoints )
                        m_serialPoints.Add( ser );

                    foreach( var cnter in device.Counters )
                        m_counters.Add( cnter );

                    foreach( var can in device.CanPoints )
                        m_canPoints.Add( can );
                }
                m_isValid = true;
            }
            catch (System.Exception)
            {
                // The flag is lowered before rethrowing so code catching the exception can tell
                // the lists are incomplete; the bare throw keeps the original stack trace.
                m_isValid = false;
                throw;
            }
        }
        #endregion
	}
}
