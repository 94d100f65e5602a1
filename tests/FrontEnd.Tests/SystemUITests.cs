/*
 * Runs SystemUI from its entry point and checks the transcript for the taskbar, its snapping and
 * tucking, and the App Selector gadget it hosts. Requests for the selector are sent as appcontrol
 * commands, so the gadget runs exactly as the platform starts it. The rules classes also call
 * AppSelectorViewModel and AppService in process to check ranking, ordering and the default-app
 * key without a window. Index n of a transcript is the output of the nth command in the script.
 */
using AppSelectorGadget.Models;
using AppSelectorGadget.Services;
using AppSelectorGadget.ViewModels;
using Tizen.Applications;

namespace FrontEnd.Tests;

/// <summary>SystemUI: the taskbar and gadget host started from Program.Main (1920 wide, so 1 dp is 2 pixels).</summary>
public class SystemUIJobs
{
    /// <summary>
    /// Operation shared by the selector requests and the forward and result lines checked below.
    /// </summary>
    internal const string View = "http://tizen.org/appcontrol/operation/view";
    /// <summary>
    /// Script command that sends a view request to the app selector, which SystemUI shows as a
    /// gadget.
    /// </summary>
    internal const string Selector = "appcontrol --app-id org.tizen.app-selector --operation " + View;
    /// <summary>
    /// Prefix of the line printed whenever the taskbar window's input region changes.
    /// </summary>
    internal const string Region = "[window] SystemUI: input region ";

    internal static Transcript Run(string script) => Transcript.Run("SystemUI", "SystemUI", script);

    [Fact]
    public void StartPlacesTheTaskbarAtTheBottomWithBackAndHomeAndLogsTheMissingVolumeGadget()
    {
        var run = Run("quit");
        string[] expected =
        [
            "[window] SystemUI: transparent", "[window] SystemUI: moved to 0,980", "[window] SystemUI: resized to 1920x100",
            "[shell] SystemUI: taskbar at the bottom", "[shell] SystemUI: taskbar size 1x1",
        ];
        // Keeps only the bracketed platform-call lines, in order. A window moved to 980 and 100
        // high ends at 1080, so the bar sits on the bottom edge.
        Assert.Equal(expected, run.Start.Split('\n').Where(line => line.StartsWith('[')));
        Assert.Contains("ImageView \"arrow_back.png\"", run.Start);
        Assert.Contains("ImageView \"home.png\"", run.Start);
        // The volume gadget is missing, so the log names the type it could not load.
        Assert.Contains("VolumeGadget.VolumeGadget", run.Log);
    }

    [Fact]
    public void BackSendsTheBackKeyAndHomeLaunchesTheHomeScreen()
    {
        var run = Run("tap arrow_back.png; tap home.png");
        Assert.Contains("[input] key XF86Back down\n[input] key XF86Back up\n", run[1]);
        Assert.Contains("[launch] org.tizen.homescreen operation=http://tizen.org/appcontrol/operation/main\n", run[2]);
    }

    [Fact]
    public void DraggingTheBarSnapsItToAThirdAndSetsTheInputRegion()
    {
        var run = Run("drag TaskbarContent -900 0");
        // The bar starts at the right edge, x 1560, and is 360 wide. Four fifths of -900 is -720,
        // which leaves it at 840 with its centre at 1020. That falls in the middle third (640 to
        // 1280), so it snaps to 780, centred. Both region lines carry the snapped position.
        Assert.Equal([Region + "780,0 360x100", Region + "780,0 360x100"], run[1].Split('\n').Where(line => line.StartsWith('[')));
    }

    [Fact]
    public void TheKeyboardTucksTheBarAwayWithItsHandleAndBringsItBack()
    {
        var run = Run("vconf set memory/isf/input_panel_state 2; vconf set memory/isf/input_panel_state 0");
        // Input-panel state 2 slides the bar to 1830, leaving 90 pixels on screen with the
        // more_vert handle. State 0 returns it to 1560 and removes the handle.
        Assert.Contains(Region + "1830,0 360x100", run[1]);
        Assert.Contains("ImageView \"more_vert.png\"", run[1]);
        Assert.Contains(Region + "1560,0 360x100", run[2]);
        Assert.DoesNotContain("more_vert.png", run[2]);
    }

