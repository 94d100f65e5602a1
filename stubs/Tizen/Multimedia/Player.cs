// Stand-in for the platform's media player (Tizen.Multimedia): nothing is heard here, so starting a player prints
// what it plays and under which sound policy, and the sound, having no length, has played to its end on the main loop.
using System;
using System.Threading.Tasks;
using Tizen.Stubs;

namespace Tizen.Multimedia
{
    public enum AudioStreamType { Notification }

    public class AudioStreamPolicy
    {
        public AudioStreamPolicy(AudioStreamType streamType) => StreamType = streamType;

        internal AudioStreamType StreamType { get; }
    }

    public abstract class MediaSource
    {
        internal abstract string Describe();
    }

    public class MediaUriSource : MediaSource
    {
        readonly string uri;

        public MediaUriSource(string uri) => this.uri = uri;

        internal override string Describe() => uri;
    }

    public class Player : IDisposable
    {
        AudioStreamPolicy policy;
        MediaSource source;

        /// <summary>Raised on the main loop when the sound has played to its end: once, after Start.</summary>
        public event EventHandler<EventArgs> PlaybackCompleted;

        public void ApplyAudioStreamPolicy(AudioStreamPolicy policy) => this.policy = policy;

        public void SetSource(MediaSource source) => this.source = source;

        public Task PrepareAsync() => source != null ? Task.CompletedTask : throw new InvalidOperationException("no source is set");

        public void Start()
        {
            Host.Report("player", $"playing {source.Describe()} as {policy?.StreamType.ToString().ToLowerInvariant() ?? "media"}");
            MainLoop.Instance.Post(() =>
            {
                Host.Report("player", $"played {source.Describe()}");
                PlaybackCompleted?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Unprepare()
        {
        }

        public void Dispose()
        {
        }
    }
}
