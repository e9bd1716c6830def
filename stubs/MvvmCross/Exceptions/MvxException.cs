// Stands in for MvvmCross (MvvmCross.Exceptions): the exception types the app catches.
using System;

namespace MvvmCross.Exceptions
{
    public class MvxException : Exception
    {
        public MvxException() { }
        public MvxException(string message) : base(message) { }
        public MvxException(string messageFormat, params object[] args) : base(args == null || args.Length == 0 ? messageFormat : string.Format(messageFormat, args)) { }
        public MvxException(Exception innerException, string messageFormat, params object[] args) : base(args == null || args.Length == 0 ? messageFormat : string.Format(messageFormat, args), innerException) { }
    }

    public class MvxIoCResolveException : MvxException
    {
        public MvxIoCResolveException(string message) : base(message) { }
        public MvxIoCResolveException(string messageFormat, params object[] args) : base(messageFormat, args) { }
    }
}
