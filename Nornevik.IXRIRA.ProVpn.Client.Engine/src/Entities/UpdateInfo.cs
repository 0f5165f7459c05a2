/*
 * Turns a raw update record from the data layer into typed values: a Version plus download and
 * changelog Uris. The only way to build one is FromUpdateInfoData, which parses the record's
 * strings before the private constructor checks them for null.
 */
using System;
using Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Entities;
using Nornevik.Util;
using UpdateInfoData = Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Entities.UpdateInfo;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Entities
{
    public class UpdateInfo
    {
        public Version Version { get; }

        public Uri DownloadUrl { get; }

        public Uri ChangelogUrl { get; }

        /// <summary>
        /// Private, so each instance comes from the factory below. Version.Parse and new Uri never
        /// return null, so these checks never fire on that path.
        /// </summary>
        private UpdateInfo(Version version, Uri downloadUrl, Uri changelogUrl)
        {
            if (version == null)
            {
                throw Error.ArgumentNull(nameof(version));
            }

            if (downloadUrl == null)
            {
                throw Error.ArgumentNull(nameof(downloadUrl));
            }

            if (changelogUrl == null)
            {
                throw Error.ArgumentNull(nameof(changelogUrl));
            }

            Version = version;
            DownloadUrl = downloadUrl;
            ChangelogUrl = changelogUrl;
        }

        public static UpdateInfo FromUpdateInfoData(UpdateInfoData updateInfo)
        {
            if (updateInfo == null)
            {
                throw Error.ArgumentNull(nameof(updateInfo));
            }

            // Parsing can throw. For example, "2.3.1" parses to Version 2.3.1, but a malformed
            // version string or a relative URL string throws during parsing, before the
            // constructor runs.
            return new UpdateInfo(
                Version.Parse(updateInfo.Version),
                new Uri(updateInfo.DownloadUrl),
                new Uri(updateInfo.ChangelogUrl));
        }
    }
}
