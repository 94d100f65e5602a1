/*
 * Checks three platform libraries against one captured run of examples/LibraryExample, then pins
 * down two SettingAutofill rules by calling its types directly. LibraryJobs matches exact
 * stretches of that run's output, so the wording, order and line breaks of what each library
 * prints all matter. AutofillRules reads the static _AMHandle and _isInitialized that every
 * AutofillManager instance shares, so its steps depend on the order of Initialize and Dispose
 * calls.
 */
extern alias Autofill;

using Autofill::SettingAutofill;

namespace FrontEnd.Tests;

/// <summary>The libraries ISEDefaultNUI, TizenUIComponentsMaterial and SettingAutofill as examples/LibraryExample uses
/// them; the autofill services start from stubs/data/autofill.tsv (keys active, notes installed).</summary>
public class LibraryJobs
{
    /// <summary>
    /// The example runs once, on the first read of Value, and all three facts in LibraryJobs search
    /// that single output.
    /// </summary>
    static readonly Lazy<string> printed = new(() => Transcript.Run("examples/LibraryExample", "LibraryExample", "").All);

    [Fact]
    public void TheKeyboardStringsComeFromTheTableAndItsTypesCarryTheWindowRequests()
    {
        Assert.Contains("ISEDefaultNUI keyboard settings: Keyboard settings\nISEDefaultNUI languages: Up to 4 languages supported.\n", printed.Value);
        Assert.Contains("ISEDefaultNUI de-DE (no table of its own): Search\n", printed.Value);
        Assert.Contains("ISEDefaultNUI window request: show True, show False\n", printed.Value);
        Assert.Contains("ISEDefaultNUI window: at 0,1520 (rotated 0,640), colour 32,32,32,255, Landscape, Popup\n", printed.Value);
    }

    [Fact]
    public void AnActionButtonShowsItsIconAndFollowsTheAppBar()
    {
        Assert.Contains("TizenUIComponentsMaterial action button: /usr/share/icons/material/add.png, default look True\n" +
            "TizenUIComponentsMaterial attached to the app bar\nTizenUIComponentsMaterial icon colour: 255,98,0\n" +
            "TizenUIComponentsMaterial detached from the app bar\n", printed.Value);
    }

    [Fact]
    public void TheAutofillClientConnectsListsReadsAndSetsTheServiceThenReleasesItsHandle()
    {
        // One block in this order: the client connects, lists both services, switches the active
        // one from keys to notes, gets ArgumentException for a service not installed, and only
        // then destroys the manager and disposes.
        Assert.Contains("SettingAutofill connection: Connected (None)\n" +
            "SettingAutofill services: org.tizen.autofill-service-keys, org.tizen.autofill-service-notes\n" +
            "SettingAutofill active: org.tizen.autofill-service-keys\n[autofill] service set to org.tizen.autofill-service-notes\n" +
            "SettingAutofill active: org.tizen.autofill-service-notes\nSettingAutofill not installed: ArgumentException\n" +
            "[autofill] manager destroyed\nSettingAutofill disposed\n",
            printed.Value);
    }
}

/// <summary>SettingAutofill: the rules its calls rest on.</summary>
public class AutofillRules
{
    [Fact]
    public void EachErrorCodeBecomesItsException()
    {
        Assert.IsType<ArgumentException>(AutofillManagerError.CreateException(AutofillManagerErrorCode.InvalidParameter));
        Assert.IsType<UnauthorizedAccessException>(AutofillManagerError.CreateException(AutofillManagerErrorCode.PermissionDenied));
        Assert.IsType<NotSupportedException>(AutofillManagerError.CreateException(AutofillManagerErrorCode.NotSupported));
        Assert.IsType<OutOfMemoryException>(AutofillManagerError.CreateException(AutofillManagerErrorCode.OutOfMemory));
        Assert.IsType<InvalidOperationException>(AutofillManagerError.CreateException(AutofillManagerErrorCode.OperationFailed));
        // A code with no case of its own still yields an exception, and its message carries the
        // raw number.
        Assert.Contains("-5", AutofillManagerError.CreateException((AutofillManagerErrorCode)(-5)).Message);
    }

    [Fact]
    public void DisposeReleasesTheSharedHandleOnceAndInitializeReplacesIt()
    {
        var first = new AutofillManager();
        first.Initialize();
        var handle = AutofillManager._AMHandle;
        // A second Initialize on the same instance closes the handle the first call made and
        // stores a new one.
        first.Initialize();
        Assert.True(handle.IsClosed);
        handle = AutofillManager._AMHandle;
        var other = new AutofillManager();
        // Disposing an instance that never called Initialize still closes the shared handle and
        // clears both statics. The repeated Dispose calls after it must not throw.
        other.Dispose();
        Assert.True(handle.IsClosed);
        Assert.Null(AutofillManager._AMHandle);
        Assert.False(AutofillManager._isInitialized);
        other.Dispose();
        first.Dispose();
        // ThrowsAny also accepts types derived from ArgumentException, once the handle is gone.
        Assert.ThrowsAny<ArgumentException>(() => first.GetAutofillService());
    }
}
