namespace FrontEnd.Tests;

/// <summary>012_SettingWiFi under SettingsHost, opened at WiFi; the radio and the access points start from
/// stubs/data/wifi.json: Wi-Fi on, Home (WPA2, WPS, excellent signal) connected, Cafe (open, weak), Office (EAP, good),
/// Lab (WPA, passphrase lab-12345, very weak) and the hidden Attic. A scan takes a second.</summary>
public class SettingWiFiJobs
{
    internal static Transcript Run(string script, Dictionary<string, string> data = null) =>
        Transcript.RunGadget("012_SettingWiFi", "SettingWiFi", "WiFi", script, data);

    /// <summary>A row of the main list: its name, signal icon and state text.</summary>
    internal static string Row(string essid, string icon, string state) =>
        $"DefaultLinearItem \"{essid}\"\n            ImageView \"wifi-ap_icon_{icon}.png\"\n            TextLabel \"{state}\"\n";

    internal static string Menu(params string[] items) =>
        "Button \"more.png\"\n          View\n" + string.Concat(items.Select(item => $"            Button \"{item}\"\n"));

    [Fact]
    public void TheGadgetShowsTheSwitchTheNetworksFoundTheScanActionAndTheMoreMenu()
    {
        var run = Run("wait 1000; tap more.png");
        Assert.Contains("[settings] opened WiFi: \"Wi-Fi\", icon main-menu-wifi-icon.svg #FF6200\n", run.Start);
        Assert.Contains("[wifi] scan\n", run.Start);
        Assert.Contains("Button \"Scan\"\n", run.Start);
        Assert.Contains("SwitchListItem \"Wi-Fi\"\n          Switch [on]", run.Start);
        Assert.Contains("DefaultTitleItem \"Available networks\"\n            LottieAnimationView \"loadingAnimation.json\" [playing]\n", run.Start);
        Assert.Contains("DefaultTitleItem \"Available networks\"\n          " +
            Row("Home", "03", "Connected") + "            View\n              ImageView \"wifi-ap_lock_icon.png\"\n" +
            "              Button \"wifi_icon_info.svg\"\n          " + Row("Cafe", "01", "Open") +
            "            View\n              ImageView\n              Button \"wifi_icon_info.svg\"\n          " +
            Row("Office", "02", "Secured (EAP )"), run[1]);
        Assert.DoesNotContain("LottieAnimationView", run[1]);
        Assert.DoesNotContain("Attic", run[1]);
        Assert.Contains(Menu("Find hidden network", "Advanced", "Wi-Fi Direct"), run[2]);
    }

    [Fact]
    public void TheSwitchTurnsWiFiOnAndOffWithTheListTheScanActionAndTheMenu()
    {
        var run = Run("tap Switch; wait 1000; tap more.png; tap more.png; tap Switch; tap more.png", new()
        {
            ["wifi.json"] = File.ReadAllText(Path.Combine(Transcript.Root, "stubs/data/wifi.json")).Replace("\"active\": true", "\"active\": false")
                .Replace("\"connected\": true", "\"connected\": false"),
        });
        Assert.Contains("Button \"Scan\" [disabled]\n", run.Start);
        Assert.Contains("Switch [off]\n        CollectionView\n          DefaultTitleItem \"\"\n", run.Start);
        Assert.Contains("[wifi] activated\n[wifi] scan\n", run[1]);
        Assert.Contains("Button \"Scan\"\n", run[1]);
        Assert.Contains("DefaultTitleItem \"Available networks\"\n          " + Row("Home", "03", "Secured (WPS available )"), run[2]);
        Assert.Contains(Menu("Find hidden network", "Advanced", "Wi-Fi Direct"), run[3]);
        Assert.Contains("[wifi] deactivated\n", run[5]);
        Assert.Contains("Button \"Scan\" [disabled]\n", run[5]);
        Assert.Contains("Switch [off]\n        CollectionView\n          DefaultTitleItem \"\"\n", run[5]);
        Assert.DoesNotContain("Home", run[5]);
        Assert.Contains(Menu("Advanced") + "      View", run[6]);
    }

    [Fact]
    public void ScanShowsTheSpinnerUntilTheListIsFoundAgain()
    {
        var run = Run("wait 1000; tap Scan; wait 1000");
        Assert.Contains("[wifi] scan\n", run[2]);
        Assert.Contains("DefaultTitleItem \"Available networks\"\n            LottieAnimationView \"loadingAnimation.json\" [playing]\n" +
            "          " + Row("Home", "03", "Connected"), run[2]);
        Assert.DoesNotContain("LottieAnimationView", run[3]);
        Assert.Contains(Row("Lab", "00", "Secured"), run[3]);
    }

