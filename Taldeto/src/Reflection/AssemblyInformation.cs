using System;
using System.Reflection;

namespace Taldeto.Reflection
{
    /// <summary>
    /// Reads the identity of an assembly.
    /// </summary>
    [CLSCompliant(true)]
    public class AssemblyInformation
    {
        #region Variables

        readonly Assembly m_assembly;

        #endregion

        #region Constructors

        public AssemblyInformation(Assembly assembly)
        {
            m_assembly = assembly;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The assembly version of its name.
        /// </summary>
        public Version Version
        {
            get { return m_assembly.GetName().Version; }
        }

        #endregion
    }
}
