// Stand-in for the platform's text-to-speech client (Tizen.Uix.Tts): the voices, the default voice and the speed
// range come from stubs/data/tts.json.
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.Stubs;

namespace Tizen.Uix.Tts
{
    public enum Voice { Auto, Male, Female, Child }

    public class SupportedVoice
    {
        public string Language { get; init; }
        public Voice VoiceType { get; init; }
    }

    public class SpeedRange
    {
        public int Min { get; init; }
        public int Normal { get; init; }
        public int Max { get; init; }
    }

    public class TtsClient : IDisposable
    {
        internal class TtsData
        {
            public List<SupportedVoice> Voices { get; set; } = new();
            public SupportedVoice Default { get; set; }
            public SpeedRange Speed { get; set; }
        }

        static TtsData data;

        static TtsData Data => data ??= StubData.Load<TtsData>("tts.json");

        public SupportedVoice DefaultVoice => Data.Default;

        public IEnumerable<SupportedVoice> GetSupportedVoices() => Data.Voices.ToList();

        public SpeedRange GetSpeedRange() => Data.Speed;

        /// <summary>
        /// Does nothing here, while the platform's TtsClient releases its native client handle on
        /// Dispose.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
