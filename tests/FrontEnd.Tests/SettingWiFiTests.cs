/*
 * Drives the Wi-Fi settings gadget under the host and checks the printed tree and the Wi-Fi log
 * for the network list, the switch, scans, joining, the info page, adding and finding networks,
 * EAP and sorting. Scripts start with "wait 1000" wherever the list must be filled, because a scan
 * takes a second before rows appear. The helpers rebuild the printed form of a row, read the row
 * names in order and build the more menu; Rows is shared with the Wi-Fi Direct tests. The rules
 * build small wifi.json files of their own to pin down labels, icons, sorting, proxy saving and
 * which choice each dialog opens on.
 */
namespace FrontEnd.Tests;

/// <summary>SettingWiFi under SettingsHost, opened at WiFi; the radio and the access points start from
/// stubs/data/wifi.json: Wi-Fi on, Home (WPA2, WPS, excellent signal) connected, Cafe (open, weak), Office (EAP, good),
/// Lab (WPA, passphrase lab-12345, very weak) and the hidden Attic. A scan takes a second.</summary>
public class SettingWiFiJobs
{
    /// <summary>
    /// A null dictionary keeps the default device state; otherwise the named data files are
    /// replaced for this run.
    /// </summary>
    internal static Transcript Run(string script, Dictionary<string, string> data = null) =>
        Transcript.RunGadget("SettingWiFi", "SettingWiFi", "WiFi", script, data);

    /// <summary>A row of the main list: its name, signal icon and state text.</summary>
    internal static string Row(string essid, string icon, string state) =>
        $"DefaultLinearItem \"{essid}\"\n            ImageView \"wifi-ap_icon_{icon}.png\"\n            TextLabel \"{state}\"\n";

    /// <summary>The names of the list's rows, in order.</summary>
    internal static string Rows(string printed) => string.Join(" ", printed.Split('\n')
        .Where(line => line.StartsWith("          DefaultLinearItem")).Select(line => line.Split('"')[1]));

    /// <summary>
    /// Builds the printed more button with its open menu, one Button per item in the order given.
    /// Callers append what must follow when they need to fix where the menu ends.
    /// </summary>
    internal static string Menu(params string[] items) =>
        "Button \"more.png\"\n          View\n" + string.Concat(items.Select(item => $"            Button \"{item}\"\n"));

    [Fact]
    public void TheGadgetShowsTheSwitchTheNetworksFoundTheScanActionAndTheMoreMenu()
    {
        // Step 1 waits for the first scan, and step 2 opens the more menu.
        var run = Run("wait 1000; tap more.png");
        Assert.Contains("[settings] opened WiFi: \"Wi-Fi\", icon main-menu-wifi-icon.svg #FF6200\n", run.Start);
        Assert.Contains("[wifi] scan\n", run.Start);
        Assert.Contains("Button \"Scan\"\n", run.Start);
        Assert.Contains("SwitchListItem \"Wi-Fi\"\n          Switch [on]", run.Start);
        Assert.Contains("DefaultTitleItem \"Available networks\"\n            LottieAnimationView \"loadingAnimation.json\" [playing]\n", run.Start);
        // Home is connected and locked. Cafe is open, so its ImageView prints with no lock image.
        // Office shows its EAP state. Each row also carries an info button.
        Assert.Contains("DefaultTitleItem \"Available networks\"\n          " +
            Row("Home", "03", "Connected") + "            View [horizontal]\n              ImageView \"wifi-ap_lock_icon.png\"\n" +
            "              Button \"wifi_icon_info.svg\"\n          " + Row("Cafe", "01", "Open") +
            "            View [horizontal]\n              ImageView\n              Button \"wifi_icon_info.svg\"\n          " +
            Row("Office", "02", "Secured (EAP )"), run[1]);
        Assert.DoesNotContain("LottieAnimationView", run[1]);
        // Attic is hidden, so the scan never lists it.
        Assert.DoesNotContain("Attic", run[1]);
        Assert.Contains(Menu("Find hidden network", "Advanced", "Wi-Fi Direct"), run[2]);
    }

