// Stand-in for the platform's sound service as its managed API (Tizen.Multimedia) sees it: volume levels start from
// stubs/data/audio.json; a level the app sets is printed, and each change, the app's or one made outside it (the
// host command "audio TYPE LEVEL"), is announced through Changed on the main loop.
using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.Stubs;

namespace Tizen.Multimedia
{
    public enum AudioVolumeType { Media }

    public static class AudioManager
    {
        public static AudioVolumeController VolumeController { get; } = new();

        /// <summary>"audio TYPE LEVEL": a volume change made outside the app.</summary>
        internal static Action ParseCommand(string[] words)
        {
            if (words.Length != 2 || !Enum.TryParse(words[0], true, out AudioVolumeType type) ||
                !int.TryParse(words[1], NumberStyles.None, CultureInfo.InvariantCulture, out int level))
                throw new FormatException("usage: audio TYPE LEVEL, such as audio media 9");
            return () => VolumeController.Change(type, level);
        }
    }

    public class AudioVolumeController
    {
        internal class Volume
        {
            public int Level { get; set; }
            public int Max { get; set; }
        }

        readonly Dictionary<AudioVolumeType, Volume> volumes = StubData.Load<Dictionary<AudioVolumeType, Volume>>("audio.json");

        internal AudioVolumeController()
        {
            Level = new AudioVolumeLevel(this);
            MaxLevel = new MaxVolumeLevel(this);
        }

        public event EventHandler<VolumeChangedEventArgs> Changed;

        public AudioVolumeLevel Level { get; }
        public MaxVolumeLevel MaxLevel { get; }

        internal Volume this[AudioVolumeType type] => volumes[type];

        /// <summary>Sets a level and tells the listeners, as the sound service does for any change.</summary>
        internal void Change(AudioVolumeType type, int level)
        {
            volumes[type].Level = level;
            Changed?.Invoke(this, new VolumeChangedEventArgs(type, level));
        }
    }

    public class AudioVolumeLevel
    {
        readonly AudioVolumeController controller;

        internal AudioVolumeLevel(AudioVolumeController controller) => this.controller = controller;

        /// <summary>Setting a level outside 0..max throws, as the platform does.</summary>
        public int this[AudioVolumeType type]
        {
            get => controller[type].Level;
            set
            {
                if (value < 0 || value > controller[type].Max)
                    throw new ArgumentOutOfRangeException(nameof(value), value, $"the {type} level runs from 0 to {controller[type].Max}");
                Host.Report("audio", $"{type.ToString().ToLowerInvariant()} level set to {value}");
                controller[type].Level = value;
                MainLoop.Instance.Post(() => controller.Change(type, value));
            }
        }
    }

    public class MaxVolumeLevel
    {
        readonly AudioVolumeController controller;

        internal MaxVolumeLevel(AudioVolumeController controller) => this.controller = controller;

        public int this[AudioVolumeType type] => controller[type].Max;
    }

    public class VolumeChangedEventArgs : EventArgs
    {
        internal VolumeChangedEventArgs(AudioVolumeType type, int level)
        {
            Type = type;
            Level = level;
        }

        public AudioVolumeType Type { get; }
        public int Level { get; }
    }
}
