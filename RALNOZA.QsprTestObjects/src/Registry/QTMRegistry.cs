using System;
using System.Collections.Generic;
using System.IO;
using RALNOZA.QsprShared.Trace;
using RALNOZA.QsprTestObjects.Tests.Base;

namespace RALNOZA.QsprTestObjects.Registry
{
    /// <summary>
    /// The scheduler's registry of execution targets and loaded test containers. Tests name their
    /// target (TestProperties.TargetName, "This PC" by default); global variables set here reach
    /// every target. It is held as QTMData.theRegistry and exposed as Scheduler.Registry.
    /// </summary>
    [Serializable]
    public class QTMRegistry
    {
        public const string THIS_PC = "This PC";

        /// <summary>
        /// The scheduler whose kernels and environment the targets use.
        /// </summary>
        public Scheduler scheduler;

        private List<QTMTarget> targets = new List<QTMTarget>();
        private List<QTMTestContainer> containers = new List<QTMTestContainer>();

        /// <summary>
        /// Creates the registry with the "This PC" target.
        /// </summary>
        public QTMRegistry()
        {
            AddTarget(new QTMThisPCTarget(THIS_PC));
        }

        public QTMRegistry(Scheduler scheduler)
            : this()
        {
            this.scheduler = scheduler;
        }

        /// <summary>
        /// The containers loaded through this registry.
        /// </summary>
        public List<QTMTestContainer> Containers
        {
            get { return containers; }
        }

        public void AddTarget(QTMTarget target)
        {
            target.theRegistry = this;
            targets.Add(target);
        }

        /// <summary>
        /// The target of the given name; an empty name means "This PC".
        /// </summary>
        /// <exception cref="TargetNotFoundException">No target has that name.</exception>
        public QTMTarget GetTarget(string targetName)
        {
            if (string.IsNullOrEmpty(targetName))
                targetName = THIS_PC;
            foreach (QTMTarget target in targets)
            {
                if (string.Compare(target.Name, targetName.Trim(), true) == 0)
                    return target;
            }
            throw new TargetNotFoundException("Target " + targetName + " not found.");
        }

        /// <summary>
        /// Loads a container into the kernel of its type on the given target. A container already
        /// loaded is not loaded again.
        /// </summary>
        /// <param name="listOfTests">The tests of the container separated by ','</param>
        public bool LoadContainer(QTMTestTypes containerType, string containerName, ref string listOfTests, string targetName = THIS_PC)
        {
            if (FindContainer(containerType, containerName) != null)
                return true;

            QTMTestContainer container = new QTMTestContainer(containerName, containerType, this);
            if (GetTarget(targetName).LoadContainer(container, ref listOfTests))
            {
                containers.Add(container);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Loads the container of every test in the tree. Returns false when a container could not
        /// be loaded; the target has then reported it.
        /// </summary>
        public bool LoadContainers(FolderTest tree)
        {
            bool allLoaded = true;
            foreach (BaseTest test in tree.TestList)
            {
                if (test is FolderTest)
                {
                    allLoaded &= LoadContainers((FolderTest)test);
                }
                else if (test.ContainerType.HasValue && test.ContainerName.Length > 0)
                {
                    string listOfTests = "";
                    allLoaded &= LoadContainer(test.ContainerType.Value, test.ContainerName, ref listOfTests, test.Properties.TargetName);
                }
            }
            return allLoaded;
        }

        public void UnloadContainer(QTMTestTypes containerType, string containerName, string targetName = THIS_PC)
        {
            QTMTestContainer container = FindContainer(containerType, containerName);
            GetTarget(targetName).UnloadContainer(containerType, containerName);
            if (container != null)
                containers.Remove(container);
        }

        private QTMTestContainer FindContainer(QTMTestTypes containerType, string containerName)
        {
            foreach (QTMTestContainer container in containers)
            {
                if (container.ContainerType == containerType && string.Compare(container.Name, containerName, true) == 0)
                    return container;
            }
            return null;
        }

        /// <summary>
        /// Full path of the container (the shared library, script or VI) that holds the test; empty
        /// for a node without a container.
        /// </summary>
        public string GetTestModulePath(BaseTest test)
        {
            if (string.IsNullOrEmpty(test.ContainerName))
                return "";
            return Path.GetFullPath(test.ContainerName);
        }

        public void SetGlobalVariable(string Name, string Value)
        {
            foreach (QTMTarget target in targets)
                target.SetGlobalVariable(Name, Value);
        }

        public void SetGlobalVariable(string Name, object Value)
        {
            foreach (QTMTarget target in targets)
                target.SetGlobalVariable(Name, Value);
        }

        public void SetGlobalVariable(string Name, int Value)
        {
            foreach (QTMTarget target in targets)
                target.SetGlobalVariable(Name, Value);
        }

        /// <summary>
        /// Shuts down the kernels of every target.
        /// </summary>
        public void CloseKernels()
        {
            foreach (QTMTarget target in targets)
            {
                try
                {
                    target.CloseKernels();
                }
                catch (Exception ex)
                {
                    TraceMessage.Write(ToString(), "CloseKernels " + target.Name + " " + ex.Message, TraceMessageType.Error);
                }
            }
        }
    }
}
