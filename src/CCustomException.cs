using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using custom_exception;

namespace custom_exception
{
    /// <summary>
    /// The library's own error: a numeric code from ErrorFactory plus the detail text that the
    /// throwing code adds.
    /// </summary>
    internal class CCustomException : Exception
    {
        private readonly StringBuilder details = new StringBuilder();

        internal CCustomException(uint code, string typeName, string method, string stackTrace)
        {
            Code = code;
            TypeName = typeName;
            Method = method;
        }

        internal uint Code { get; }

        private string TypeName { get; }

        private string Method { get; }

        public override string Message
        {
            get
            {
                return string.Format(CultureInfo.InvariantCulture, "Error {0} in {1}.{2}{3}", Code, TypeName, Method, details);
            }
        }

        public void AddErrorMessage(string message)
        {
            details.Append(": ").Append(message);
        }

        /// <summary>Attaches a context message to an exception that is not a CCustomException.</summary>
        public static void AddOtherErrorMessage(string message, Exception ex)
        {
            ex.Data["ErrorMessage"] = message;
        }
    }
}

namespace cpservices
{
    /// <summary>Builds the coded errors and records the exceptions that the builder swallows.</summary>
    internal static class ErrorFactory
    {
        public static CCustomException Create(uint code, string typeName, string method, string stackTrace)
        {
            return new CCustomException(code, typeName, method, stackTrace);
        }

        public static void Handle(Exception ex)
        {
            Trace.TraceError("{0} {1}", ex.Message, ex.Data["ErrorMessage"]);
        }

        /// <summary>The code of a coded error.</summary>
        public static uint GetCode(CCustomException ex)
        {
            return ex.Code;
        }
    }
}
