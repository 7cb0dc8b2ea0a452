/*
 * Checks a Windows service over WMI by selecting the State of the Win32_Service row whose Name
 * equals the configured service name. Namespace and Query give the base WMI scanner the query
 * text. GetDetails turns the returned values into a message, and OnCompleted maps them to a
 * result. Both methods treat values[0] as the State column and treat an empty list as a missing
 * service.
 */
namespace Sysavik.NetViewer.Plugins.Service
{
    using Sysavik.NetViewer.Plugins.API;
    using Sysavik.NetViewer.Plugins.WMI;
    using System;
    using System.Collections.Generic;

    #region Public Classes

    public class ServiceScanner : AbstractWmiScanner
    {
        #region Private Fields

        /// <summary>
        /// These error codes go to OnError so that a stopped service can be told apart from one
        /// that does not exist.
        /// </summary>
        private const int ServiceIsNotRunning = 50100;
        private const int ServiceNotFound = 50101;

        #endregion Private Fields

        #region Public Constructors

        public ServiceScanner(string address, Login login, ServiceOptions options, ScanCompletedCallback callback, object userObject)
            : base(address, login, null, options, callback, userObject)
        {
        }

        #endregion Public Constructors

        #region Protected Properties

        protected override string Namespace => @"root\cimv2";

        protected override string Query
        {
            get
            {
                ServiceOptions o = (ServiceOptions)Options;

                // The name is escaped so that a quote in it cannot end the WQL string literal; for
                // example, O'Neil becomes O\'Neil.
                return "select State from Win32_Service where Name='" + EscapeWql(o.ServiceName) + "'";
            }
        }

        #endregion Protected Properties

        #region Protected Methods

        protected override string GetDetails(List<string> props, List<object> values)
        {
            ServiceOptions o = (ServiceOptions)Options;
            string details;

            if (values.Count > 0)
            {
                string value = Convert.ToString(values[0]);
                // For example, State "Stopped" for service svc gives "Service 'svc' is stopped".
                details = $"Service '{o.ServiceName}' is {value.ToLower()}";
            }
            else
                details = "Service name: " + o.ServiceName;

            return details;
        }

        protected override void OnCompleted(List<object> values, string details)
        {
            if (values.Count > 0)
            {
                string value = Convert.ToString(values[0]);
                // The comparison is exact and case-sensitive, so any other state, such as
                // "Stopped" or "Start Pending", is reported as ServiceIsNotRunning.
                if (value == "Running")
                    OnSucceeded(value, details);
                else
                    OnError(ServiceIsNotRunning, details);
            }
            else
                OnError(ServiceNotFound, details);
        }

        #endregion Protected Methods

        #region Private Methods

        private static string EscapeWql(string value)
        {
            // Null or empty input is returned unchanged; an empty name makes the query match
            // Name=''.
            if (string.IsNullOrEmpty(value))
                return value;

            // Backslashes are doubled first, so the backslashes added before quotes are not
            // doubled again; for example, a\b'c becomes a\\b\'c.
            return value.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        #endregion Private Methods
    }

    #endregion Public Classes
}
