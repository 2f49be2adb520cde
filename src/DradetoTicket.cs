/*
 * Builds a Zendesk support ticket whose title carries the app version. Its body is a plain-text
 * system report, with no game-specific section. The report lists device details, then user and
 * device identifiers, then hardware and genuineness details, each group closed by a dashed line,
 * and ends with the full player record as JSON.
 */
using System.Text;
using MidaVel.Plugin;
using MidaVel.Plugin.ZenDesk;
using UnityEngine;

public class DradetoTicket : ZenDeskTicket
{
    public DradetoTicket(string name, string email, string message) : base(name, email, message)
    {
        // The base constructor receives the name, email and message; only the title is set here,
        // with Application.version appended.
        title = "Dradeto's Univers Support Ticket " + Application.version;
    }

    protected override string GetGameInfo()
    {
        // Returns an empty string, so the ticket gets no game-specific text.
        return string.Empty;
    }

    protected override string GetSystemInfo()
    {
        // The player is read first and serialized last with JsonUtility, which writes only the
        // fields Unity can serialize.
        Player p = BackendAdapter.Instance.GetPlayer();

        StringBuilder builder = new StringBuilder();

        builder.Append("Device Info: \n");
        builder.Append("OS: ");
        builder.Append(SystemInfo.operatingSystem);
        builder.Append("\n");
        builder.Append("Device Identifier: ");
        builder.Append(SystemInfo.deviceUniqueIdentifier);
        builder.Append("\n");
        builder.Append("Device Model:: ");
        builder.Append(SystemInfo.deviceModel);
        builder.Append("\n");
        builder.Append("Device Name: ");
        builder.Append(SystemInfo.deviceName);
        builder.Append("\n");
        builder.Append("Device Type: ");
        builder.Append(SystemInfo.deviceType);
        builder.Append("\n");
        builder.Append("------------------------\n");
        builder.Append("Other User Info: \n");
        builder.Append("Game Version: ");
        builder.Append(Application.version);
        builder.Append("\n");
        builder.Append("Player ID: ");
        // Player ID comes from the identity backend's user token. Device ID is the backend's own
        // value, listed apart from SystemInfo.deviceUniqueIdentifier above.
        builder.Append(IdentityBackend.Instance.UserToken.Id);
        builder.Append("\n");
        builder.Append("Device ID: ");
        builder.Append(IdentityBackend.Instance.DeviceID);
        builder.Append("\n");
        builder.Append("User OS Language: ");
        builder.Append(Application.systemLanguage.ToString());
        builder.Append("\n");
        builder.Append("------------------------\n");
        builder.Append("Other System Info:\n");
        builder.Append("Battery Status: ");
        builder.Append(SystemInfo.batteryStatus);
        builder.Append("\n");
        builder.Append("Battery Level: ");
        // batteryLevel is a fraction from 0 to 1, or -1 when the platform cannot report it.
        builder.Append(SystemInfo.batteryLevel);
        builder.Append("\n");
        builder.Append("Supports Location Service: ");
        builder.Append(SystemInfo.supportsLocationService);
        builder.Append("\n");
        builder.Append("System Memory Size: ");
        // Both memory sizes are in megabytes.
        builder.Append(SystemInfo.systemMemorySize);
        builder.Append("\n");
        builder.Append("Graphics Memory Size: ");
        builder.Append(SystemInfo.graphicsMemorySize);
        builder.Append("\n");
        builder.Append("Graphics Device Name: ");
        builder.Append(SystemInfo.graphicsDeviceName);
        builder.Append("\n");
        builder.Append("Graphics Device Id: ");
        builder.Append(SystemInfo.graphicsDeviceID);
        builder.Append("\n");
        builder.Append("Graphics Device Vendor: ");
        builder.Append(SystemInfo.graphicsDeviceVendor);
        builder.Append("\n");
        builder.Append("Graphics Device Version: ");
        builder.Append(SystemInfo.graphicsDeviceVersion);
        builder.Append("\n");
        builder.Append("Processor Frequency: ");
        // Frequency is in MHz.
        builder.Append(SystemInfo.processorFrequency);
        builder.Append("\n");
        builder.Append("Processor Type: ");
        builder.Append(SystemInfo.processorType);
        builder.Append("\n");
        // Application.genuine only has meaning when genuineCheckAvailable is true, so otherwise a
        // fixed line takes its place.
        if (Application.genuineCheckAvailable)
        {
            builder.Append("Is app genuine: ");
            builder.Append(Application.genuine);
            builder.Append("\n");
        }
        else
        {
            builder.Append("Couldn't check if app was genuine.\n");
        }
        builder.Append("------------------------\n");
        builder.Append("Full Player Data:\n");
        builder.Append(JsonUtility.ToJson(p));
        builder.Append("\n");

        return builder.ToString();
    }


}