    [Fact]
    public void TappingANetworkJoinsItOpenOrWithThePasswordTyped()
    {
        var run = Run("wait 1000; tap Cafe; tap Lab; type TextField wrong-pass; tap Connect; " +
            "tap Lab; type TextField lab-12345; tap Connect; tap Lab");
        Assert.Contains("[wifi] connect Cafe\n[wifi] connected to Cafe\n", run[2]);
        Assert.Contains(Row("Home", "03", "Secured (WPS available )"), run[2]);
        Assert.Contains(Row("Cafe", "01", "Connected"), run[2]);
        Assert.Contains("ConnectPage\n      AlertDialog \"Lab\"\n        TextField \"Password\"\n        View\n" +
            "          Button \"Cancel\"\n          Button \"Connect\"\n", run[3]);
        Assert.Contains("TextField \"**********\"", run[4]);
        Assert.Contains("[wifi] connect Lab\n[wifi] Lab: wrong passphrase\n", run[5]);
        Assert.Contains(Row("Lab", "00", "Secured"), run[5]);
        Assert.Contains("[wifi] connect Lab\n[wifi] connected to Lab\n", run[8]);
        Assert.Contains(Row("Cafe", "01", "Open"), run[8]);
        Assert.Contains(Row("Lab", "00", "Connected"), run[8]);
        Assert.DoesNotContain("[wifi]", run[9]);
        Assert.DoesNotContain("ConnectPage", run[9]);
    }

    [Fact]
    public void AStateTheServiceReportsShowsInTheRow()
    {
        var run = Run("wait 1000; wifi Home disconnected; wifi Lab association; wifi Lab connected");
        Assert.Contains(Row("Home", "03", "Secured (WPS available )"), run[2]);
        Assert.Contains(Row("Lab", "00", "Connecting..."), run[3]);
        Assert.Contains(Row("Lab", "00", "Connected"), run[4]);
    }

    [Fact]
    public void TheInfoPageShowsTheAddressesAndBackStoresTheEditsAndTheProxy()
    {
        var run = Run("wait 1000; tap Home wifi_icon_info.svg; tap Switch; type 192.168.0.23 192.168.0.50; " +
            "type proxy.example.com proxy.lan; type 8080 3128; tap back.png");
        Assert.Contains("InfoPage\n      AppBar \"Wi-Fi network info\"\n        Button \"back.png\"\n        Button \"Forget\"\n", run[2]);
        Assert.Contains("TextLabel \"Home\"\n          DefaultLinearItem \"Static IP\"\n            Switch [off]\n        ScrollableBase\n" +
            "          InfoItem\n            TextLabel \"IP address\"\n            TextLabel \"192.168.0.23\"\n" +
            "          InfoItem\n            TextLabel \"MAC address\"\n            TextLabel \"02:1a:11:00:00:01\"\n" +
            "          InfoItem\n            TextLabel \"Proxy address\"\n            TextField \"proxy.example.com\"\n" +
            "          InfoItem\n            TextLabel \"Proxy port\"\n            TextField \"8080\"\n", run[2]);
        Assert.Contains("[wifi] update Home: static, ip 192.168.0.23, subnet mask 255.255.255.0, gateway 192.168.0.1, " +
            "prefix length 24, dns 192.168.0.1 8.8.8.8, proxy \n", run[3]);
        string[] rows = ["IP address", "Subnet mask", "Gateway", "Network prefix length", "DNS 1", "DNS 2"];
        foreach (var row in rows)
            Assert.Matches($"TextLabel \"{row}\"\n            TextField \"[0-9.]+\"\n", run[3]);
        Assert.Contains("TextLabel \"MAC address\"\n            TextLabel \"02:1a:11:00:00:01\"\n", run[3]);
        Assert.Contains("[wifi] update Home: static, ip 192.168.0.50, subnet mask 255.255.255.0, gateway 192.168.0.1, " +
            "prefix length 24, dns 192.168.0.1 8.8.8.8, proxy proxy.lan:3128\n", run[7]);
        Assert.Contains("AppBar \"Wi-Fi\"", run[7]);
    }

    [Fact]
    public void ForgetAsksThenForgetsTheNetwork()
    {
        var run = Run("wait 1000; tap Home wifi_icon_info.svg; tap Forget; tap Cancel; tap Forget; tap Forget; tap back.png");
        Assert.Contains("AlertDialog \"Forget network\"", run[3]);
        Assert.DoesNotContain("[wifi]", run[4]);
        Assert.Contains("InfoPage", run[4]);
        Assert.Contains("[wifi] forget Home\n", run[6]);
        Assert.Contains(Row("Home", "03", "Secured (WPS available )"), run[7]);
    }

}