    [Fact]
    public void TheSwitchTurnsWiFiOnAndOffWithTheListTheScanActionAndTheMenu()
    {
        // The data starts with the radio off and nothing connected. The switch turns Wi-Fi on and
        // scans, the wait fills the list, and the menu opens and closes. The switch then turns
        // Wi-Fi off again, and the menu is opened once more.
        var run = Run("tap Switch; wait 1000; tap more.png; tap more.png; tap Switch; tap more.png", new()
        {
            ["wifi.json"] = File.ReadAllText(Path.Combine(Transcript.DeviceState, "wifi.json")).Replace("\"active\": true", "\"active\": false")
                .Replace("\"connected\": true", "\"connected\": false"),
        });
        Assert.Contains("Button \"Scan\" [disabled]\n", run.Start);
        // With the radio off, the title has no text and no rows follow it.
        Assert.Contains("Switch [off]\n        CollectionView\n          DefaultTitleItem \"\"\n", run.Start);
        Assert.Contains("[wifi] activated\n[wifi] scan\n", run[1]);
        Assert.Contains("Button \"Scan\"\n", run[1]);
        // With nothing connected, Home shows its WPS state instead of Connected.
        Assert.Contains("DefaultTitleItem \"Available networks\"\n          " + Row("Home", "03", "Secured (WPS available )"), run[2]);
        Assert.Contains(Menu("Find hidden network", "Advanced", "Wi-Fi Direct"), run[3]);
        Assert.Contains("[wifi] deactivated\n", run[5]);
        Assert.Contains("Button \"Scan\" [disabled]\n", run[5]);
        Assert.Contains("Switch [off]\n        CollectionView\n          DefaultTitleItem \"\"\n", run[5]);
        Assert.DoesNotContain("Home", run[5]);
        // With Wi-Fi off the menu has only Advanced. The View at six spaces that follows shows no
        // other item comes after it.
        Assert.Contains(Menu("Advanced") + "      View", run[6]);
    }

    [Fact]
    public void ScanShowsTheSpinnerUntilTheListIsFoundAgain()
    {
        // Step 2 scans again, and the spinner plays while the old rows stay. After another second,
        // at step 3, the spinner is gone and Lab shows the 00 icon.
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
        // Step 2 joins open Cafe at once. Step 3 opens the password dialog for Lab. Step 4 types
        // ten characters, shown as ten asterisks, and step 5 fails as a wrong passphrase. Steps 6
        // to 8 retry with the right passphrase and connect. Step 9 taps the now connected Lab,
        // which opens nothing and logs nothing.
        var run = Run("wait 1000; tap Cafe; tap Lab; type TextField wrong-pass; tap Connect; " +
            "tap Lab; type TextField lab-12345; tap Connect; tap Lab");
        Assert.Contains("[wifi] connect Cafe\n[wifi] connected to Cafe\n", run[2]);
        // Joining Cafe takes Home off Connected, so Home shows its WPS state.
        Assert.Contains(Row("Home", "03", "Secured (WPS available )"), run[2]);
        Assert.Contains(Row("Cafe", "01", "Connected"), run[2]);
        Assert.Contains("ConnectPage\n      AlertDialog \"Lab\"\n        TextField \"Password\"\n        View\n" +
            "          Button \"Cancel\"\n          Button \"Connect\"\n", run[3]);
        Assert.Contains("TextField \"**********\"", run[4]);
        Assert.Contains("[wifi] connect Lab\n[wifi] Lab: wrong passphrase\n", run[5]);
        Assert.Contains(Row("Lab", "00", "Secured"), run[5]);
        Assert.Contains("[wifi] connect Lab\n[wifi] connected to Lab\n", run[8]);
        // After Lab joins, Cafe goes back to Open, so only one network shows Connected.
        Assert.Contains(Row("Cafe", "01", "Open"), run[8]);
        Assert.Contains(Row("Lab", "00", "Connected"), run[8]);
        Assert.DoesNotContain("[wifi]", run[9]);
        Assert.DoesNotContain("ConnectPage", run[9]);
    }

    [Fact]
    public void AStateTheServiceReportsShowsInTheRow()
    {
        // Service events change the rows directly. Home losing its link shows its WPS state,
        // association shows Connecting..., and connected shows Connected.
        var run = Run("wait 1000; wifi Home disconnected; wifi Lab association; wifi Lab connected");
        Assert.Contains(Row("Home", "03", "Secured (WPS available )"), run[2]);
        Assert.Contains(Row("Lab", "00", "Connecting..."), run[3]);
        Assert.Contains(Row("Lab", "00", "Connected"), run[4]);
    }

