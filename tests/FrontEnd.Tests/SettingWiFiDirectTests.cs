/*
 * Drives the Wi-Fi Direct settings gadget under the host and checks the printed tree and the Wi-Fi
 * Direct log as devices are found, connected, requested and disconnected. Run reads the device
 * state file and swaps its WPS method, so the same devices can be tested with push-button, PIN
 * display or PIN keypad requests. Script steps such as "wifidirect found", "request" and
 * "connected" inject events, and "wait" advances time, which the popups' progress counters follow.
 * The rules check the action button's label in each state and test DeviceCollection on its own:
 * order by signal, removal by address and connected devices first. Rows is borrowed from the Wi-Fi
 * tests.
 */
using SettingWiFiDirect;
using Tizen.Network.WiFiDirect;

namespace FrontEnd.Tests;

/// <summary>SettingWiFiDirect under SettingsHost, opened at WiFi.WiFiDirect; the device (My tablet, push-button
/// WPS, PIN 12345670) and the devices nearby (Laptop -70 dBm, TV -40, Printer -55) start from
/// stubs/data/wifi-direct.json.</summary>
public class SettingWiFiDirectJobs
{
    /// <summary>
    /// Replaces every "Pbc" in the device state with the given WPS type. "PinDisplay" or
    /// "PinKeypad" then changes how connection requests are handled while the devices stay the
    /// same.
    /// </summary>
    internal static Transcript Run(string script, string wpsType = "Pbc") =>
        Transcript.RunGadget("SettingWiFiDirect", "SettingWiFiDirect", "WiFi.WiFiDirect", script, new()
        {
            ["wifi-direct.json"] = File.ReadAllText(Path.Combine(Transcript.DeviceState, "wifi-direct.json")).Replace("Pbc", wpsType),
        });

    /// <summary>
    /// Builds the printed form of one device row. A Connected state swaps in the _connected icon;
    /// any other state uses the plain one.
    /// </summary>
    static string Row(string name, string state) =>
        $"DefaultLinearItem \"{name}\"\n            ImageView \"wifi_direct_peer{(state == "Connected" ? "_connected" : "")}.png\"\n            TextLabel \"{state}\"\n";

    [Fact]
    public void OpeningTurnsWiFiDirectOnAndDiscoversTheDevicesNearby()
    {
        string start = Run("quit").Start;
        Assert.Contains("[wifi-direct] activated\n", start);
        Assert.Contains("[settings] opened WiFi.WiFiDirect: \"Wi-Fi Direct\"\n", start);
        Assert.Contains("[wifi-direct] discovery started\n", start);
        // Discovery runs from the start, so the title carries a playing spinner. TV, the strongest
        // at -40 dBm, is the first row.
        Assert.Contains("TextLabel \"Your device My tablet is currently visible to nearby devices.\"\n        CollectionView\n" +
            "          DefaultTitleItem \"Available devices\"\n            LottieAnimationView \"loadingAnimation.json\" [playing]\n" +
            "          " + Row("TV", "Available"), start);
        // The names come out in signal order: TV at -40, Printer at -55, Laptop at -70.
        Assert.Equal("TV Printer Laptop", SettingWiFiJobs.Rows(start));
    }

    [Fact]
    public void TheActionStopsAndRestartsDiscoveryCancelsAConnectionAndDisconnectsBeforeAScan()
    {
        // Stop and Scan toggle discovery. Tapping TV starts a connection, so the action becomes
        // Cancel. Step 4 opens the cancel popup and step 5 dismisses it with nothing logged. Step
        // 6 reopens it and step 7 confirms, which cancels the connection and restarts discovery.
        // Laptop then connects. Scan at step 10 warns first, Cancel at step 11 changes nothing,
        // and OK at step 13 disconnects everything before discovery starts.
        var run = Run("tap Stop; tap Scan; tap TV; tap Cancel; tap Cancel; tap Cancel; tap Stop; " +
            "tap Laptop; wifidirect connected; tap Scan; tap Cancel; tap Scan; tap OK");
        Assert.Contains("[wifi-direct] discovery stopped\n", run[1]);
        Assert.DoesNotContain("LottieAnimationView", run[1]);
        Assert.Contains("[wifi-direct] discovery started\n", run[2]);
        Assert.Contains("LottieAnimationView", run[2]);
        Assert.Contains("CancelConnectionPopup\n      AlertDialog \"Wi-Fi Direct connection\"", run[4]);
        Assert.Contains("TextLabel \"This Wi-Fi Direct connection will be cancelled.\"", run[4]);
        Assert.DoesNotContain("[wifi-direct]", run[5]);
        Assert.Contains("[wifi-direct] cancel connection TV\n[wifi-direct] discovery started\n", run[7]);
        Assert.Contains("DisconnectionWarningPopup", run[10]);
        Assert.Contains("Current connection will be disconnected so that scanning can start. Continue?", run[10]);
        Assert.DoesNotContain("[wifi-direct]", run[11]);
        Assert.Contains("[wifi-direct] disconnect all\n[wifi-direct] discovery started\n", run[13]);
    }

