using System;

namespace Taldeto
{
    /// <summary>
    /// A named software component and its version, such as the OS runtime.
    /// </summary>
    [CLSCompliant(true)]
    public class Component
    {
        #region Constructors

        public Component(string name, Version version)
        {
            Name = name;
            Version = version;
        }

        #endregion

        #region Properties

        public string Name { get; private set; }

        public Version Version { get; private set; }

        #endregion
    }
}