    [Fact]
    public void TheInfoPageShowsTheAddressesAndBackStoresTheEditsAndTheProxy()
    {
        // Step 2 opens Home's info page. Step 3 turns on Static IP, which writes at once. Steps 4
        // to 6 replace the IP, the proxy host and the port by typing over the shown text. Step 7
        // goes back and writes again.
        var run = Run("wait 1000; tap Home wifi_icon_info.svg; tap Switch; type 192.168.0.23 192.168.0.50; " +
            "type proxy.example.com proxy.lan; type 8080 3128; tap back.png");
        Assert.Contains("InfoPage\n      AppBar \"Wi-Fi network info\"\n        Button \"back.png\"\n        Button \"Forget\"\n", run[2]);
        // With Static IP off, the IP address is a read-only label, and the proxy fields show
        // proxy.example.com and 8080 as hints.
        Assert.Contains("TextLabel \"Home\"\n          DefaultLinearItem \"Static IP\"\n            Switch [off]\n        ScrollableBase\n" +
            "          InfoItem\n            TextLabel \"IP address\"\n            TextLabel \"192.168.0.23\"\n" +
            "          InfoItem\n            TextLabel \"MAC address\"\n            TextLabel \"02:1a:11:00:00:01\"\n" +
            "          InfoItem\n            TextLabel \"Proxy address\"\n            TextField \"proxy.example.com\"\n" +
            "          InfoItem\n            TextLabel \"Proxy port\"\n            TextField \"8080\"\n", run[2]);
        // Turning Static IP on writes the current addresses as static at once. The proxy is empty
        // because its fields held only hints.
        Assert.Contains("[wifi] update Home: static, ip 192.168.0.23, subnet mask 255.255.255.0, gateway 192.168.0.1, " +
            "prefix length 24, dns 192.168.0.1 8.8.8.8, proxy \n", run[3]);
        string[] rows = ["IP address", "Subnet mask", "Gateway", "Network prefix length", "DNS 1", "DNS 2"];
        // Once Static IP is on, each address row becomes an editable field holding a number, while
        // the MAC address stays a label.
        foreach (var row in rows)
            Assert.Matches($"TextLabel \"{row}\"\n            TextField \"[0-9.]+\"\n", run[3]);
        Assert.Contains("TextLabel \"MAC address\"\n            TextLabel \"02:1a:11:00:00:01\"\n", run[3]);
        // Back writes the edited IP and the proxy as host:port, then the Wi-Fi page returns.
        Assert.Contains("[wifi] update Home: static, ip 192.168.0.50, subnet mask 255.255.255.0, gateway 192.168.0.1, " +
            "prefix length 24, dns 192.168.0.1 8.8.8.8, proxy proxy.lan:3128\n", run[7]);
        Assert.Contains("AppBar \"Wi-Fi\"", run[7]);
    }

    [Fact]
    public void ForgetAsksThenForgetsTheNetwork()
    {
        // Step 3 asks before forgetting. Step 4 cancels, logging nothing and keeping the info
        // page. Step 5 asks again and step 6 confirms, forgetting Home. Step 7 returns to the
        // list, where Home is no longer Connected.
        var run = Run("wait 1000; tap Home wifi_icon_info.svg; tap Forget; tap Cancel; tap Forget; tap Forget; tap back.png");
        Assert.Contains("AlertDialog \"Forget network\"", run[3]);
        Assert.DoesNotContain("[wifi]", run[4]);
        Assert.Contains("InfoPage", run[4]);
        Assert.Contains("[wifi] forget Home\n", run[6]);
        Assert.Contains(Row("Home", "03", "Secured (WPS available )"), run[7]);
    }


