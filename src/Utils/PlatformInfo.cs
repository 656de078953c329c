/*
 * Splits a platform description header made of bracketed groups into application, operating system
 * and device parts. GetPlatformInfo finds every "[...]" group with one regex and reads the groups
 * by position: first the application name and version, second the OS name and version, third the
 * device model with its serial in parentheses. Groups past the third are ignored, and a missing
 * group leaves its properties as empty strings.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace DALRAREL.Utils
{
    /// <summary>
    /// Every parsed field starts as an empty string, so only PlatformInfoHeader can return null,
    /// and only when the input was null.
    /// </summary>
    public class PlatformInfo
    {
        private string _platformInfoHeader = string.Empty;
        private string _applicationName = string.Empty;
        private string _applicationVersion = string.Empty;
        private string _operatingSystem = string.Empty;
        private string _operatingSystemName = string.Empty;
        private string _operatingSystemVersion = string.Empty;
        private string _deviceIdentification = string.Empty;
        private string _deviceModel = string.Empty;
        private string _deviceSerial = string.Empty;

        public string PlatformInfoHeader { get { return _platformInfoHeader; } }

        public string ApplicationName { get { return _applicationName; } }

        public string ApplicationVersion { get { return _applicationVersion; } }

        public string OperatingSystem { get { return _operatingSystem; } }

        public string OperatingSystemName { get { return _operatingSystemName; } }

        public string OperatingSystemVersion { get { return _operatingSystemVersion; } }

        public string DeviceIdentification { get { return _deviceIdentification; } }

        public string DeviceModel { get { return _deviceModel; } }

        public string DeviceSerial { get { return _deviceSerial; } }

        public static PlatformInfo GetPlatformInfo(string platform)
        {
            PlatformInfo platformInfo = new PlatformInfo();
            // The raw header is kept even when it is null or empty, and parsing stops there.
            platformInfo._platformInfoHeader = platform;
            if (String.IsNullOrEmpty(platform))
                return platformInfo;

            // [ApplicationName]
            // [ApplicationName ApplicationVersion]
            // [OperatingSystemName OperatingSystemVersion]
            // [DeviceModel (DeviceSerial)]
            Regex rgx = new Regex(@"\[([^]]+)\]");
            // Each match is one bracketed group with no "]" inside it. Text outside the brackets
            // is skipped.
            MatchCollection matches = rgx.Matches(platform);
            if (matches.Count > 0)
            {
                // The first group splits at its first space. For example, "[App 1.2 beta]" gives
                // name "App" and version "1.2 beta", while "[App]" leaves the version empty.
                platformInfo._applicationName = matches[0].Value.Replace("[", String.Empty).Replace("]", String.Empty).Trim();
                string[] applicationArray = platformInfo._applicationName.Split(new char[] { ' ' }, 2);
                if (applicationArray.Length == 2)
                {
                    platformInfo._applicationName = applicationArray[0].Trim();
                    platformInfo._applicationVersion = applicationArray[1].Trim();
                }
            }
            // [ApplicationName]
            // [OperatingSystemName OperatingSystemVersion]

            if (matches.Count > 1)
            {
                platformInfo._operatingSystem = matches[1].Value.Replace("[", String.Empty).Replace("]", String.Empty);
                // The last space-separated word is the version and the rest is the name. For
                // example, "[Some OS 10]" gives "Some OS" and "10". A one-word group fills only
                // OperatingSystem.
                string[] osArray = platformInfo._operatingSystem.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (osArray.Length > 1)
                {
                    platformInfo._operatingSystemVersion = osArray.Last().Trim();
                    platformInfo._operatingSystemName = platformInfo._operatingSystem.Replace(platformInfo._operatingSystemVersion, String.Empty).Trim();
                }
            }
            // [ApplicationName]
            // [DeviceModel (DeviceSerial)]        

            if (matches.Count > 2)
            {
                platformInfo._deviceIdentification = matches[2].Value.Replace("[", String.Empty).Replace("]", String.Empty);
                // The match is greedy, so it runs from the first "(" to the last ")" in the group.
                Regex rgxSerial = new Regex(@"\(([^]]+)\)");
                MatchCollection serialMatches = rgxSerial.Matches(platformInfo._deviceIdentification);
                // Model and serial are filled only when exactly one parenthesised part is found.
                // For example, "[Phone (A1)]" gives model "Phone" and serial "A1". Otherwise only
                // DeviceIdentification is set.
                if (serialMatches.Count == 1)
                {
                    platformInfo._deviceSerial = serialMatches[0].Value.Replace("(", String.Empty).Replace(")", String.Empty).Trim();
                    platformInfo._deviceModel = platformInfo._deviceIdentification.Replace(serialMatches[0].Value, String.Empty).Trim();
                }
            }

            return platformInfo;
        }
    }
}
