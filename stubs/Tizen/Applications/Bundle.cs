// Stand-in for the platform's bundle (Tizen.Applications): its items live in the native bundle stand-in
// (libbundle.so.0), so the native stand-ins that are handed its handle read them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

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

        /// <summary>
        /// Internal in this stub, unlike the platform's Bundle, where AddItem with a string
        /// sequence is public and stores a string array.
        /// </summary>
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

        /// <summary>The bundle's string items as one text: key and value, item after item, in base64.</summary>
        public string Encode() =>
            Convert.ToBase64String(Encoding.UTF8.GetBytes(string.Concat(Strings.Select(item => $"{item.Key}\u001f{item.Value}\u001e"))));

        /// <summary>A bundle from Encode's text; no text gives an empty bundle.</summary>
        public static Bundle Decode(string bundleRaw)
        {
            var bundle = new Bundle();
            // Every item is added back as a plain string, unlike the platform's Bundle.Decode,
            // which keeps each item's type, such as a string array.
            foreach (var item in Encoding.UTF8.GetString(Convert.FromBase64String(bundleRaw ?? "")).Split('\u001e', StringSplitOptions.RemoveEmptyEntries))
            {
                var pair = item.Split('\u001f', 2);
                bundle.AddItem(pair[0], pair.Length > 1 ? pair[1] : "");
            }
            return bundle;
        }

        /// <summary>The string items in the order they were added.</summary>
        internal IEnumerable<KeyValuePair<string, string>> Strings
        {
            get
            {
                for (int i = 0; Native.stub_bundle_string_at(SafeBundleHandle, i, out IntPtr key, out IntPtr value) == 0; i++)
                    yield return new(Marshal.PtrToStringUTF8(key), Marshal.PtrToStringUTF8(value));
            }
        }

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
            [DllImport(Library)] internal static extern int stub_bundle_string_at(SafeBundleHandle bundle, int index, out IntPtr key, out IntPtr value);
        }
    }
}