    [Fact]
    public void AnAppSelectorRequestOpensTheGadgetOnceAndANewOneAfterItIsDestroyed()
    {
        // Step 3 is a second request while the gadget is open: it creates no new window and only
        // replaces the list (Gallery gives way to Internet in step 4). Back destroys the window in
        // step 5, and the next request builds a new one.
        var run = Run($"{Selector} --mime image/png; wait 500; {Selector} --uri https://tizen.org; wait 500; key XF86Back; {Selector} --mime image/png; wait 500");
        Assert.Contains("[window] App Selector Gadget Window: shown", run[1]);
        Assert.Contains("TextView \"Gallery\"", run[2]);
        Assert.DoesNotContain("Gadget Window: transparent", run[3]);
        Assert.Contains("TextView \"Internet\"", run[4]);
        Assert.DoesNotContain("TextView \"Gallery\"", run[4]);
        Assert.Contains("[window] App Selector Gadget Window: destroyed", run[5]);
        Assert.Contains("[window] App Selector Gadget Window: transparent", run[6]);
    }

    [Fact]
    public void ARequestWithAnAppIdExtraAsksForTheSystemPopupGadget()
    {
        // The __APP_ID extra routes the request to the system popup gadget, and its type name
        // shows up in the log.
        var run = Run("appcontrol --extra __APP_ID=org.tizen.netpopup");
        Assert.Contains("SystemPopupGadget.SystemPopupGadget", run.Log);
    }
}

/// <summary>AppSelectorGadget, through SystemUI as the platform starts it.</summary>
public class AppSelectorJobs
{
    /// <summary>
    /// Uses the same SystemUI host, so selector output lands in the SystemUI transcript.
    /// </summary>
    static Transcript Run(string script) => SystemUIJobs.Run(script);

    [Fact]
    public void ARequestShowsTheTitleTheCapableAppsAndDisabledButtons()
    {
        // The image/png MIME type brings in Image Viewer and Gallery, and the app-list extra adds
        // the browser (Internet). Both action buttons stay disabled until an app is picked.
        var run = Run($"{SystemUIJobs.Selector} --mime image/png --extra-list {AppSelectorViewModel.AppListKey}=org.tizen.browser; wait 500");
        Assert.Contains("TextView \"Select Application\"", run[2]);
        // The app name follows its icon on the next line at any indentation.
        Assert.Matches("ImageView \"org.tizen.image-viewer.png\"\n +TextView \"Image Viewer\"", run[2]);
        Assert.Contains("TextView \"Internet\"", run[2]);
        Assert.Contains("TextView \"Gallery\"", run[2]);
        Assert.Contains("Button \"Always\" [disabled]", run[2]);
        Assert.Contains("Button \"Just Once\" [disabled]", run[2]);
    }

    [Fact]
    public void TappingAnAppSelectsItAloneAndEnablesTheButtons()
    {
        // Step 3 (Gallery) enables the buttons. Step 5 forwards to Image Viewer, so the second tap
        // replaced the first choice rather than adding to it.
        var run = Run($"{SystemUIJobs.Selector} --mime image/png; wait 500; tap Gallery; tap \"Image Viewer\"; tap \"Just Once\"");
        Assert.Contains("Button \"Always\"\n", run[3]);
        Assert.Contains("Button \"Just Once\"\n", run[3]);
        Assert.Contains("[aul] forward to org.tizen.image-viewer:", run[5]);
    }

