/*
 * Defines exception types that derive from HandledHttpException, each passing a fixed
 * ExceptionCode and the caller's list of ServerFail entries to the base constructor. The types add
 * no members of their own and differ only in which code they supply.
 */
using System.Collections.Generic;
using SyleRex.TG.Core.Model;


namespace SyleRex.TG.Core.Exceptions
{
    /// <summary>
    /// Pairs a missing vendor user data key with the NOT_FOUND code.
    /// </summary>
    public class VendorUserDataKeyNotFoundException : HandledHttpException
    {
        public VendorUserDataKeyNotFoundException(List<ServerFail> Failures)
            : base(ExceptionCode.NOT_FOUND, Failures) { }
    }



    public class InvalidTokenException : HandledHttpException
    {
        public InvalidTokenException(List<ServerFail> Failures)
            : base(ExceptionCode.INVALID_TOKEN, Failures) { }
    }


    public class EmptyVortexConfigException : HandledHttpException
    {
        /// <summary>
        /// Three types here pass INTERNAL_FAILURE, so code alone cannot tell them apart; only the
        /// exception type can.
        /// </summary>
        public EmptyVortexConfigException(List<ServerFail> failures)
            : base(ExceptionCode.INTERNAL_FAILURE, failures) { }
    }


    public class PermissionDeniedException : HandledHttpException
    {
        public PermissionDeniedException(List<ServerFail> failures)
            : base(ExceptionCode.PERMISSION_DENIED, failures) { }
    }


    public class BadVaultConfigException : HandledHttpException
    {
        public BadVaultConfigException(List<ServerFail> failures)
            : base(ExceptionCode.INTERNAL_FAILURE, failures) { }
    }


    public class SonarException : HandledHttpException
    {
        public SonarException(List<ServerFail> failures)
            : base(ExceptionCode.INTERNAL_FAILURE, failures) { }
    }
}