    [Fact]
    public void AddNetworkTakesTheNameSecurityPasswordAndStaticAddressesThenJoinsTheNetwork()
    {
        // The steps fill the Add network page: the name Attic, WPA2 PSK security, the password
        // attic-key, and Static IP with an address, a gateway, prefix 24 and one DNS server. Done,
        // OK and Connect follow. The subnet mask and the second DNS field are never typed into.
        var run = Run("wait 1000; tap \"Add network\"; tap \"Network name\"; type TextField Attic; tap OK; tap Security; " +
            "tap RadioButton#4; tap OK; tap Password; type TextField attic-key; tap OK; tap \"Show advanced options\"; " +
            "tap \"IP settings\"; tap RadioButton#1; type 0.0.0.0 192.168.5.9; type 0.0.0.0#1 192.168.5.1; type 0 24; " +
            "type 0.0.0.0#1 1.1.1.1; tap Done; tap OK; tap Connect; wait 1000");
        Assert.Contains("AddNetwork\n      AppBar \"Add network\"", run[2]);
        Assert.Contains("AlertDialog \"Network name\"\n        RecyclerViewItem\n          TextField \"Enter network name\"", run[3]);
        Assert.Contains("DefaultLinearItem \"Network name\"\n              TextLabel \"Attic\"\n", run[5]);
        // The Password row appears once WPA2 PSK is chosen and shows five asterisks before any
        // password is typed.
        Assert.Contains("DefaultLinearItem \"Security\"\n              TextLabel \"WPA2 PSK\"\n" +
            "            DefaultLinearItem \"Password\"\n              TextLabel \"*****\"\n", run[8]);
        // The nine characters of attic-key show as nine asterisks while typed.
        Assert.Contains("TextField \"*********\"", run[10]);
        Assert.Contains("CheckBox \"Show advanced options\" [on]\n          CollectionView\n            DefaultLinearItem \"IP settings\"\n" +
            "              TextLabel \"DHCP\"\n            DefaultLinearItem \"Proxy\"\n              TextLabel \"None\"\n", run[12]);
        Assert.Contains("IPSettingsInfoPage\n      AlertDialog \"IP settings\"\n        View\n          TextLabel \"Static\"\n" +
            "          TextLabel \"IP address\"\n          TextField \"0.0.0.0\"\n", run[14]);
        // After Done and OK, the IP settings row reads Static.
        Assert.Contains("DefaultLinearItem \"IP settings\"\n              TextLabel \"Static\"", run[20]);
        // Connect first scans for the network by name and closes the page; the join follows a
        // second later.
        Assert.Contains("[wifi] scan for Attic\n", run[21]);
        Assert.DoesNotContain("AddNetwork", run[21]);
        // Fields left untouched are written empty, here the subnet mask and the second DNS. Attic
        // shows the 00 icon.
        Assert.Contains("[wifi] connect Attic\n[wifi] connected to Attic\n[wifi] update Attic: static, ip 192.168.5.9, subnet mask , " +
            "gateway 192.168.5.1, prefix length 24, dns 1.1.1.1 , proxy \n", run[22]);
        Assert.Contains("DefaultLinearItem \"Attic\"\n            ImageView \"wifi-ap_icon_00.png\"\n            TextLabel \"Connected\"", run[22]);
    }

    [Fact]
    public void FindHiddenNetworkJoinsTheNetworkOfTheNameTyped()
    {
        // Find hidden network asks for a name first. Its OK at step 5 opens the same Add network
        // page with the name filled in, and the rest follows the Add network path. IP settings
        // stays on the default, so the update is dynamic.
        var run = Run("wait 1000; tap more.png; tap \"Find hidden network\"; type TextField Attic; tap OK; tap Security; " +
            "tap RadioButton#4; tap OK; tap Password; type TextField attic-key; tap OK; tap Connect; wait 1000");
        Assert.Contains("HiddenConnectPage\n      AlertDialog \"Find hidden network\"\n        TextField \"Enter network name\"\n" +
            "        View\n          Button \"Cancel\"\n          Button \"OK\"\n", run[3]);
        Assert.Contains("AppBar \"Add network\"", run[5]);
        Assert.Contains("DefaultLinearItem \"Network name\"\n              TextLabel \"Attic\"\n", run[5]);
        Assert.Contains("[wifi] scan for Attic\n", run[12]);
        Assert.Contains("[wifi] connected to Attic\n[wifi] update Attic: dynamic", run[13]);
        Assert.Contains("DefaultLinearItem \"Attic\"\n            ImageView \"wifi-ap_icon_00.png\"\n            TextLabel \"Connected\"", run[13]);
    }

    [Fact]
    public void AddNetworkWithSecurityNoneCannotJoinAnEapNetwork()
    {
        // Security is left at None, so connecting to the EAP network Office fails as a wrong
        // passphrase and never connects anywhere in the run.
        var run = Run("wait 1000; tap \"Add network\"; tap \"Network name\"; type TextField Office; tap OK; tap Connect; wait 1000");
        Assert.Contains("[wifi] connect Office\n[wifi] Office: wrong passphrase\n", run[7]);
        Assert.DoesNotContain("connected to Office", run.All);
    }

