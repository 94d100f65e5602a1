namespace SystemUI;

/// <summary>
/// Writes the shell's messages to the platform log under one tag.
/// </summary>
static class Log
{
    const string Tag = "SystemUI";

    public static void Info(string message) => Tizen.Log.Info(Tag, message);

    public static void Warn(string message) => Tizen.Log.Warn(Tag, message);

    public static void Error(string message) => Tizen.Log.Error(Tag, message);
}
