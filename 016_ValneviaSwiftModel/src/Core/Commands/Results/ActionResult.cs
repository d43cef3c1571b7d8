/*
 * Holds the outcome of one action on a parameter address, with its error code and message; a null
 * address throws, while the message may be null.
 */
using System;
using Valnevia.Swift.Model.DLMS;

namespace Valnevia.Swift.Model.Core.Commands.Results
{
    internal class ActionResult
    {
        public readonly ParameterAddress Action;
        public readonly int ErrorCode;
        public readonly string ErrorMessage;

        public ActionResult(ParameterAddress action, int errorCode, string errorMessage)
        {
            Action = action ?? throw new ArgumentNullException("action");
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
        }
    }
}
