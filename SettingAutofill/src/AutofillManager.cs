/*
 * Wraps the native autofill manager so settings code can connect to the service, list installed
 * autofill service apps, and read or change the active one. Initialize must run first: it creates
 * and connects a native handle that every other call passes down. That handle and the initialized
 * flag are static, so all instances share them. Each native call's error code is logged and turned
 * into an exception, and Dispose releases the shared handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

using static Interop.AutofillManagerCSharp;
using AutofillManagerCSharp = Interop.AutofillManagerCSharp;

namespace SettingAutofill
{
    public class AutofillManager: IDisposable
    {
        internal static SafeAMHandle _AMHandle = null;
        internal static bool _isInitialized = false;
        private bool _disposed = false;
        /// <summary>
        /// Holding the delegate in a field keeps it reachable while native code may still call it.
        /// </summary>
        private ConnectionStatusChangedCallback _connectionCb = null;

        public event EventHandler<ConnectionStatusEventArgs> ConnectionStatusChanged = null;

        public AutofillManager() { }

        ~AutofillManager() { Dispose(false); }

        public void Initialize()
        {
            Tizen.Log.Info(AutofillManagerCSharp.LogTag, string.Format("Initialize AutofillManager. already initialized : {0}", _isInitialized.ToString()));

            // Calling Initialize again releases the previous handle before creating a new one, and
            // leaves the manager uninitialized until the new one is connected.
            _AMHandle?.Dispose();
            _AMHandle = null;
            _isInitialized = false;

            _connectionCb = (IntPtr AMHandle, AutofillManagerErrorCode result, ConnectionStatus status, IntPtr userData) =>
            {
                ConnectionStatusEventArgs e = new ConnectionStatusEventArgs(result, status);
                // The event is raised with a null sender.
                ConnectionStatusChanged?.Invoke(null, e);
            };

            // If creation fails, the method throws before connecting, and the handle stays null.
            AutofillManagerErrorCode ret = AutofillManagerCSharp.AutofillManagerCreate(out SafeAMHandle handle);
            if (ret != AutofillManagerErrorCode.None)
            {
                Tizen.Log.Error(AutofillManagerCSharp.LogTag, "Initialize Failed with error " + ret);
                throw AutofillManagerError.CreateException(ret);
            }

            ret = AutofillManagerCSharp.AutofillManagerConnect(handle, _connectionCb, IntPtr.Zero);
            if (ret != AutofillManagerErrorCode.None)
            {
                Tizen.Log.Error(AutofillManagerCSharp.LogTag, "Failed to connect " + ret);
                // The handle was created but never stored, so it is released here before throwing.
                // A failed connect therefore leaves _AMHandle null and _isInitialized false.
                handle.Dispose();
                throw AutofillManagerError.CreateException(ret);
            }

            // The shared fields are assigned only after both create and connect succeed.
            _AMHandle = handle;
            _isInitialized = true;
        }

        public List<string> GetAutofillServices()
        {
            List<string> autofillServices = new List<string>();
            // Each call converts the native ANSI app id to a string and appends it to the list the
            // method returns. Returning true lets the enumeration go on to the next service.
            AutofillServiceCallback cb = (IntPtr appid, IntPtr userData) =>
            {
                string id = Marshal.PtrToStringAnsi(appid);
                Tizen.Log.Debug(AutofillManagerCSharp.LogTag, "App ID : " + id);
                autofillServices.Add(id);
                return true;
            };
            AutofillManagerErrorCode ret = AutofillManagerCSharp.AutofillManagerForeachAutofillService(_AMHandle, cb, IntPtr.Zero);
            if (ret != AutofillManagerErrorCode.None)
            {
                Tizen.Log.Error(AutofillManagerCSharp.LogTag, "GetAutofillServices Failed with error " + ret);
                throw AutofillManagerError.CreateException(ret);
            }
            return autofillServices;
        }

        public string GetAutofillService()
        {
            string appId;
            AutofillManagerErrorCode ret = AutofillManagerCSharp.AutofillManagerGetAutofillService(_AMHandle, out appId);
            if (ret != AutofillManagerErrorCode.None)
            {
                Tizen.Log.Error(AutofillManagerCSharp.LogTag, "GetAutofillService Failed with error " + ret);
                throw AutofillManagerError.CreateException(ret);
            }
            return appId;
        }

        public void SetAutofillService(string appId)
        {
            AutofillManagerErrorCode ret = AutofillManagerCSharp.AutofillManagerSetAutofillService(_AMHandle, appId);
            if (ret != AutofillManagerErrorCode.None)
            {
                Tizen.Log.Error(AutofillManagerCSharp.LogTag, "SetAutofillService Failed with error " + ret);
                throw AutofillManagerError.CreateException(ret);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            // From the finalizer, disposing is false, so the SafeAMHandle is not touched here; a
            // SafeHandle releases itself through its own finalization. Because the handle is
            // static, disposing any instance releases it for all instances.
            if (disposing)
            {
                _AMHandle?.Dispose();
                _AMHandle = null;
                _isInitialized = false;
                Tizen.Log.Info(AutofillManagerCSharp.LogTag, "Safe handle dispose");
            }
            _disposed = true;
        }
    } // class AutofillManager
}
