/*
 * Carries one parameter change to event handlers: the changed ParameterCls, its ParameterState, a
 * cause text, and whether the change applies to all parameters. All four are fixed at construction
 * and exposed read-only.
 */
using System;

namespace RALNOZA.QsprTestObjects.Parameters
{
    // event args: data for the parameter Change Event
    public class ParameterChangeEventArgs : EventArgs
    {
        private ParameterCls parameter;
        private ParameterState state;
        /// <summary>
        /// The constructor always overwrites this empty default, so passing a null cause yields a
        /// null Cause.
        /// </summary>
        private string cause = "";
        private bool updateChangesToAll;

        public ParameterChangeEventArgs(ParameterCls parameter, ParameterState state, string cause, bool updateChangesToAllParams)
        {
            this.parameter = parameter;
            this.state = state;
            this.cause = cause;
            this.updateChangesToAll = updateChangesToAllParams;
        }

        public ParameterCls Parameter
        {
            get { return this.parameter; }
        }

        public ParameterState State
        {
            get { return this.state; }
        }

        public string Cause
        {
            get { return this.cause; }
        }
        public bool UpdateChangesToAll
        {
            get { return this.updateChangesToAll; }
        }

    }
}
