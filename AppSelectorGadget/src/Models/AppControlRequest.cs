using System;
using System.Collections.Generic;
using Tizen.Applications;

namespace AppSelectorGadget.Models
{
    /// <summary>
    /// Represents an incoming app_control launch request
    /// </summary>
    public class AppControlRequest : IDisposable
    {
        public string Operation { get; set; }
        public string MimeType { get; set; }
        public string Uri { get; set; }
        public List<string> ExtraAppIds { get; set; }
        /// <summary>
        /// False for both a null list and an empty one.
        /// </summary>
        public bool HasExtraList => ExtraAppIds != null && ExtraAppIds.Count > 0;

        /// <summary>
        /// Bundle from the incoming AUL request, preserving the full bundle
        /// for potential relaunch (used by aul_forward_app for proper relaunch)
        /// </summary>
        public Tizen.Applications.Bundle ExportedBundle { get; set; }

        private bool _disposed = false;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Owns ExportedBundle: disposing frees it and nulls the property, so a later
        /// LaunchAppAsync takes the AppControl path. Repeated calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    ExportedBundle?.Dispose();
                    ExportedBundle = null;
                }
                _disposed = true;
            }
        }

        /// <summary>
        /// The finalizer passes false so the managed bundle is not touched, since it may already
        /// have been finalized.
        /// </summary>
        ~AppControlRequest()
        {
            Dispose(false);
        }
    }
}