    [Fact]
    public void AlwaysSetsTheDefaultThenLaunchesAndJustOnceForwardsTheRequest()
    {
        // Steps 3 and 4 pick Gallery and tap Always. Steps 8 and 9 pick Gallery again and tap Just
        // Once for a second request that has a uri.
        var run = Run($"{SystemUIJobs.Selector} --mime image/png; wait 500; tap Gallery; tap Always; wait 100; " +
            $"{SystemUIJobs.Selector} --uri /media/a.png --mime image/png; wait 500; tap Gallery; tap \"Just Once\"; wait 100");
        // Always records the default first, then forwards the caller's request with its keys plus
        // the caller and tag statistics keys.
        Assert.Contains($"[launch] default org.tizen.gallery for operation={SystemUIJobs.View} mime=image/png\n" +
            $"[aul] forward to org.tizen.gallery: __AUL_ORG_APPID__=org.tizen.app-selector __APP_SVC_OP_TYPE__={SystemUIJobs.View} " +
            "__APP_SVC_MIME_TYPE__=image/png __K_RUA_STAT_CALLER__=app-selector __K_RUA_STAT_TAG__=org.tizen.gallery\n", run[4]);
        // The window may close within the tap or during the following wait.
        Assert.Contains("Gadget Window: destroyed", run[4] + run[5]);
        Assert.DoesNotContain("[launch] default", run[9]);
        Assert.Contains($"[aul] forward to org.tizen.gallery: __AUL_ORG_APPID__=org.tizen.app-selector __APP_SVC_OP_TYPE__={SystemUIJobs.View} " +
            "__APP_SVC_URI__=/media/a.png __APP_SVC_MIME_TYPE__=image/png ", run[9]);
        // A successful choice sends no result back to the caller.
        Assert.DoesNotContain("[aul] result", run.All);
    }

    [Fact]
    public void BackOrLosingTheFocusCancelsAndTellsTheCaller()
    {
        // "window other-app" moves the focus to another window.
        foreach (var cancel in new[] { "key XF86Back", "window other-app" })
        {
            var run = Run($"{SystemUIJobs.Selector} --mime image/png; wait 500; {cancel}");
            // Cancelling sends a result with the code shown, carrying the original request's keys
            // and the send-result flag, and then destroys the gadget.
            Assert.Contains($"[aul] result -2 sent: __AUL_ORG_APPID__=org.tizen.app-selector __APP_SVC_OP_TYPE__={SystemUIJobs.View} " +
                "__APP_SVC_MIME_TYPE__=image/png __AUL_SEND_RESULT__=1\n", run[3]);
            Assert.Contains("Gadget Window: destroyed", run[3]);
        }
    }
}

/// <summary>AppSelectorGadget: the rules the jobs rest on.</summary>
public class AppSelectorRules
{
    [Fact]
    public async Task AppsAreRankedByUseThenKeepTheirOrder()
    {
        // Builds the received request directly, with no window or transcript involved.
        var appControl = new ReceivedAppControl { Operation = SystemUIJobs.View, Uri = "https://tizen.org" };
        appControl.ExtraData.Add(AppSelectorViewModel.AppListKey, ["org.example.notes", "org.tizen.gallery"]);
        var viewModel = new AppSelectorViewModel(new AppService());
        // Image Viewer is not collected for this https request. The browser ranks first by use,
        // and the two unused extra apps keep their given order.
        await viewModel.HandleAppControlAsync(new AppControlReceivedEventArgs(appControl));
        // Uses recorded for the chooser: image-viewer twice, then browser.
        Assert.Equal(["org.tizen.browser", "org.example.notes", "org.tizen.gallery"], viewModel.Apps.Select(a => a.AppId));
    }

    [Fact]
    public async Task TheCallersAppsComeFirstAndAMatchedAppIsNotRepeated()
    {
        var request = new AppControlRequest
        {
            Operation = SystemUIJobs.View, MimeType = "image/png",
            ExtraAppIds = ["org.example.notes", "org.tizen.image-viewer"],
        };
        // The caller's extra ids come first in their own order. Image Viewer also matches
        // image/png but appears only once, at its extra position, and Gallery follows as a matched
        // app.
        var apps = await new AppService().CollectAppsAsync(request);
        Assert.Equal(["org.example.notes", "org.tizen.image-viewer", "org.tizen.gallery"], apps.Select(a => a.AppId));
        // The notes app shows its id as its name.
        Assert.Equal("org.example.notes", apps[0].Name);
    }