    [Fact]
    public void AdvancedOpensItsPageOnceWiFiIsTurnedOn()
    {
        // Wi-Fi starts off. The switch turns it on so the menu offers Advanced, whose page opens
        // with Sort by as its first row.
        var run = Run("tap Switch; tap more.png; tap Advanced", new()
        {
            ["wifi.json"] = File.ReadAllText(Path.Combine(Transcript.DeviceState, "wifi.json")).Replace("\"active\": true", "\"active\": false"),
        });
        Assert.Contains("AdvancedPage\n      AppBar \"Advanced\"\n        Button \"back.png\"\n      View\n        DefaultLinearItem \"Sort by\"\n", run[3]);
    }

    [Fact]
    public void AnEapNetworkOpensItsPageWhoseConnectNeedsEightCharacters()
    {
        // Step 2 opens Office's EAP page on PEAP, None and None, with Ok disabled. Steps 3 to 11
        // choose TTLS, MSCHAPV2 and WL3-server, and step 12 types the identity. At step 13 a
        // seven-character password, masked, keeps Ok disabled, and eight characters at step 14
        // enable it. At step 15 the eye shows the text, and at step 16 the cross clears it back to
        // the hint and disables Ok.
        var run = Run("wait 1000; tap Office; tap \"EAP method\"; tap RadioButton#3; tap OK; tap \"Phase 2 authentication\"; " +
            "tap RadioButton#2; tap OK; tap \"User certificate\"; tap RadioButton#4; tap OK; type TextField alice; " +
            "type TextField#2 secret7; type TextField#2 secret78; tap eye_icon.png; tap cross_icon.png");
        Assert.Contains("EapPage\n      AppBar \"Office\"\n", run[2]);
        Assert.Contains("CollectionView\n            DefaultLinearItem \"EAP method\"\n              TextLabel \"PEAP\"\n" +
            "            DefaultLinearItem \"Phase 2 authentication\"\n              TextLabel \"None\"\n" +
            "            DefaultLinearItem \"User certificate\"\n              TextLabel \"None\"\n", run[2]);
        Assert.Contains("Button \"Ok\" [disabled]", run[2]);
        Assert.Contains("EapInfoInputPage\n      AlertDialog \"EAP method\"\n        View\n          View\n            TextLabel \"PEAP\"\n" +
            "            RadioButton [on]\n", run[3]);
        Assert.Contains("DefaultLinearItem \"EAP method\"\n              TextLabel \"TTLS\"\n" +
            "            DefaultLinearItem \"Phase 2 authentication\"\n              TextLabel \"MSCHAPV2\"\n" +
            "            DefaultLinearItem \"User certificate\"\n              TextLabel \"WL3-server\"\n", run[11]);
        Assert.Contains("TextField \"alice\"", run[12]);
        // secret7 has seven characters, one short of the eight that Ok needs.
        Assert.Contains("TextField \"*******\"", run[13]);
        Assert.Contains("Button \"Ok\" [disabled]", run[13]);
        Assert.Contains("Button \"Ok\"\n", run[14]);
        Assert.Contains("TextField \"secret78\"\n              Button \"cross_icon.png\"\n              Button \"eye_icon.png\" [on]\n", run[15]);
        Assert.Contains("TextField \"Password\"", run[16]);
        Assert.Contains("Button \"Ok\" [disabled]", run[16]);
    }

    [Fact]
    public void WiFiDirectOpensTheWiFiDirectSettings()
    {
        var run = Transcript.RunGadgets("WiFi", "tap more.png; tap \"Wi-Fi Direct\"; tap back.png",
            ("SettingWiFi", "SettingWiFi"), ("SettingWiFiDirect", "SettingWiFiDirect"));
        Assert.Contains("[wifi-direct] activated\n[wifi-direct] discovery started\n", run[2]);
        Assert.Contains("WiFiDirectPage\n      AppBar \"Wi-Fi Direct\"\n        Button \"back.png\"\n        Button \"Stop\"\n" +
            "      View\n        TextLabel \"Your device My tablet is currently visible to nearby devices.\"\n", run[2]);
        Assert.Contains("AppBar \"Wi-Fi\"", run[3]);
    }
}

/// <summary>SettingWiFi: the rules the list and the info page rest on.</summary>
public class SettingWiFiRules
{
    /// <summary>
    /// Builds one access point in wifi.json form; more adds raw extra fields after security, and
    /// must start with a comma.
    /// </summary>
    static string AccessPoint(string essid, string level, string security, string more = "") =>
        $"{{\"essid\": \"{essid}\", \"bssid\": \"02:00:00:00:00:0{essid.Length}\", \"rssiLevel\": \"{level}\", \"security\": \"{security}\"{more}}}";

