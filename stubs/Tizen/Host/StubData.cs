// Stand-in device state: each stand-in service starts from its own small JSON file in stubs/data/, copied beside
// the program as stub-data/. The environment variable TIZEN_STUB_DATA points a run at another folder.
using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Tizen.Stubs
{
    internal static class StubData
    {
        internal static string Folder => Environment.GetEnvironmentVariable("TIZEN_STUB_DATA") is { Length: > 0 } folder
            ? folder
            : Path.Combine(AppContext.BaseDirectory, "stub-data");

        internal static T Load<T>(string file) => JsonSerializer.Deserialize<T>(File.ReadAllText(Path.Combine(Folder, file)),
            new JsonSerializerOptions { PropertyNameCaseInsensitive = true, Converters = { new JsonStringEnumConverter() } });
    }
}