    [Fact]
    public void ADeviceFoundTakesItsPlaceBySignal()
    {
        // Phone at -50 goes between TV at -40 and Printer at -55. The second report of the same
        // address adds no row. Watch at -55 ties with Printer and goes after it.
        var run = Run("wifidirect found Phone 8a:5c:00:00:00:09 -50; wifidirect found Phone 8a:5c:00:00:00:09 -50; " +
            "wifidirect found Watch 8a:5c:00:00:00:0a -55");
        Assert.Equal("TV Phone Printer Laptop", SettingWiFiJobs.Rows(run[1]));
        Assert.Equal("TV Phone Printer Laptop", SettingWiFiJobs.Rows(run[2]));
        Assert.Equal("TV Phone Printer Watch Laptop", SettingWiFiJobs.Rows(run[3]));
    }

    [Fact]
    public void ADeviceReportedTwiceIsListedOnceWithItsNewSignalWhenDiscoveryStops()
    {
        // The second report lowers Phone to -60. After Stop at step 3 it appears once, between
        // Printer at -55 and Laptop at -70.
        var run = Run("wifidirect found Phone 8a:5c:00:00:00:09 -50; wifidirect found Phone 8a:5c:00:00:00:09 -60; tap Stop");
        Assert.Equal("TV Printer Phone Laptop", SettingWiFiJobs.Rows(run[3]));
    }

    [Fact]
    public void TappingADeviceConnectsToItAndTappingItConnectedDisconnects()
    {
        // Tapping Laptop logs a connect and shows Connecting.... The connected event moves Laptop
        // to the top under the title with the connected icon. Tapping it again disconnects,
        // restarts discovery and puts it back in signal order.
        var run = Run("tap Laptop; wifidirect connected; tap Laptop");
        Assert.Contains("[wifi-direct] connect Laptop\n", run[1]);
        Assert.Contains(Row("Laptop", "Connecting..."), run[1]);
        Assert.Contains("[wifi-direct] connected to Laptop\n", run[2]);
        Assert.Contains("DefaultTitleItem \"Available devices\"\n          " + Row("Laptop", "Connected"), run[2]);
        Assert.Equal("Laptop TV Printer", SettingWiFiJobs.Rows(run[2]));
        Assert.Contains("[wifi-direct] disconnect Laptop\n[wifi-direct] discovery started\n", run[3]);
        Assert.Equal("TV Printer Laptop", SettingWiFiJobs.Rows(run[3]));
    }

    [Fact]
    public void APushButtonRequestIsAcceptedOrRejected()
    {
        // The request at step 1 opens the push-button popup with a 120-second countdown. After
        // waiting 2000 ms the Progress value is 2, so it counts whole seconds. OK accepts and
        // connects. Laptop is tapped again at step 4, and a later request from Printer is rejected
        // with Cancel, which closes the popup.
        var run = Run("wifidirect request Laptop; wait 2000; tap OK; tap Laptop; wifidirect request Printer; tap Cancel");
        Assert.Contains("ConnectionPopup\n      AlertDialog \"Wi-Fi Direct connection\"\n        View\n          DefaultLinearItem \"\"\n" +
            "          TextLabel \"Connect to Laptop in 120 seconds.\"\n          Progress [value 0]\n        View\n" +
            "          Button \"Cancel\"\n          Button \"OK\"\n", run[1]);
        Assert.Contains("Progress [value 2]", run[2]);
        Assert.Contains("[wifi-direct] accept Laptop\n[wifi-direct] connected to Laptop\n", run[3]);
        Assert.Contains("[wifi-direct] reject Printer\n", run[6]);
        Assert.DoesNotContain("ConnectionPopup", run[6]);
    }

    [Fact]
    public void APinDisplayRequestShowsThePinAfterAllow()
    {
        // Three seconds pass before Allow, and the PIN popup then opens at Progress 3 of its 30
        // seconds, so the count runs on from the request rather than restarting. Two more seconds
        // give 5. A second after connecting, the popup is gone and the list is back in signal
        // order.
        var run = Run("wifidirect request TV; wait 3000; tap Allow; wait 2000; wifidirect connected; wait 1000", "PinDisplay");
        Assert.Contains("PinDisplayRequestPopup\n", run[1]);
        Assert.Contains("TextLabel \"TV is requesting a Wi-Fi Direct connection. Allow?\"", run[1]);
        Assert.Contains("[wifi-direct] accept TV\n", run[3]);
        Assert.Contains("PinDisplayPopup\n", run[3]);
        Assert.Contains("TextLabel \"Connect to TV in 30 seconds.\"\n          TextLabel \"PIN code: 12345670\"\n          Progress [value 3]\n", run[3]);
        Assert.Contains("Progress [value 5]", run[4]);
        Assert.Contains("[wifi-direct] connected to TV\n", run[5]);
        Assert.DoesNotContain("PinDisplayPopup", run[6]);
        Assert.Equal("TV Printer Laptop", SettingWiFiJobs.Rows(run[6]));
        // Without a connection, the PIN popup is still showing 1100 ms after Allow.
        Assert.Contains("PinDisplayPopup\n", Run("wifidirect request TV; tap Allow; wait 1100", "PinDisplay")[3]);
    }