/// <summary>012_SettingWiFi: the rules the list and the info page rest on.</summary>
public class SettingWiFiRules
{
    static string AccessPoint(string essid, string level, string security, string more = "") =>
        $"{{\"essid\": \"{essid}\", \"bssid\": \"02:00:00:00:00:0{essid.Length}\", \"rssiLevel\": \"{level}\", \"security\": \"{security}\"{more}}}";

    static Dictionary<string, string> AccessPoints(params string[] accessPoints) => new()
    {
        ["wifi.json"] = "{\"active\": true, \"accessPoints\": [" + string.Join(", ", accessPoints) + "]}",
    };

    [Fact]
    public void EachRowShowsTheStateTextAndIconsOfItsSecurityAndSignal()
    {
        var run = SettingWiFiJobs.Run("wait 1000", AccessPoints(
            AccessPoint("Open4", "Level4", "None"), AccessPoint("Wep3", "Level3", "Wep"),
            AccessPoint("Wps2", "Level2", "WpaPsk", ", \"wps\": true"), AccessPoint("Eap1", "Level1", "Eap", ", \"wps\": true"),
            AccessPoint("Psk0", "Level0", "Wpa2Psk")));
        string Lock(bool locked) => "            View\n              ImageView" + (locked ? " \"wifi-ap_lock_icon.png\"" : "") + "\n";
        Assert.Contains(SettingWiFiJobs.Row("Open4", "03", "Open") + Lock(false), run[1]);
        Assert.Contains(SettingWiFiJobs.Row("Wep3", "02", "Secured") + Lock(true), run[1]);
        Assert.Contains(SettingWiFiJobs.Row("Wps2", "01", "Secured (WPS available )") + Lock(true), run[1]);
        Assert.Contains(SettingWiFiJobs.Row("Eap1", "00", "Secured (EAP )") + Lock(true), run[1]);
        Assert.Contains(SettingWiFiJobs.Row("Psk0", "00", "Secured") + Lock(true), run[1]);
    }

    [Fact]
    public void SortByOrdersTheListByNameOrByStrength()
    {
        var run = SettingWiFiJobs.Run("wait 1000; tap more.png; tap Advanced; tap \"Sort by\"; tap Alphabetical; tap back.png; tap back.png; " +
            "tap more.png; tap Advanced; tap \"Sort by\"; tap \"Signal strength\"; tap back.png; tap back.png");
        string Order(string printed) => string.Join(" ", printed.Split('\n').Where(line => line.StartsWith("          DefaultLinearItem"))
            .Select(line => line.Split('"')[1]));
        Assert.Equal("Home Cafe Office Lab", Order(run[1]));
        Assert.Equal("Cafe Home Lab Office", Order(run[7]));
        Assert.Equal("Home Office Cafe Lab", Order(run[13]));
    }

    [Fact]
    public void ARowWithoutAProxyShowsHintsThatAreNotSavedAsTheProxy()
    {
        var run = SettingWiFiJobs.Run("wait 1000; tap Home wifi_icon_info.svg; type 8080 3128; tap back.png");
        Assert.Contains("TextField \"proxy.example.com\"", run[2]);
        Assert.Contains("[wifi] update Home: dynamic, ip 192.168.0.23, subnet mask 255.255.255.0, gateway 192.168.0.1, " +
            "prefix length 24, dns 192.168.0.1 8.8.8.8, proxy \n", run[4]);
    }

    [Fact]
    public void TheProxyIsSavedOnlyWithAHostAndANumericPort()
    {
        var data = AccessPoints(AccessPoint("Home", "Level4", "None",
            ", \"connected\": true, \"ipConfigType\": \"Static\", \"ip\": \"10.1.1.9\", \"proxy\": \"old.lan:8000\""));
        var run = SettingWiFiJobs.Run("wait 1000; tap Home wifi_icon_info.svg; type 8000 port; tap back.png; " +
            "tap Home wifi_icon_info.svg; type old.lan new.lan; type 8000 3128; tap back.png", data);
        Assert.Contains("DefaultLinearItem \"Static IP\"\n            Switch [on]\n", run[2]);
        Assert.Contains("TextLabel \"Proxy address\"\n            TextField \"old.lan\"\n          InfoItem\n" +
            "            TextLabel \"Proxy port\"\n            TextField \"8000\"\n", run[2]);
        Assert.Contains("[wifi] update Home: static, ip 10.1.1.9, subnet mask , gateway , prefix length 0, dns  , proxy old.lan:8000\n", run[4]);
        Assert.Contains("proxy new.lan:3128\n", run[8]);
    }
}