    /// <summary>
    /// Builds a wifi.json with the radio on that holds only the given access points.
    /// </summary>
    static Dictionary<string, string> AccessPoints(params string[] accessPoints) => new()
    {
        ["wifi.json"] = "{\"active\": true, \"accessPoints\": [" + string.Join(", ", accessPoints) + "]}",
    };

    [Fact]
    public void EachRowShowsTheStateTextAndIconsOfItsSecurityAndSignal()
    {
        // One network for each signal level and several securities, all listed after the first
        // scan.
        var run = SettingWiFiJobs.Run("wait 1000", AccessPoints(
            AccessPoint("Open4", "Level4", "None"), AccessPoint("Wep3", "Level3", "Wep"),
            AccessPoint("Wps2", "Level2", "WpaPsk", ", \"wps\": true"), AccessPoint("Eap1", "Level1", "Eap", ", \"wps\": true"),
            AccessPoint("Psk0", "Level0", "Wpa2Psk")));
        // The lock image prints only for secured networks; open ones have a bare ImageView.
        string Lock(bool locked) => "            View [horizontal]\n              ImageView" + (locked ? " \"wifi-ap_lock_icon.png\"" : "") + "\n";
        // Level4 maps to icon 03, Level3 to 02, Level2 to 01, and both Level1 and Level0 to 00.
        // WPS adds "(WPS available )" to a PSK network, but on an EAP network the EAP label is
        // shown instead of WPS.
        Assert.Contains(SettingWiFiJobs.Row("Open4", "03", "Open") + Lock(false), run[1]);
        Assert.Contains(SettingWiFiJobs.Row("Wep3", "02", "Secured") + Lock(true), run[1]);
        Assert.Contains(SettingWiFiJobs.Row("Wps2", "01", "Secured (WPS available )") + Lock(true), run[1]);
        Assert.Contains(SettingWiFiJobs.Row("Eap1", "00", "Secured (EAP )") + Lock(true), run[1]);
        Assert.Contains(SettingWiFiJobs.Row("Psk0", "00", "Secured") + Lock(true), run[1]);
    }

    [Fact]
    public void SortByOrdersTheListByNameOrByStrength()
    {
        // Steps 1 to 7 choose Alphabetical and return to the list; steps 8 to 13 choose Signal
        // strength and return.
        var run = SettingWiFiJobs.Run("wait 1000; tap more.png; tap Advanced; tap \"Sort by\"; tap Alphabetical; tap back.png; tap back.png; " +
            "tap more.png; tap Advanced; tap \"Sort by\"; tap \"Signal strength\"; tap back.png; tap back.png");
        // The list starts as Home Cafe Office Lab. Alphabetical gives Cafe Home Lab Office. Signal
        // gives Home (excellent), Office (good), Cafe (weak) and Lab (very weak).
        Assert.Equal("Home Cafe Office Lab", SettingWiFiJobs.Rows(run[1]));
        Assert.Equal("Cafe Home Lab Office", SettingWiFiJobs.Rows(run[7]));
        Assert.Equal("Home Office Cafe Lab", SettingWiFiJobs.Rows(run[13]));
    }

    [Fact]
    public void ARowWithoutAProxyShowsHintsThatAreNotSavedAsTheProxy()
    {
        // Only the port is typed. With no host, the save writes an empty proxy, and the shown host
        // stays a hint.
        var run = SettingWiFiJobs.Run("wait 1000; tap Home wifi_icon_info.svg; type 8080 3128; tap back.png");
        Assert.Contains("TextField \"proxy.example.com\"", run[2]);
        Assert.Contains("[wifi] update Home: dynamic, ip 192.168.0.23, subnet mask 255.255.255.0, gateway 192.168.0.1, " +
            "prefix length 24, dns 192.168.0.1 8.8.8.8, proxy \n", run[4]);
    }

