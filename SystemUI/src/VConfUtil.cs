/*
 * Thin wrappers over the native vconf calls that check their arguments and keep a per-key set of
 * registered callbacks in a static dictionary. The dictionary guards against registering the same
 * delegate twice for one key and keeps every registered delegate referenced while native code
 * holds it.
 */
namespace SystemUI
{
    public static class VConfUtil
    {
        public delegate void VconfCallBack(IntPtr node, IntPtr userData);
        static readonly object _locker = new object();
        static readonly System.Collections.Generic.Dictionary<string, System.Collections.Generic.HashSet<VconfCallBack>> _registeredCallbacks = new
             System.Collections.Generic.Dictionary<string, System.Collections.Generic.HashSet<VconfCallBack>>();

        /// <summary>
        /// Returns the native result code unchanged; value is whatever the native call wrote.
        /// </summary>
        public static int GetInt(string key, out int value)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            var result = Interop.Vconf.vconf_get_int(key, out value);

            return result;
        }

        public static int NotifyKeyChanged(string key, VconfCallBack callback, IntPtr userData)
        {
            if (key == null || callback == null)
            {
                throw new ArgumentNullException(key == null ? nameof(key) : nameof(callback));
            }

            // The lock guards only the dictionary; the native registration runs outside it.
            lock (_locker)
            {
                // The first registration for a key creates its callback set.
                if (!_registeredCallbacks.TryGetValue(key, out var callbacks))
                {
                    callbacks = new HashSet<VconfCallBack>();
                    _registeredCallbacks.Add(key, callbacks);
                }

                if (!callbacks.Add(callback)) return 0; // prevent double register when it's not expected.
            }

            // The delegate is recorded before the native call, so a concurrent duplicate
            // registration returns 0 early instead of registering twice.
            var result = Interop.Vconf.vconf_notify_key_changed(key, callback, userData);

            // A failed registration is forgotten, so that a retry with the same delegate registers
            // again.
            if (result != 0)
            {
                lock (_locker)
                {
                    _registeredCallbacks[key].Remove(callback);
                }
            }

            return result;
        }
    }
}
