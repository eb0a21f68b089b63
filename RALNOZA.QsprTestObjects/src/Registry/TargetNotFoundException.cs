/*
 * Declares an ApplicationException subtype whose three constructors pass an optional message and
 * optional inner exception straight to the base class.
 */
using System;

namespace RALNOZA.QsprTestObjects.Registry
{
    public class TargetNotFoundException : ApplicationException
    {
        public TargetNotFoundException()
        {
        }

        public TargetNotFoundException(string message) : base(message)
        {
        }

        public TargetNotFoundException(string message, Exception innerEx) : base(message, innerEx)
        {
        }
    }
}