    [Fact]
    public void TheProxyIsSavedOnlyWithAHostAndANumericPort()
    {
        // Home is static and connected with proxy old.lan:8000, so the info page opens with the
        // switch on and the proxy fields filled.
        var data = AccessPoints(AccessPoint("Home", "Level4", "None",
            ", \"connected\": true, \"ipConfigType\": \"Static\", \"ip\": \"10.1.1.9\", \"proxy\": \"old.lan:8000\""));
        // Step 3 types a non-numeric port, and step 4 writes the proxy unchanged as old.lan:8000.
        // Steps 5 to 8 change both host and port, and only then does the proxy become
        // new.lan:3128.
        var run = SettingWiFiJobs.Run("wait 1000; tap Home wifi_icon_info.svg; type 8000 port; tap back.png; " +
            "tap Home wifi_icon_info.svg; type old.lan new.lan; type 8000 3128; tap back.png", data);
        Assert.Contains("DefaultLinearItem \"Static IP\"\n            Switch [on]\n", run[2]);
        Assert.Contains("TextLabel \"Proxy address\"\n            TextField \"old.lan\"\n          InfoItem\n" +
            "            TextLabel \"Proxy port\"\n            TextField \"8000\"\n", run[2]);
        // Address fields the data leaves out are written empty, and the prefix length is written
        // as 0.
        Assert.Contains("[wifi] update Home: static, ip 10.1.1.9, subnet mask , gateway , prefix length 0, dns  , proxy old.lan:8000\n", run[4]);
        Assert.Contains("proxy new.lan:3128\n", run[8]);
    }

    [Fact]
    public void ThePasswordRowShowsForEverySecurityButNone()
    {
        // Add network starts on None with no Password row, so the CheckBox follows Security
        // directly. Choosing WEP adds the row, and going back to None removes it.
        var run = SettingWiFiJobs.Run("tap \"Add network\"; tap Security; tap RadioButton#2; tap OK; tap Security; tap RadioButton#1; tap OK");
        Assert.Contains("TextLabel \"None\"\n          CheckBox", run[1]);
        Assert.Contains("DefaultLinearItem \"Security\"\n              TextLabel \"WEP\"\n            DefaultLinearItem \"Password\"", run[4]);
        Assert.Contains("DefaultLinearItem \"Security\"\n              TextLabel \"None\"\n          CheckBox", run[7]);
    }

    [Fact]
    public void EachChoiceDialogOpensOnTheValueStored()
    {
        // Each dialog is reopened after a choice is confirmed, so its selection can be checked
        // against what was stored.
        var run = SettingWiFiJobs.Run("tap \"Add network\"; tap Security; tap RadioButton#3; tap OK; tap Security; tap OK; " +
            "tap \"Show advanced options\"; tap \"IP settings\"; tap OK; tap Proxy; tap RadioButton#2; tap OK; tap Proxy");
        // Prints each radio as on or off, in the order the dialog lists them.
        string Selected(string printed) => string.Join(" ", printed.Split('\n').Where(line => line.Contains("RadioButton"))
            .Select(line => line.EndsWith("[on]") ? "on" : "off"));
        // Security starts on None, the first of four, and reopens on the third after that one is
        // chosen. IP settings opens on DHCP, the second of two. Proxy starts on None and reopens
        // on the second after it is chosen.
        Assert.Equal("on off off off", Selected(run[2]));
        Assert.Equal("off off on off", Selected(run[5]));
        Assert.Equal("off on", Selected(run[8]));
        Assert.Equal("on off", Selected(run[10]));
        Assert.Equal("off on", Selected(run[13]));
    }

    [Fact]
    public void TheEapDialogsOpenOnTheirDefaultsAndOnTheValueChosen()
    {
        // Phase 2 and User certificate each open on None, followed by the first real choice. After
        // AKA is chosen, the EAP method dialog reopens on AKA with PEAP off.
        var run = SettingWiFiJobs.Run("wait 1000; tap Office; tap \"Phase 2 authentication\"; tap OK; tap \"User certificate\"; tap OK; " +
            "tap \"EAP method\"; tap RadioButton#5; tap OK; tap \"EAP method\"");
        Assert.Contains("TextLabel \"None\"\n            RadioButton [on]\n          View\n            TextLabel \"MSCHAPV2\"", run[3]);
        Assert.Contains("TextLabel \"None\"\n            RadioButton [on]\n          View\n            TextLabel \"Wifiserver\"", run[5]);
        Assert.Contains("TextLabel \"PEAP\"\n            RadioButton [on]", run[7]);
        Assert.Contains("TextLabel \"PEAP\"\n            RadioButton [off]", run[10]);
        Assert.Contains("TextLabel \"AKA\"\n            RadioButton [on]", run[10]);
    }
}
