using System;

namespace RALNOZA.QsprTestObjects.Registry
{
    /// <summary>
    /// A test container (DLL, script, VI) that a target loads into the kernel of its type.
    /// </summary>
    [Serializable]
    public class QTMTestContainer
    {
        /// <summary>
        /// Path of the container file.
        /// </summary>
        public string Name;

        public QTMTestTypes ContainerType;

        /// <summary>
        /// The registry that loads the container; the target reaches the kernels through it.
        /// </summary>
        public QTMRegistry theRegistry;

        /// <summary>
        /// Set by the load when the kernel asks for the container's sample tests to stay hidden.
        /// </summary>
        public bool HideTests;

        public QTMTestContainer()
        {
        }

        public QTMTestContainer(string name, QTMTestTypes containerType, QTMRegistry registry)
        {
            Name = name;
            ContainerType = containerType;
            theRegistry = registry;
        }
    }
}
