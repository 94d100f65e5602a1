// Stand-in for the platform's bundle (Tizen.Applications): its items live in the native bundle stand-in
// (libbundle.so.0), so the native stand-ins that are handed its handle read them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Tizen.Applications
{
    public class SafeBundleHandle : SafeHandle
    {
        internal SafeBundleHandle(IntPtr handle) : base(IntPtr.Zero, true) => SetHandle(handle);

        public override bool IsInvalid => handle == IntPtr.Zero;

        protected override bool ReleaseHandle() => Bundle.Native.bundle_free(handle) == 0;
    }

    public class Bundle : IDisposable
    {
        public Bundle() => SafeBundleHandle = new SafeBundleHandle(Native.bundle_create());

        public SafeBundleHandle SafeBundleHandle { get; }

        public bool Contains(string key) => Native.bundle_get_type(SafeBundleHandle, key) >= 0;

        /// <summary>Adds a string; a key that is there already throws.</summary>
        public void AddItem(string key, string value)
        {
            if (Native.bundle_add_str(SafeBundleHandle, key, value) != 0)
                throw new ArgumentException($"the bundle has {key} already", nameof(key));
        }

        internal void AddItem(string key, IEnumerable<string> values)
        {
            var array = values.ToArray();
            if (Native.bundle_add_str_array(SafeBundleHandle, key, array, array.Length) != 0)
                throw new ArgumentException($"the bundle has {key} already", nameof(key));
        }

        /// <summary>A string item; a missing key throws.</summary>
        public T GetItem<T>(string key) =>
            Native.bundle_get_str(SafeBundleHandle, key, out IntPtr value) == 0
                ? (T)(object)Marshal.PtrToStringUTF8(value)
                : throw new KeyNotFoundException($"the bundle has no string {key}");

        public void RemoveItem(string key)
        {
            if (Native.bundle_del(SafeBundleHandle, key) != 0)
                throw new KeyNotFoundException($"the bundle has no {key}");
        }

        public void Dispose() => SafeBundleHandle.Dispose();

        internal static class Native
        {
            const string Library = "libbundle.so.0";

            [DllImport(Library)] internal static extern IntPtr bundle_create();
            [DllImport(Library)] internal static extern int bundle_free(IntPtr bundle);
            [DllImport(Library)] internal static extern int bundle_get_type(SafeBundleHandle bundle, string key);
            [DllImport(Library)] internal static extern int bundle_add_str(SafeBundleHandle bundle, string key, string value);
            [DllImport(Library)] internal static extern int bundle_add_str_array(SafeBundleHandle bundle, string key, string[] values, int count);
            [DllImport(Library)] internal static extern int bundle_get_str(SafeBundleHandle bundle, string key, out IntPtr value);
            [DllImport(Library)] internal static extern int bundle_del(SafeBundleHandle bundle, string key);
        }
    }
}