    [Fact]
    public void TheDefaultAppIsSetForTheUriSchemeOnlyAndNotForAFilePath()
    {
        // Steps: request, wait, tap the app, tap Always. The default line is taken from step 4,
        // the Always tap, and exactly one such line must be present.
        string Default(string options, string app) => SystemUIJobs.Run($"{SystemUIJobs.Selector} {options}; wait 500; tap {app}; tap Always")
            [4].Split('\n').Single(line => line.StartsWith("[launch] default"));
        // Only the scheme of the uri is stored; the path and query are dropped.
        Assert.EndsWith($"operation={SystemUIJobs.View} uri=https", Default("--uri https://tizen.org/a?b", "Internet"));
        // The __AUL_SVC_URI_R_INFO__ extra replaces the scheme as the stored value.
        Assert.EndsWith($"operation={SystemUIJobs.View} uri=sic", Default("--uri https://tizen.org --extra __AUL_SVC_URI_R_INFO__=sic", "Internet"));
        // A file path has no scheme, so the default is keyed by the MIME type.
        Assert.EndsWith($"operation={SystemUIJobs.View} mime=image/png", Default("--uri /media/a.png --mime image/png", "Gallery"));
    }

    [Fact]
    public void ALaunchThatIsRefusedLeavesTheChooserOpenForAnotherApp()
    {
        // Steps: request with notes added, wait, tap notes, wait, tap Gallery.
        var run = SystemUIJobs.Run($"{SystemUIJobs.Selector} --mime image/png --extra-list {AppSelectorViewModel.AppListKey}=org.example.notes; " +
            "wait 500; tap org.example.notes; wait 100; tap Gallery");
        // The refused launch prints no launch line and keeps the window, so the user can still
        // pick Gallery in step 5.
        Assert.DoesNotContain("[launch]", run[3] + run[4]);
        Assert.DoesNotContain("Gadget Window: destroyed", run[3] + run[4]);
        Assert.Contains("SendLaunchRequest failed for org.example.notes", run.Log);
        Assert.Contains("[aul] forward to org.tizen.gallery:", run[5]);
        Assert.DoesNotContain("[aul] result", run.All);
    }
}

/// <summary>SystemUI: where a drag leaves the bar, and a Home launch that is refused.</summary>
public class SystemUIRules
{
    [Fact]
    public void HomeWithTheHomeScreenNotInstalledLogsTheErrorAndLaunchesNothing()
    {
        // Replaces apps.json with a list that lacks the home screen.
        var run = Transcript.RunIn(Transcript.DataFolder(new() { ["apps.json"] = Transcript.AppsWithout("org.tizen.homescreen") }),
            "SystemUI", "SystemUI", "tap home.png");
        Assert.DoesNotContain("[launch]", run[1]);
        Assert.Contains("E/SystemUI: Home Error : ", run.Log);
    }

    [Fact]
    public void ADragLandsTheBarInTheThirdWhereItsCentreEnds()
    {
        // The pan starts at the first of five motions, so the bar moves four fifths of the drag.
        var run = SystemUIJobs.Run("drag TaskbarContent -1500 0; drag TaskbarContent 800 0; drag TaskbarContent 1000 0");
        // From 1560, -1500 moves the bar -1200 to 360, centre 540, in the left third, so it snaps
        // to 0. Then +800 moves it 640, centre 820, so it snaps to 780. Then +1000 moves it 800 to
        // 1580, centre 1760, so it snaps to 1560.
        Assert.Contains(SystemUIJobs.Region + "0,0 ", run[1]);
        Assert.Contains(SystemUIJobs.Region + "780,0 ", run[2]);
        Assert.Contains(SystemUIJobs.Region + "1560,0 ", run[3]);
    }

    [Fact]
    public void ADragThatStartsBesideTheBarLeavesItAloneEvenWithTheKeyboardUp()
    {
        // With the bar tucked, a drag on BottomPanel outside the bar prints no window call, not
        // even 3.1 seconds later.
        var run = SystemUIJobs.Run("vconf set memory/isf/input_panel_state 2; drag BottomPanel -300 0; wait 3100");
        Assert.DoesNotContain("[window]", run[2] + run[3]);
    }
}
