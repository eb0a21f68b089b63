/*
 * Holds one set of change flags for a tree and its loops, and calls one shared handler after each
 * write to any of them. Each property setter stores its value and then runs FireChangedEvent,
 * which invokes RegistrationChanged if a handler is attached. The handler gets no arguments, so it
 * has to read the properties to learn what changed. Reset logs a trace line and then clears every
 * flag through its property, so an attached handler sees each step.
 */
using RALNOZA.QsprShared.Trace;

namespace RALNOZA.QsprShared.GlobalData
{
    /// <summary>
    ///  Used to handle Tree registration status. 
    /// </summary>
    public class TreeRegistrationStatus
    {
        #region Variables
        /// <summary>
        /// These four public fields back the Loop properties below. Assigning a field directly
        /// changes the flag without calling RegistrationChanged; only the matching property raises
        /// the notification.
        /// </summary>
        public bool loopSelectionChanged = false;
        public bool loopRowDeleted = false;
        public bool loopValueChanged = false;
        public bool loopChanged = false;
        /// <summary>
        /// This is a plain delegate field, not an event: assigning with = replaces any handler
        /// already attached, while += adds another. It stays null until a caller sets it.
        /// </summary>
        public OnRegistrationChanged RegistrationChanged;
        public delegate void OnRegistrationChanged();
        #endregion

        #region private variables
        private bool treeConfigChanged = false;
        private bool treeChanged = false;
        private bool parameterAttributeChanged = false;
        private bool registryChanged = false;
        private bool synchronized = false;
        private bool treeSelectionChanged = false;
        private bool treeNodeDeleted = false;
        private bool pluginDataChanged = false;
        private bool linkedTreeChanged = false;
        #endregion

        #region public properties
        public bool TreeConfigChanged
        {
            get
            {
                return treeConfigChanged;
            }
            set
            {
                treeConfigChanged = value;
                // The call comes after the store, so the handler already reads the new value;
                // every setter below follows the same order. Setting a flag to the value it
                // already holds still fires, because no comparison is made.
                FireChangedEvent();
            }
        }
        public bool TreeChanged
        {
            get
            {
                return treeChanged;
            }
            set
            {
                treeChanged = value;
                FireChangedEvent();
            }
        }
        public bool ParameterAttributeChanged
        {
            get
            {
                return parameterAttributeChanged;
            }
            set
            {
                parameterAttributeChanged = value;
                FireChangedEvent();
            }
        }
        public bool RegistryChanged
        {
            get
            {
                return registryChanged;
            }
            set
            {
                registryChanged = value;
                FireChangedEvent();
            }
        }
        public bool Synchronized
        {
            get
            {
                return synchronized;
            }
            set
            {
                synchronized = value;
                FireChangedEvent();
            }
        }
        public bool TreeSelectionChanged
        {
            get
            {
                return treeSelectionChanged;
            }
            set
            {
                treeSelectionChanged = value;
                FireChangedEvent();
            }
        }
        public bool TreeNodeDeleted
        {
            get
            {
                return treeNodeDeleted;
            }
            set
            {
                treeNodeDeleted = value;
                FireChangedEvent();
            }
        }
        public bool PluginDataChanged
        {
            get
            {
                return pluginDataChanged;
            }
            set
            {
                pluginDataChanged = value;
                FireChangedEvent();
            }
        }
        public bool LinkedTreeChanged
        {
            get
            {
                return linkedTreeChanged;
            }
            set
            {
                linkedTreeChanged = value;
                FireChangedEvent();
            }
        }
        public bool LoopSelectionChanged
        {
            get
            {
                return loopSelectionChanged;
            }
            set
            {
                loopSelectionChanged = value;
                FireChangedEvent();
            }
        }
        public bool LoopRowDeleted
        {
            get
            {
                return loopRowDeleted;
            }
            set
            {
                loopRowDeleted = value;
                FireChangedEvent();
            }
        }
        public bool LoopValueChanged
        {
            get
            {
                return loopValueChanged;
            }
            set
            {
                loopValueChanged = value;
                FireChangedEvent();
            }
        }
        public bool LoopChanged
        {
            get
            {
                return loopChanged;
            }
            set
            {
                loopChanged = value;
                FireChangedEvent();
            }
        }
        #endregion

        #region Public Methods
        private void FireChangedEvent()
        {
	        // With no handler attached, a setter only stores its flag; this null check keeps the
	        // invocation from throwing NullReferenceException.
	        if(RegistrationChanged!=null) 
	        {
		        RegistrationChanged(); //fire the event
	        }
        }

        /// <summary>
        /// Clears all thirteen flags, including the four Loop flags, and writes a trace entry first
        /// so the reset shows in the trace file.
        /// </summary>
        public void Reset()
        {
            //Update tracefile
            TraceMessage.Write(this.ToString(), "Reset()",TraceMessageType.Trace);
            // Each assignment goes through a setter, so with a handler attached it runs thirteen
            // times, once per flag. On the first call only TreeConfigChanged has been cleared and
            // the other twelve flags still hold their old values; a handler must not treat any
            // single call as the end of the reset.
            TreeConfigChanged = false;
            TreeChanged =false;
            ParameterAttributeChanged = false;
            RegistryChanged = false;
            Synchronized = false;
            TreeSelectionChanged = false;
            TreeNodeDeleted = false;
            PluginDataChanged = false;
            LinkedTreeChanged = false;
            LoopSelectionChanged = false;
            LoopChanged = false;
            LoopRowDeleted = false;
            LoopValueChanged = false;
        }
        #endregion

    }
}