    [Fact]
    public void AKeypadRequestAcceptsWithThePinOfTheOtherDevice()
    {
        // The keypad popup asks for the PIN shown on the other device. 1111 is accepted and then
        // fails as a wrong PIN, 55554444 connects, and Cancel on a later request from Printer
        // rejects it.
        var run = Run("wifidirect request Laptop; type PIN 1111; tap OK; wifidirect request Laptop; type PIN 55554444; tap OK; " +
            "wifidirect request Printer; tap Cancel", "PinKeypad");
        Assert.Contains("PinKeypadRequestPopup\n      AlertDialog \"Wi-Fi Direct connection\"\n        View\n" +
            "          TextLabel \"Enter the PIN shown on Laptop to connect.\"\n          TextField \"PIN\"\n          Progress [value 0]\n", run[1]);
        Assert.Contains("[wifi-direct] accept Laptop\n[wifi-direct] Laptop: wrong PIN\n", run[3]);
        Assert.Contains("[wifi-direct] accept Laptop\n[wifi-direct] connected to Laptop\n", run[6]);
        Assert.Contains("[wifi-direct] reject Printer\n", run[8]);
    }

    [Fact]
    public void ClosingThePageStopsFollowingWiFiDirect()
    {
        // Opens the Wi-Fi Direct page from the Wi-Fi gadget and backs out of it. A request that
        // arrives after the close at step 2 opens no popup.
        var run = Transcript.RunGadgets("WiFi", "open WiFi.WiFiDirect; back; wifidirect request TV",
            ("SettingWiFi", "SettingWiFi"), ("SettingWiFiDirect", "SettingWiFiDirect"));
        Assert.Contains("[settings] closed WiFi.WiFiDirect\n", run[2]);
        Assert.Contains("AppBar \"Wi-Fi\"", run[3]);
        Assert.DoesNotContain("ConnectionPopup", run[3]);
    }
}

/// <summary>SettingWiFiDirect: the rules the list and the action rest on.</summary>
public class SettingWiFiDirectRules
{
    [Fact]
    public void TheActionIsLabelledForEachState()
    {
        // The steps are Stop, a tap on TV to connect, then a connected event.
        var run = SettingWiFiDirectJobs.Run("tap Stop; tap TV; wifidirect connected");
        // The action button is the line right after the back button in the printed tree.
        string Action(string printed) => printed.Split('\n')[printed.Split('\n').ToList().FindIndex(l => l.Contains("Button \"back.png\"")) + 1].Trim();
        // The action reads Stop while discovering, Scan once stopped, Cancel while connecting, and
        // Scan again once connected.
        Assert.Equal("Button \"Stop\"", Action(run.Start));
        Assert.Equal("Button \"Scan\"", Action(run[1]));
        Assert.Equal("Button \"Cancel\"", Action(run[2]));
        Assert.Equal("Button \"Scan\"", Action(run[3]));
    }

    [Fact]
    public void TheGroupKeepsTheStrongestFirstAndRemovesByAddress()
    {
        // Gives the text resource manager a MainPage only when none is set, so one set by an
        // earlier test is kept.
        ResourceManager.TextResourceManager ??= new MainPage();
        // Each peer's MAC address is built from its name, so peers with the same name share an
        // address whatever their RSSI.
        Peer Make(string name, int rssi) => new(new WiFiDirectPeer { Name = name, MacAddress = "mac-" + name, Rssi = rssi });
        var group = new DeviceCollection("Available devices");
        foreach (var peer in new[] { Make("A", -80), Make("B", -50), Make("C", -60), Make("D", -60), Make("E", -90) })
            group.AddAvailableDevice(peer);
        // Strongest first: B at -50, then C and D at -60 in the order they were added, then A at
        // -80 and E at -90.
        Assert.Equal("B C D A E", string.Join(" ", group.Select(p => p.Name)));
        // Removes C even though this peer has RSSI -10, so removal matches by address, not by
        // signal.
        group.RemoveDevice(Make("C", -10));
        // A connected device goes to the front even at -99.
        group.AddConnectedDevice(Make("F", -99));
        Assert.Equal("F B D A E", string.Join(" ", group.Select(p => p.Name)));
    }
}
